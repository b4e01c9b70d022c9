using AppLib;
using CentralModelLib.Model;

namespace CentralViewModelLib
{
    /// <summary>
    /// One output of an I/O module and whether a change of it shows a tray balloon.
    /// </summary>
    public class IOOutput : ViewModelBase
    {
        private readonly IOOutputModel _model;
        private bool _notification;

        public IOOutput(IOOutputModel model)
        {
            _model = model;
        }

        public int Idx { get { return _model.Idx; } }

        public bool Notification
        {
            get { return _notification; }
            set
            {
                if (_notification == value)
                    return;
                _notification = value;
                OnPropertyChanged("Notification");
            }
        }
    }
}
