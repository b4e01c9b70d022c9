using System.Collections.ObjectModel;
using System.Linq;
using AppLib;
using CentralModelLib.Model;

namespace CentralViewModelLib
{
    /// <summary>
    /// One input of an I/O module: the actions it runs when activated and deactivated, kept in
    /// the input's model, and whether a change of it shows a tray balloon and beeps.
    /// </summary>
    public class IOInput : ViewModelBase
    {
        private readonly IOInputModel _model;
        private readonly ObservableCollection<IOAction> _actions;
        private bool _notification;
        private bool _beep;

        public IOInput(IOInputModel model, ObservableCollection<IOAction> actions)
        {
            _model = model;
            _actions = actions;
        }

        public int Idx { get { return _model.Idx; } }

        /// <summary>
        /// The actions an input can choose from.
        /// </summary>
        public ObservableCollection<IOAction> Actions { get { return _actions; } }

        public IOAction ActivationAction
        {
            get { return Find(_model.ActivationAction); }
            set
            {
                _model.ActivationAction = value == null ? null : value.Model;
                OnPropertyChanged("ActivationAction");
            }
        }

        public IOAction DeactivationAction
        {
            get { return Find(_model.DeactivationAction); }
            set
            {
                _model.DeactivationAction = value == null ? null : value.Model;
                OnPropertyChanged("DeactivationAction");
            }
        }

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

        public bool Beep
        {
            get { return _beep; }
            set
            {
                if (_beep == value)
                    return;
                _beep = value;
                OnPropertyChanged("Beep");
            }
        }

        private IOAction Find(IOActionModel model)
        {
            return model == null ? null : _actions.FirstOrDefault(a => a.Model.Idx == model.Idx);
        }
    }
}
