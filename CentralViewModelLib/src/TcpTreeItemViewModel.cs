/*
 * Presents a TcpHiearchicalItem as a node in a bindable WPF tree. Name and IsDefault read through
 * to _Item, with writes to Name raising PropertyChanged. Each node also holds its own Parent link
 * and an observable child collection. Validation comes from the item's own ValidateName,
 * ValidateAddress and ValidateUsername checks, reported through IDataErrorInfo. _Item must be
 * assigned before any of these members run, since none of them checks it for null.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using AppLib.Connect;
using SharedStrings;

namespace CentralViewModelLib
{
    public abstract class TcpTreeItemViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Holds the node's data; only the getter for Name and the IsDefault, Name, Address and
        /// Username checks depend on it.
        /// </summary>
        public TcpHiearchicalItem _Item { get; set; }

        public String Name 
        { 
            get 
            { 
                return _Item.Name; 
            } 
            set 
            {
                _Item.Name = value;
                // Raised after the write, so any listener that reads Name back sees the new value.
                OnPropertyChange("Name");
            } 
        }
        
        public ObservableCollection<TcpTreeItemViewModel> Items { get; private set; }
        public TcpTreeItemViewModel Parent { get; set; }

        public bool IsDefault 
        { 
            get 
            {
                return _Item.IsDefault;
            } 
        }

        // Constructor
        public TcpTreeItemViewModel(TcpTreeItemViewModel parent)
        {
            Parent = parent;
            // Starts empty, and the constructor does not add this node to the parent's Items, so
            // the caller must do that.
            Items = new ObservableCollection<TcpTreeItemViewModel>();
        }


        #region INotifyPropertyChanged Members

        protected void OnPropertyChange(String propertyName)
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region IDataErrorInfo Members
        /// <summary>
        /// Not used but need to be implemented for IDataErrorinfo
        /// </summary>
        public String Error { get { return null; } }

        /// <summary>
        /// Validates the inserted name, address and user name
        /// </summary>
        /// <param name="columnName">The name of the property that has changed</param>
        public String this[String columnName]
        {
            // Returns null when the property is valid or not one of the three checked names;
            // otherwise it returns a resource message.
            get
            {
                if (columnName == "Name")
                {
                    if (_Item.ValidateName() == true) return null;
                    else return Resources.ConnectViewInvalidNameOrExistName;
                }

                if (columnName == "Address")
                {
                    if (_Item.ValidateAddress() == true) return null;
                    else return Resources.ConnectViewInvalidName;
                }

                // Address and Username failures both return ConnectViewInvalidName, so the message
                // does not say which field failed.
                if (columnName == "Username")
                {
                    if (_Item.ValidateUsername() == true) return null;
                    else return Resources.ConnectViewInvalidName;
                }

                return null;
            }
        }

        #endregion // IDataErrorInfo Members
    }
}
