/*
 * Wraps one PARAM entity for editing, exposing its name and value with change notifications and a
 * New/Saved state. Validation is answered through IDataErrorInfo by passing it to the entity's own
 * indexer. The entity constructor hooks the entity's PropertyChanged, so changes made on the
 * entity are relayed as "Name" or "Value", and OnDispose unhooks it. _propertiesMapping translates
 * a bound property name into the entity field name that the indexer expects. OnPropertyChanged is
 * overridden to raise the PropertyChanged event declared in this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AppLib;
using GalaSoft.MvvmLight.Messaging;
using static pclibCS.Generated.GeneratedTables;
using PARAM = serverModelLib.Model.PARAM;

namespace ServerViewModelLib
{
    /// <summary>
    /// object for parameter
    /// </summary>
    public class Param : EntityViewModelBase, INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// parameter state
        /// </summary>
        public enum ParamState
        {
            /// <summary>
            /// new parameter
            /// </summary>
            New = 0,

            /// <summary>
            /// saved parameter
            /// </summary>
            Saved
        }

        #region private members

        /// <summary>
        /// repo for parameters
        /// </summary>
        private serverModelLib.IEntityRepository<serverModelLib.Model.PARAM> _paramRepo;

        /// <summary>
        /// fields mapping
        /// </summary>
        private Dictionary<string, string> _propertiesMapping;

        /// <summary>
        /// current state
        /// </summary>
        private ParamState _state;

        /// <summary>
        /// parameter entity
        /// </summary>
        private PARAM _paramEntity;

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// parameter property change implementation
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// property changed 
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs arg = new PropertyChangedEventArgs(propertyName);
                handler(this, arg);
            }
        }

        #endregion

        #region construction

        /// <summary>
        /// ctor
        /// </summary>
        public Param()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="paramEntity"></param>
        /// <param name="state"></param>
        public Param(PARAM paramEntity, ParamState state)
          : base(paramEntity)
        {
            // The constructor hooks the entity first, then builds the name mapping.
            _paramEntity = paramEntity;
            _paramEntity.PropertyChanged += _paramEntity_PropertyChanged;
            _state = state;

            InitializeMember();
        }

        /// <summary>
        /// fills the fields mapping
        /// </summary>
        private void InitializeMember()
        {
            _propertiesMapping = new Dictionary<string, string>();
            // Keys are the wrapper property names that binding passes as columnName. Values are
            // the entity field names resolved from the lambdas.
            _propertiesMapping.Add("Name", PropertyNameToString.GetPropertyNameOf(() => _paramEntity.name));
            _propertiesMapping.Add("Value", PropertyNameToString.GetPropertyNameOf(() => _paramEntity.value));
        }

        /// <summary>
        /// property changed action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _paramEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// update property handle
        /// </summary>
        /// <param name="propertyName"></param>
        private void UpdateProperty(string propertyName)
        {
            // Both checks run, so a field name matching neither raises nothing.
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _paramEntity.name)))
            {
                OnPropertyChanged("Name");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _paramEntity.value)))
            {
                OnPropertyChanged("Value");
            }
        }

        #endregion

        #region OnDispose

        protected override void OnDispose()
        {
            base.OnDispose();

            // An instance built with the parameterless constructor has no entity, so the handler
            // is removed only when one exists.
            if (_paramEntity != null)
                _paramEntity.PropertyChanged -= _paramEntity_PropertyChanged;
        }

        #endregion

        #region public properties

        /// <summary>
        /// state
        /// </summary>
        public ParamState State
        {
            get { return _state; }
            set
            {
                // A state change raises no notification, so a bound view is not told when New
                // becomes Saved.
                if (value != _state)
                {
                    _state = value;
                }
            }
        }

        /// <summary>
        /// unique id of parameter
        /// </summary>
        public UInt32 Id
        {
            // Read-only. Like Name, Value and the indexer, it needs an entity; with the
            // parameterless constructor it throws NullReferenceException.
            get { return _paramEntity.Id; }
        }

        /// <summary>
        /// parameter name- unique
        /// </summary>
        public string Name
        {
            get { return _paramEntity.name; }
            set
            {
                // Assigning the current name raises nothing. A real change may notify twice: here,
                // and through UpdateProperty if the entity reports it.
                if (value != _paramEntity.name)
                {
                    _paramEntity.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// parameter value
        /// </summary>
        public string Value
        {
            get { return _paramEntity.value; }
            set
            {
                if (value != _paramEntity.value)
                {
                    _paramEntity.value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Model of entity
        /// </summary>
        public PARAM ParamEntity
        {
            get { return _paramEntity; }
        }

        /// <summary>
        /// child items
        /// </summary>
        public ObservableCollection<IHierarchicalItem> Items
        {
            // The getter returns null on every call.
            get { return null; }
        }

        #endregion

        #region IDataErrorInfo

        public string this[string columnName]
        {
            // The indexer first maps the bound property to its entity field, then returns the
            // entity indexer's text for that field. A column other than Name or Value throws
            // KeyNotFoundException from the dictionary.
            get { return _paramEntity[_propertiesMapping[columnName]]; }
        }

        #endregion
    }
}
