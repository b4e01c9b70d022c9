/*
 * Holds one remembered address and raises PropertyChanged on every assignment to Address, so a
 * bound view is told of the change even when the same value is set again.
 */
using System.ComponentModel;

namespace AppLib.Connect
{
    public class AddressHistoryItem : INotifyPropertyChanged
    {
        private string _Address;
        public string Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
                NotifyPropertyChanged("Address");
            }
        }
        
        public AddressHistoryItem()
        {
            _Address = "";
        }

        public AddressHistoryItem(string address)
        {
            // Sets the field directly, so no change event is raised during construction.
            _Address = address;
        }

        #region INotifyPropertyChanged Members

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
