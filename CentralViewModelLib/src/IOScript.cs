/*
 * Exposes an I/O script model to the view: IsActivated and Script read and write the model
 * directly, while Log is held only in this view model and never written to the model. Each setter
 * returns early on an unchanged value, so no change notification is raised then.
 */
using AppLib;
using CentralModelLib.Model;

namespace CentralViewModelLib
{
    /// <summary>
    /// The user's I/O script over its model, and the log of its last verification.
    /// </summary>
    public class IOScript : ViewModelBase
    {
        private readonly IOScriptModel _model;
        /// <summary>
        /// Starts null, so a new IOScript over the same model shows no log.
        /// </summary>
        private string _log;

        public IOScript(IOScriptModel model)
        {
            _model = model;
        }

        public bool IsActivated
        {
            get { return _model.IsActivated; }
            set
            {
                if (_model.IsActivated == value)
                    return;
                _model.IsActivated = value;
                OnPropertyChanged("IsActivated");
            }
        }

        public string Script
        {
            get { return _model.Script; }
            set
            {
                if (_model.Script == value)
                    return;
                _model.Script = value;
                OnPropertyChanged("Script");
            }
        }

        public string Log
        {
            get { return _log; }
            set
            {
                if (_log == value)
                    return;
                _log = value;
                OnPropertyChanged("Log");
            }
        }
    }
}
