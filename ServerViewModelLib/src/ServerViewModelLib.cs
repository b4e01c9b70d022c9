/*
 * Wraps data-model entities so WPF views can bind to them and be notified of changes. Role exposes
 * a ROLE entity's integer permission columns as bool properties that read true only for 1 and
 * write 1 or 0. It forwards many of the entity's own change events under its property names and
 * keeps the lift-management flag consistent with its create and delete sub-flags. LiftMapItem
 * wraps a Lift for a map, with filtered views of its technicians and of recent failed checking
 * calls; these views are filled only while OpenPopup refreshes them. ImportLiftRequest carries a
 * text reader and a line count for a lift import.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AppLib;
using CentralModelLib;
using CsvHelper.Configuration;
using NLog;
using Google.Maps;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    /// <summary>
    /// View model over one ROLE entity. It keeps no copy of the permission values: every getter
    /// reads the entity and every setter writes to it, so edits made here land directly in the
    /// wrapped entity.
    /// </summary>
    public class Role : EntityViewModelBase, IBaseItem, INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// The wrapped entity, assigned once in the constructor; the RoleEntity property exposes it
        /// to callers.
        /// </summary>
        private ROLE _roleEntity;
        private bool _isSelected;
        private bool _isEnabled = true;

        public Role(ROLE roleEntity)
        {
            this._roleEntity = roleEntity;
            // This subscription lets the entity keep this view model alive; OnDispose removes it.
            _roleEntity.PropertyChanged += _roleEntity_PropertyChanged;
        }

        void _roleEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// Maps an entity column name to the matching view-model property and raises that
        /// property's notification. Each check is a separate if, and the names come from lambdas
        /// rather than literals, so a renamed entity member still matches. Columns not listed here,
        /// such as statistics, default_role or the planned and unplanned action flags, are not
        /// forwarded.
        /// </summary>
        private void UpdateProperty(string propertyName)
        {
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.name)))
            {
                this.OnPropertyChanged( () => this.Name);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.user_management)))
            {
                this.OnPropertyChanged(() => this.UserManagement);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.role_management)))
            {
                this.OnPropertyChanged(() => this.RoleManagement);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.lift_management)))
            {
                this.OnPropertyChanged(() => this.LiftManagement);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.lift_management_create_lift)))
            {
                this.OnPropertyChanged(() => this.LiftManagementCreateLift);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.lift_management_delete_lift)))
            {
                this.OnPropertyChanged(() => this.LiftManagementDeleteLift);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.logs_alarm_calls)))
            {
                this.OnPropertyChanged(() => this.LogsAlarmCalls);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.logs_checking_calls)))
            {
                this.OnPropertyChanged(() => this.LogsCheckingCalls);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.logs_outgoing_calls)))
            {
                this.OnPropertyChanged(() => this.LogsOutgoingCalls);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.checking_calls_settings)))
            {
                this.OnPropertyChanged(() => this.CheckingCallsSettings);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.plans)))
            {
                this.OnPropertyChanged(() => this.Plans);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.storages)))
            {
                this.OnPropertyChanged(() => this.Storages);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.group_management)))
            {
                this.OnPropertyChanged(() => this.GroupManagement);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.export_calls)))
            {
                this.OnPropertyChanged(() => this.ExportCalls);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.export_lifts)))
            {
                this.OnPropertyChanged(() => this.ExportLifts);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.export_users)))
            {
                this.OnPropertyChanged(() => this.ExportUsers);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.import_lifts)))
            {
                this.OnPropertyChanged(() => this.ImportLifts);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.import_users)))
            {
                this.OnPropertyChanged(() => this.ImportUsers);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.is_dispatcher)))
            {
                this.OnPropertyChanged(() => this.IsDispatcher);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.surveillance_global_map)))
            {
                this.OnPropertyChanged(() => this.SurveillanceGlobalMap);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.surveillance_io_modules)))
            {
                this.OnPropertyChanged(() => this.SurveillanceIOModules);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.is_technician)))
            {
                this.OnPropertyChanged(() => this.IsTechnician);
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _roleEntity.license)))
            {
                this.OnPropertyChanged(() => this.License);
            }
        }

        /// <summary>
        /// Keeps the LiftManagement group flag and its two sub-flags consistent. Only
        /// RoleGroupType.Lift is handled; any other type does nothing. isGroup is true when the
        /// group flag itself changed and false when a sub-flag changed.
        /// </summary>
        private void ResolveGroups(RoleGroupType type, bool flag, bool isGroup)
        {
            switch (type)
            {
                case RoleGroupType.Lift:
                    // The group flag changed, so both sub-flags are set to match it. Each of those
                    // setters calls back in with isGroup false. That re-entry leaves the group
                    // flag as it is, because the group field was already written before this call.
                    if (isGroup)
                    {
                        if (flag)
                        {
                            this.LiftManagementCreateLift = true;
                            this.LiftManagementDeleteLift = true;
                        }
                        else
                        {
                            this.LiftManagementCreateLift = false;
                            this.LiftManagementDeleteLift = false;
                        }
                    }
                    else
                    {
                        if (flag)
                        {
                            // The field is written directly instead of through the LiftManagement
                            // setter. Going through the setter would run the group branch and
                            // switch on both sub-flags, when the user enabled only one.
                            if (_roleEntity.lift_management == 0)
                            {
                                this._roleEntity.lift_management = 1;
                            }
                        }
                        else
                        {
                            // The group flag is cleared only once both sub-flags are off. For
                            // example, with create and delete both on, turning delete off leaves
                            // lift_management at 1; turning create off afterwards sets it to 0.
                            if (this.LiftManagementCreateLift == false 
                                && this.LiftManagementDeleteLift == false)
                            {
                                this._roleEntity.lift_management = 0;
                            }
                        }
                        // Raised on every sub-flag change, even when the group field did not
                        // change, because the field writes above bypass the setter and its
                        // notification.
                        OnPropertyChanged("LiftManagement");
                    }
                   
                    break;
                default:
                    break;
            }
        }
         
        public ROLE RoleEntity
        {
            get { return _roleEntity; }
        }

        public UInt32 Id
        {
            get { return _roleEntity.Id; }
        }

        public string Name
        {
            get { return _roleEntity.name; }
            set
            {
                if (value != _roleEntity.name)
                {
                    _roleEntity.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Read-only. Only a stored 1 counts as the default role; 0 or any other value reads false.
        /// </summary>
        public bool IsDefault
        {
            get { return this._roleEntity.default_role == 1; }
        }

        /// <summary>
        /// Pattern shared by the permission properties: the getter is true only for a stored 1, and
        /// the setter writes 1 or 0 and notifies only on a real change. A stored 2 reads false, so
        /// setting false to it does nothing and the 2 stays.
        /// </summary>
        public bool UserManagement
        {
            get { return _roleEntity.user_management == 1; }
            set
            {
                if (value != ( _roleEntity.user_management == 1))
                {
                    _roleEntity.user_management = value ? 1 : 0;
                    OnPropertyChanged("UserManagement");
                }
            }
        }

        public bool RoleManagement
        {
            get { return _roleEntity.role_management == 1; }
            set
            {
                if (value != (_roleEntity.role_management == 1))
                {
                    _roleEntity.role_management = value ? 1 : 0;
                    OnPropertyChanged("RoleManagement");
                }
            }
        }

        public bool LiftManagement
        {
            get { return _roleEntity.lift_management == 1; }
            set
            {
                if (value != (_roleEntity.lift_management == 1))
                {
                    _roleEntity.lift_management = value ? 1 : 0;
                    OnPropertyChanged("LiftManagement");
                    // Notification comes first; the cascade then sets both sub-flags to the new
                    // value, and each one raises its own notification.
                    ResolveGroups(RoleGroupType.Lift, value, true);
                }
            }
        }

        public bool LiftManagementCreateLift
        {
            get { return _roleEntity.lift_management_create_lift == 1; }
            set
            {
                if (value != (_roleEntity.lift_management_create_lift == 1))
                {
                    _roleEntity.lift_management_create_lift = value ? 1 : 0;
                    OnPropertyChanged("LiftManagementCreateLift");
                    // A sub-flag change can move the group flag. Turning create on while
                    // lift_management is 0 sets it to 1 but leaves delete off.
                    ResolveGroups(RoleGroupType.Lift, value, false);
                }
            }
        }

        public bool LiftManagementDeleteLift
        {
            get { return _roleEntity.lift_management_delete_lift == 1; }
            set
            {
                if (value != (_roleEntity.lift_management_delete_lift == 1))
                {
                    _roleEntity.lift_management_delete_lift = value ? 1 : 0;
                    OnPropertyChanged("LiftManagementDeleteLift");
                    // Same cascade as create. The group flag drops to 0 only when create is
                    // already off.
                    ResolveGroups(RoleGroupType.Lift, value, false);
                }
            }
        }

        public bool GroupManagement
        {
            get { return _roleEntity.group_management == 1; }
            set
            {
                if (value != (_roleEntity.group_management == 1))
                {
                    _roleEntity.group_management = value ? 1 : 0;
                    OnPropertyChanged("GroupManagement");
                }
            }
        }

        public bool LogsAlarmCalls
        {
            get { return _roleEntity.logs_alarm_calls == 1; }
            set
            {
                if (value != (_roleEntity.logs_alarm_calls == 1))
                {
                    _roleEntity.logs_alarm_calls = value ? 1 : 0;
                    OnPropertyChanged("LogsAlarmCalls");
                }
            }
        }

        public bool LogsCheckingCalls
        {
            get { return _roleEntity.logs_checking_calls == 1; }
            set
            {
                if (value != (_roleEntity.logs_checking_calls == 1))
                {
                    _roleEntity.logs_checking_calls = value ? 1 : 0;
                    OnPropertyChanged("LogsCheckingCalls");
                }
            }
        }

        public bool LogsOutgoingCalls
        {
            get { return _roleEntity.logs_outgoing_calls == 1; }
            set
            {
                if (value != (_roleEntity.logs_outgoing_calls == 1))
                {
                    _roleEntity.logs_outgoing_calls = value ? 1 : 0;
                    OnPropertyChanged("LogsOutgoingCalls");
                }
            }
        }

        public bool PlannedActionsWithinAllLiftGroups
        {
            get { return _roleEntity.planned_actions_within_all_lift_groups == 1; }
            set
            {
                if (value != (_roleEntity.planned_actions_within_all_lift_groups == 1))
                {
                    _roleEntity.planned_actions_within_all_lift_groups = value ? 1 : 0;
                    OnPropertyChanged("PlannedActionsWithinAllLiftGroups");
                }
            }
        }

        public bool PlannedActionsWithinSingleLiftGroup
        {
            get { return _roleEntity.planned_actions_within_single_lift_group == 1; }
            set
            {
                if (value != (_roleEntity.planned_actions_within_single_lift_group == 1))
                {
                    _roleEntity.planned_actions_within_single_lift_group = value ? 1 : 0;
                    OnPropertyChanged("PlannedActionsWithinSingleLiftGroup");
                }
            }
        }

        public bool UnplannedActionsWithinAllLiftGroups
        {
            get { return _roleEntity.unplanned_actions_within_all_lift_groups == 1; }
            set
            {
                if (value != (_roleEntity.unplanned_actions_within_all_lift_groups == 1))
                {
                    _roleEntity.unplanned_actions_within_all_lift_groups = value ? 1 : 0;
                    OnPropertyChanged("UnplannedActionsWithinAllLiftGroups");
                }
            }
        }

        public bool UnplannedActionsWithinSingleLiftGroup
        {
            get { return _roleEntity.unplanned_actions_within_single_lift_group == 1; }
            set
            {
                if (value != (_roleEntity.unplanned_actions_within_single_lift_group == 1))
                {
                    _roleEntity.unplanned_actions_within_single_lift_group = value ? 1 : 0;
                    OnPropertyChanged("UnplannedActionsWithinSingleLiftGroup");
                }
            }
        }

        public bool Statistics
        {
            get { return _roleEntity.statistics == 1; }
            set
            {
                if (value != (_roleEntity.statistics == 1))
                {
                    _roleEntity.statistics = value ? 1 : 0;
                    OnPropertyChanged("Statistics");
                }
            }
        }

        public bool CheckingCallsSettings
        {
            get { return _roleEntity.checking_calls_settings == 1; }
            set
            {
                if (value != (_roleEntity.checking_calls_settings == 1))
                {
                    _roleEntity.checking_calls_settings = value ? 1 : 0;
                    OnPropertyChanged("CheckingCallsSettings");
                }
            }
        }

        public bool Plans
        {
            get { return _roleEntity.plans == 1; }
            set
            {
                if (value != (_roleEntity.plans == 1))
                {
                    _roleEntity.plans = value ? 1 : 0;
                    OnPropertyChanged("Plans");
                }
            }
        }

        public bool Storages
        {
            get { return _roleEntity.storages == 1; }
            set
            {
                if (value != (_roleEntity.storages == 1))
                {
                    _roleEntity.storages = value ? 1 : 0;
                    OnPropertyChanged("Storages");
                }
            }
        }

        public bool ExportLifts
        {
            get { return _roleEntity.export_lifts == 1; }
            set
            {
                if (value != (_roleEntity.export_lifts == 1))
                {
                    _roleEntity.export_lifts = value ? 1 : 0;
                    OnPropertyChanged("ExportLifts");
                }
            }
        }

        public bool ExportUsers
        {
            get { return _roleEntity.export_users == 1; }
            set
            {
                if (value != (_roleEntity.export_users == 1))
                {
                    _roleEntity.export_users = value ? 1 : 0;
                    OnPropertyChanged("ExportUsers");
                }
            }
        }

        public bool ExportCalls
        {
            get { return _roleEntity.export_calls == 1; }
            set
            {
                if (value != (_roleEntity.export_calls == 1))
                {
                    _roleEntity.export_calls = value ? 1 : 0;
                    OnPropertyChanged("ExportCalls");
                }
            }
        }

        public bool ImportLifts
        {
            get { return _roleEntity.import_lifts == 1; }
            set
            {
                if (value != (_roleEntity.import_lifts == 1))
                {
                    _roleEntity.import_lifts = value ? 1 : 0;
                    OnPropertyChanged("ImportLifts");
                }
            }
        }

        public bool ImportUsers
        {
            get { return _roleEntity.import_users == 1; }
            set
            {
                if (value != (_roleEntity.import_users == 1))
                {
                    _roleEntity.import_users = value ? 1 : 0;
                    OnPropertyChanged("ImportUsers");
                }
            }
        }

        public bool SurveillanceGlobalMap
        {
            get { return _roleEntity.surveillance_global_map == 1; }
            set
            {
                if (value != (_roleEntity.surveillance_global_map == 1))
                {
                    _roleEntity.surveillance_global_map = value ? 1 : 0;
                    this.OnPropertyChanged("SurveillanceGlobalMap");
                }
            }
        }

        public bool SurveillanceIOModules
        {
            get { return _roleEntity.surveillance_io_modules == 1; }
            set
            {
                if (value != (_roleEntity.surveillance_io_modules == 1))
                {
                    _roleEntity.surveillance_io_modules = value ? 1 : 0;
                    this.OnPropertyChanged("SurveillanceIOModules");
                }
            }
        }

        /// <summary>
        /// Pure UI state, used for list selection. It is not stored in the entity.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Entity-level validation message for IDataErrorInfo, taken straight from the entity.
        /// </summary>
        public string Error
        {
            get { return _roleEntity.Error; }
        }

        /// <summary>
        /// Per-property validation for bindings. Only "Name" is translated to the entity column
        /// "name". Every other name is passed on unchanged, so it gets an entity result only if the
        /// entity's indexer recognises that exact name.
        /// </summary>
        public string this[string columnName]
        {
            get 
            {
                if (columnName == "Name")
                {
                    return _roleEntity["name"];
                }
                return _roleEntity[columnName];
            }
        }

        public bool IsTechnician
        {
            get { return _roleEntity.is_technician == 1; }
            set
            {
                if (value != (_roleEntity.is_technician == 1))
                {
                    _roleEntity.is_technician = value ? 1 : 0;
                    OnPropertyChanged("IsTechnician");
                }
            }
        }

        public bool IsDispatcher
        {
            get { return _roleEntity.is_dispatcher == 1; }
            set
            {
                if (value != (_roleEntity.is_dispatcher == 1))
                {
                    _roleEntity.is_dispatcher = value ? 1 : 0;
                    OnPropertyChanged("IsDispatcher");
                }
            }
        }

        public bool License
        {
            get { return _roleEntity.license == 1; }
            set
            {
                // The change is applied only when the logged-in user is an administrator.
                // Otherwise the assignment is silently ignored and no notification is raised, so
                // the entity keeps its old value.
                if (value != (_roleEntity.license == 1) && LoggedUser.User.IsAdmin)
                {
                    _roleEntity.license = value ? 1 : 0;
                    OnPropertyChanged("License");
                }
            }
        }

        /// <summary>
        /// UI-only state that starts true. It is not stored in the entity.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Hides the base class's PropertyChanged event. Notifications raised through the override
        /// below reach only handlers attached to this event through Role.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event declared just above. The handler is copied to a local first so that a
        /// handler removed between the null check and the call cannot leave a null.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Detaches from the entity so the entity's event no longer refers to this view model. The
        /// null check covers an entity that was never assigned.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            if (_roleEntity != null)
            {
                _roleEntity.PropertyChanged -= _roleEntity_PropertyChanged;
            }
        }
    }

    /// <summary>
    /// Map entry for one lift. It exposes the lift's location, a popup command and two filtered
    /// views whose contents are recomputed only while OpenPopup is running.
    /// </summary>
    public class LiftMapItem : INotifyPropertyChanged
    {
        private Lift _lift;
        /// <summary>
        /// Gate read by both filters. While it is false every item is rejected, so a refresh or
        /// re-filter at any other time leaves the views empty.
        /// </summary>
        private Boolean _wasInitialized = false;
        private ListCollectionView _checkCalls;
        private ICollectionView _technicians;
        private RelayCommand _openPopupCmd;

        public LiftMapItem(Lift lift)
        {
            this._lift = lift;
            
            // GetDefaultView returns the one default view shared by everything that binds to the
            // same Users collection. Setting its Filter therefore also affects those other
            // bindings, and a later LiftMapItem for the same lift replaces this filter.
            _technicians = CollectionViewSource.GetDefaultView(this._lift.Users);
           _technicians.Filter = new Predicate<object>(FilterTechnicians);

            // A private view over the whole CHECKING_CALL repository, filtered down to this lift's
            // calls. The cast throws if the repository's Items is not an IList.
            _checkCalls = new ListCollectionView((IList)EntityManagerProxy.Manager.GetRepository<CHECKING_CALL>().Items);
            _checkCalls.Filter = new Predicate<object>(FilterCheckCalls);

            // Lets a Geocode change on the lift reach bindings as a change of Location.
            _lift.PropertyChanged += _lift_PropertyChanged;

            _openPopupCmd = new RelayCommand(p =>
            {
                OpenPopup();
            });
        }

        /// <summary>
        /// Opens the gate, refreshes both views so their filters run for real, and raises the
        /// visibility notifications while their counts are current. It then closes the gate again.
        /// Each view keeps the result of this refresh until it is filtered again.
        /// </summary>
        private void OpenPopup()
        {
            this._wasInitialized = true;
            _technicians.Refresh();
            _checkCalls.Refresh();
            OnPropertyChanged("CheckCallsVisibility");
            OnPropertyChanged("TechniciansVisibility");
            this._wasInitialized = false;
        }

        /// <summary>
        /// Keeps the checking calls that explain why this lift's checking-call status is not Ok.
        /// </summary>
        private bool FilterCheckCalls(Object item)
        {
            if (!_wasInitialized)
            {
                return false;
            }
            
            CHECKING_CALL checkCall = item as CHECKING_CALL;
            // Every condition must hold: the lift's status is not Ok, the call is for this lift's
            // phone-number entity, its result is 0, and it falls within the last
            // checking_call_periodicity hours. With a periodicity of 24 and the time now 12:00,
            // calls from 12:00 the day before onward qualify. When the status is Ok, nothing is
            // shown.
            if (checkCall != null &&
                this._lift.IsCheckingCallOk != CheckingCallResult.Ok &&
                checkCall.lift_tel_num != null &&
                checkCall.lift_tel_num.Equals(this._lift.TelNum.LiftTelNumEntity) &&
                checkCall.result == 0 &&
                checkCall.time_stamp >= DateTime.Now.AddHours(-(double)this._lift.TelNum.LiftTelNumEntity.checking_call_periodicity))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the lift's users whose role is marked as technician and who have at least one
        /// contact detail to show: a first name, a surname or a phone number that is not blank.
        /// </summary>
        private bool FilterTechnicians(object item)
        {
            if (!_wasInitialized)
            {
                return false;
            }

            USER user = item as USER;
            if (user != null && this._lift.Users.Contains(user) && 
                user.role.is_technician == 1 &&
                (!string.IsNullOrWhiteSpace(user.firstname) || 
                !string.IsNullOrWhiteSpace(user.surname) || 
                !string.IsNullOrWhiteSpace(user.tel_num)))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Only Geocode is forwarded; other lift property changes are ignored here.
        /// </summary>
        private void _lift_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Geocode")
            {
                OnPropertyChanged("Location");
            }
        }

        public ListCollectionView CheckCalls
        {
            get { return _checkCalls; }
        }

        public ICollectionView Technicians
        {
            get
            {
                return _technicians;
            }
        }

        public Lift Lift
        {
            get
            {
                return _lift;
            }
        }

        /// <summary>
        /// Reads and writes the lift's Geocode. The setter notifies every time, even when the value
        /// is unchanged.
        /// </summary>
        public string Location
        {
            get { return _lift.Geocode; }
            set
            {
                _lift.Geocode = value;
                OnPropertyChanged("Location");
            }
        }

        /// <summary>
        /// A bool despite the name, presumably for a binding converter. It is true when the
        /// filtered view holds at least one call, which in practice means after OpenPopup has run.
        /// </summary>
        public Boolean CheckCallsVisibility
        {
            get 
            {
                if (CheckCalls.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public Boolean TechniciansVisibility
        {
            get
            {
                // Relies on the default view being a CollectionView so that Count can be read; a
                // view of another kind would make the cast yield null.
                if ((this.Technicians as CollectionView).Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Created once in the constructor. Its parameter is ignored; executing it runs OpenPopup.
        /// </summary>
        public RelayCommand OpenPopupCmd
        {
            get { return _openPopupCmd; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copies the handler to a local before invoking it, so a concurrent unsubscribe cannot
            // cause a null call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Plain holder for a lift import: the reader for the source text and the number of lines it
    /// contains. This class neither opens nor disposes the reader.
    /// </summary>
    public class ImportLiftRequest
    {
        public StreamReader Stream { get; set; }
        public int NumberOfLines { get; set; }

        public ImportLiftRequest() { }
    }
}
