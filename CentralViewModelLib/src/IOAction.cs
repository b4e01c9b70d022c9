/*
 * Wraps an I/O action model for the I/O modules screen, turning each of its behaviour models into
 * an IOBehavior that offers the behaviour types of the given script version and is bound to the
 * modules of the modules view model. Name writes through to the model and raises a change only
 * when the value differs.
 */
using System.Collections.ObjectModel;
using System.Linq;
using AppLib;
using CentralModelLib.Model;

namespace CentralViewModelLib
{
    /// <summary>
    /// A named action of the I/O modules screen and the behaviours it runs, over its model.
    /// </summary>
    public class IOAction : ViewModelBase
    {
        private readonly IOActionModel _model;

        public IOAction(IOActionModel model, IOModulesViewModel modulesViewModel, int scriptVersion)
        {
            _model = model;
            // The list is fetched once and shared by all behaviours of this action.
            string[] behaviors = IOBehaviorModel.GetBehaviors(scriptVersion);
            Behaviours = new ObservableCollection<IOBehavior>(model.Behavior.Select(b =>
            {
                var behavior = new IOBehavior(b, behaviors);
                behavior.SetBindingForIOModuleAndOutput(modulesViewModel.Modules);
                return behavior;
            }));
        }

        public IOActionModel Model { get { return _model; } }

        public string Name
        {
            get { return _model.Name; }
            set
            {
                if (_model.Name == value)
                    return;
                _model.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public ObservableCollection<IOBehavior> Behaviours { get; private set; }
    }
}
