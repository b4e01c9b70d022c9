/*
 * Edits the list of behaviours for one notification, keeping an observable list of IOBehavior
 * wrappers in step with the model's own list. Adding creates a new behaviour model, wraps it with
 * defaults taken from the notification type, and appends it to both lists; deleting removes the
 * selected entry from both. The add command is enabled while fewer than ten entries exist, and the
 * delete command while an entry is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using AppLib;
using CentralModelLib.Model;
namespace CentralViewModelLib.Notifications.ViewModels
{

    public class NotificationViewModel : ViewModelBase
    {
        NotificationModel _model;
        IOModulesViewModel _modulesViewModel;

        int _scriptVersion;

        public string Name
        {
            get
            {
                // The key is built from the model's type, so a type X looks up NotificationType_X;
                // a missing or empty resource gives the fixed fallback text.
                string ret = SharedStrings.Resources.ResourceManager.GetString("NotificationType_" + _model.Type);
                if (!string.IsNullOrEmpty(ret))
                    return ret;
                return "unsupported notification";
            }
        }

        public IOBehavior SelectedBehaviour { get; set; }

        public ObservableCollection<IOBehavior> Behaviours { get; set; }

        public RelayCommand AddBehaviourCmd { get; private set; }
        public RelayCommand DeleteBehaviourCmd { get; private set; }

        public NotificationViewModel(NotificationModel model, IOModulesViewModel modulesViewModel, int scriptVersion)
            : base()
        {
            _model = model;
            _modulesViewModel = modulesViewModel;
            _scriptVersion = scriptVersion;
            OnPropertyChanged("Name");

            Behaviours = new ObservableCollection<IOBehavior>();
            foreach (IOBehaviorModel b in model.Behaviours)
                AddBehaviourToCollection(b);

            AddBehaviourCmd = new RelayCommand(p => AddBehaviour(),
                p => CanAddBehavior(), "AddBehaviour");

            DeleteBehaviourCmd = new RelayCommand(p => DeleteBehaviour(),
                p => CanDeleteBehavior(), "DeleteBehaviour");
        }

        bool CanAddBehavior()
        {
            // Adding through the command stops at ten entries; entries loaded from the model in
            // the constructor are not limited.
            return Behaviours.Count < 10;
        }

        bool CanDeleteBehavior()
        {
            return SelectedBehaviour != null;
        }

        public void AddBehaviour()
        {
            IOBehavior io = AddBehaviourToCollection(new IOBehaviorModel());
            _model.Behaviours.Add(io.Model);
        }

        public void DeleteBehaviour()
        {
            if (SelectedBehaviour != null)
            {
                _model.Behaviours.Remove(SelectedBehaviour.Model);
                Behaviours.Remove(SelectedBehaviour);
            }
        }

        /// <summary>
        /// Every wrapper, including those built for existing models in the constructor, gets
        /// StatusCallId, its default and SysTextId from the first supported entry for the
        /// notification type, so those tables need an entry for that type. Modules are bound only
        /// when a modules view model was given.
        /// </summary>
        IOBehavior AddBehaviourToCollection(IOBehaviorModel m)
        {
            IOBehavior io = new IOBehavior(m, GetBehaviors(_scriptVersion));
            io.StatusCallId = (int)NotificationModel.SupportedStatusCalls[_model.TypeEnumValue][0];
            io.StatusCallIdDefault = (int)NotificationModel.SupportedStatusCalls[_model.TypeEnumValue][0];
            io.SysTextId = (int)NotificationModel.SupportedSysTexts[_model.TypeEnumValue][0];
            if (_modulesViewModel != null)
                io.SetBindingForIOModuleAndOutput(_modulesViewModel.Modules);
            Behaviours.Add(io);
            return io;
        }

        /// <summary>
        /// Override for specific notification. Returns strings with behvior names.
        /// </summary>
        protected virtual string[] GetBehaviors(int version)
        {
            List<string> result = new List<string>();
            foreach (luaLibCS.External.ActionDef def in CentralModelLib.Model.NotificationModel.BehaviourTypes)
            {
                // Keeps only behaviour types whose version is at or below the script version; for
                // version 3, types of versions 1 to 3 are listed and version 4 is not.
                if (def.version <= version)                
                    result.Add(def.name);                
            }
            return result.ToArray();            
        }        
    }
}
