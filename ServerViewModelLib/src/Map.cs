/*
 * Wraps one MAP entity for binding, exposing its name, key and two URLs. Changes made through the
 * Name and Key setters raise PropertyChanged. The constructor subscribes to the entity's
 * PropertyChanged, and of those changes only key is relayed, as "Key". Dispose removes that
 * subscription once; later calls do nothing. MapsManagerViewModel creates these wrappers and
 * listens for their Key notifications.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    /// <summary>
    /// Object wrapper for administrating maps
    /// </summary>
    public class Map : INotifyPropertyChanged, IDisposable
    {
        #region private members

        /// <summary>
        /// if object had been already disposed
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// map entity
        /// </summary>
        private readonly MAP _mapEntity;

        #endregion

        #region IPropertyChanged

        /// <summary>
        /// map property change implementation
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// property changed 
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot leave a null delegate to invoke.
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
        /// Initializes a new instance of the Map class.
        /// </summary>
        public Map(MAP mapEntity)
        {
            _mapEntity = mapEntity;
            _mapEntity.PropertyChanged += _mapEntity_PropertyChanged;
        }

        /// <summary>
        /// property changed action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _mapEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// update property handle
        /// </summary>
        /// <param name="propertyName"></param>
        private void UpdateProperty(string propertyName)
        {
            // Only the key field is relayed. A name change made directly on the entity raises
            // nothing here.
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _mapEntity.key)))
            {
                OnPropertyChanged("Key");
            }
        }

        #endregion

        #region destruction

        /// <summary>
        /// disposedValue makes repeated calls harmless. With disposing false, only the flag is set
        /// and the entity handler stays attached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _mapEntity.PropertyChanged -= _mapEntity_PropertyChanged;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region public properties

        public string Name
        {
            get { return _mapEntity.name; }
            set
            {
                // Assigning the current name raises nothing. A different name is written to the
                // entity and "Name" is raised.
                if (value != _mapEntity.name)
                {
                    _mapEntity.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Api key
        /// </summary>
        public string Key
        {
            get { return _mapEntity.key; }
            set
            {
                // A real change raises "Key" here. If the entity also reports the key change,
                // UpdateProperty raises "Key" a second time.
                if (value != _mapEntity.key)
                {
                    _mapEntity.key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        /// <summary>
        /// Both URLs are read-only pass-throughs from the entity and raise no change notifications.
        /// </summary>
        public string MapUrl
        {
            get
            {

                return _mapEntity.url_map;
            }
        }

        public string GeocodeUrl
        {
            get
            {
                return _mapEntity.url_addr;
            }
        }

        public MAP MapEntity
        {
            get { return _mapEntity; }
        }

        #endregion
    }
}
