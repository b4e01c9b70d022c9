using System.Collections.ObjectModel;
using System.Linq;
using AppLib;
using CentralModelLib.Model;

namespace CentralViewModelLib
{
    /// <summary>
    /// One behaviour of an action or a notification over its model: its type, chosen from the
    /// behaviours the script version supports, the status call event and system text it sends,
    /// and the I/O modules it can act on.
    /// </summary>
    public class IOBehavior : ViewModelBase
    {
        private readonly IOBehaviorModel _model;
        private ObservableCollection<IOModule> _modules;

        public IOBehavior(IOBehaviorModel model, string[] behaviors)
        {
            _model = model;
            Behaviors = behaviors;
            // A new behaviour starts as the first one offered.
            if (_model.Type == null)
                _model.Type = behaviors.FirstOrDefault();
        }

        public IOBehaviorModel Model { get { return _model; } }

        public string[] Behaviors { get; private set; }

        public string Type
        {
            get { return _model.Type; }
            set
            {
                if (_model.Type == value)
                    return;
                _model.Type = value;
                OnPropertyChanged("Type");
            }
        }

        public int StatusCallId
        {
            get { return _model.StatusCallId; }
            set
            {
                if (_model.StatusCallId == value)
                    return;
                _model.StatusCallId = value;
                OnPropertyChanged("StatusCallId");
            }
        }

        /// <summary>
        /// The status call event the notification type sends when none is chosen.
        /// </summary>
        public int StatusCallIdDefault { get; set; }

        public int SysTextId
        {
            get { return _model.SysTextId; }
            set
            {
                if (_model.SysTextId == value)
                    return;
                _model.SysTextId = value;
                OnPropertyChanged("SysTextId");
            }
        }

        /// <summary>
        /// The I/O modules (with their outputs) the behaviour can act on.
        /// </summary>
        public ObservableCollection<IOModule> Modules
        {
            get { return _modules; }
        }

        public void SetBindingForIOModuleAndOutput(ObservableCollection<IOModule> modules)
        {
            _modules = modules;
            OnPropertyChanged("Modules");
        }
    }
}
