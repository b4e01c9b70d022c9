/*
 * Represents one shaft as a selectable item for data binding, with a one-based display label and a
 * change notification for selection.
 */
using CentralModelLib.Model;

namespace CentralViewModelLib
{
    public class IOShaft : System.ComponentModel.INotifyPropertyChanged
    {
        int _idx;
        public bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                // Notifies on every set, even when the value is unchanged; skipped when no handler
                // is attached.
                if (null != this.PropertyChanged)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
                }
            }
        }
        public string Name
        {
            get
            {
                // Index 0 yields the shaft resource text followed by " 1.".
                return SharedStrings.Resources.Shaft + " " + (_idx + 1).ToString() + ".";
            }
        }
        public IOShaft(int idx, IOBehaviorModel model)
        {
            IsSelected = false;
            this._idx = idx;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
