/*
 * Backs the reporting settings screen for one lift group, which arrives or leaves through
 * Messenger requests. Any change in the report, task, task state, scheduler, user, group-user,
 * destination or SMTP repositories makes it find the group's REPORT again, then the TASK whose
 * par3 holds that report's Id, then that task's SCHEDULER, and rebuild the available and assigned
 * user lists in place. Turning reporting on creates and saves that REPORT, TASK and SCHEDULER
 * together and keeps them in _newItems until a DbCache save, which writes the saved Ids into the
 * task and saves again. The scheduler's day is held as flags day1 to day32 and read through
 * reflection, and each call filter is one bit of an integer mask on the report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using AppLib;
using GalaSoft.MvvmLight.Messaging;
using pclibCS.Database.Cache;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;
using ServerViewModelLib.Configuration.Reporting;

namespace ServerViewModelLib.Configuration.Groups.ViewModels
{
    /// <summary>
    /// Depends on EntityManagerProxy.Manager being set when it is constructed, and on a
    /// LiftGroupDetailRequest arriving before the reporting commands are used.
    /// </summary>
    public class LiftGroupReportingViewModel : ViewModelBase
    {
        /// <summary>
        /// Groups the lift group entity, report and scheduler created together with one TASK, keyed
        /// by that task in _newItems while they are unsaved.
        /// </summary>
        public class NewSavedItem
        {
            public LIFT_GROUP LiftGroup { get; set; }
            public REPORT Report { get; set; }
            public SCHEDULER Scheduler { get; set; }
        }

        #region Privates
        private LiftGroup _liftGroup;
        /// <summary>
        /// Holds reporting created by SetReporting until a successful save or an undo. SetLiftGroup
        /// uses it to restore unsaved reporting when a group is picked again, and UnsetLiftGroup
        /// uses it to delete that reporting when its group is removed.
        /// </summary>
        private Dictionary<TASK, NewSavedItem> _newItems;
        private REPORT _defaultReport;
        private REPORT _report;
        private TASK _reportTask;
        private SCHEDULER _reportScheduler;
        private SMTP_CLIENT _smtpClient; 
        private ObservableCollection<TASK> reportTaskColl;
        private ObservableCollection<TASK_STATE> taskStates;
        private ObservableCollection<SCHEDULER> reportSchedulerColl;
        private ObservableCollection<REPORT> _reports;
        private ObservableCollection<LIFT_GROUP_USER> _groupUsersColl;
        private ObservableCollection<USER> _usersColl;
        private ObservableCollection<REPORT_USER_DESTINATION> _userDestinationsColl;
        private ObservableCollection<USER> _selectedAssignedUsers;
        private ObservableCollection<USER> _selectedAvailableUsers;
        private IEntityRepository<REPORT> _reportRepo;
        private IEntityRepository<REPORT_USER_DESTINATION> _userDestinationsRepo;
        private IEntityRepository<TASK> _taskRepo;
        private IEntityRepository<TASK_STATE> _taskStateRepo;
        private IEntityRepository<SCHEDULER> _schedulerRepo;
        private DbCache _dbCache;
        /// <summary>
        /// Each alarm constant is one bit of REPORT.alarm_calls_filter, so the flags combine
        /// freely: 1|2|4|8|0x10 gives the "all" value 0x1F (31).
        /// </summary>
        public const int AlarmCallFilterReceivedConst = 0x1;
        public const int AlarmCallFilterMissedConst = 0x2;
        public const int AlarmCallFilterOutgoingAnsweredConst = 0x4;
        public const int AlarmCallFilterTransferredCallConst = 0x8;
        public const int AlarmCallFilterUnknownConst = 0x10;

        public const int AlarmCallFilterAllConst = 0x1F;

        /// <summary>
        /// Bits of REPORT.checking_calls_filter: 1|2|4|8 gives the "all" value 0xF.
        /// </summary>
        public const int CheckingCallFilterIncomingOkConst = 0x1;
        public const int CheckingCallFilterIncomingErrorConst = 0x2;
        public const int CheckingCallFilterOutgoingOkConst = 0x4;
        public const int CheckingCallFilterOutgoingErrorConst = 0x8;
        public const int CheckingCallFilterAllConst = 0xF;

        /// <summary>
        /// Bits of REPORT.outgoing_calls_filter: 1|2 gives the "all" value 0x3.
        /// </summary>
        public const int OutgoingCallFilterOkConst = 0x1;
        public const int OutgoingCallFilterMissedConst = 0x2;
        public const int OutgoingCallFilterAllConst = 0x3;

        /// <summary>
        /// The setter raises CanSetReport because CanSetReporting tests LiftGroup, so the on/off
        /// switch must refresh whenever a group is picked or cleared.
        /// </summary>
        private LiftGroup LiftGroup
        {
            get { return _liftGroup; }
            set { _liftGroup = value; OnPropertyChanged("CanSetReport"); }
        }
        #endregion

        /// <summary>
        /// Reads the task's par1 as the active flag. Only the value 1 counts as active. With no
        /// task the getter returns false and the setter does nothing. The view is updated through
        /// _report_PropertyChanged when par1 changes on the task.
        /// </summary>
        public bool IsPeriodicReportActive
        {
            get
            {
                return _reportTask == null
                    ? false
                    : (_reportTask.par1 == 1);
            }
            set
            {
                if (_reportTask != null)
                {
                   _reportTask.par1 = value ? 1 : 0;
                }
            }
        }
        public bool IsReportingSet
        {
            get { return _report != null; }
        }

        /// <summary>
        /// The first report with def equal to 1. It is recomputed on every report collection
        /// change, whether or not a group is selected.
        /// </summary>
        public REPORT DefaultReport
        {
            get { return _defaultReport; }
            set { _defaultReport = value; OnPropertyChanged("DefaultReport"); }
        }

        /// <summary>
        /// Clears both user lists before the swap, so entries for the old report never mix with the
        /// new one. ReloadUsers then fills them for the new report, or leaves them empty when the
        /// value is null.
        /// </summary>
        public REPORT Report
        {
            get { return _report; }
            set
            {
                if (value == _report) return;

                if (value == null || value != _report)
                {
                    RemoveUsers();
                }

                _report = value;
                OnPropertyChanged("Report");
                ReloadUsers();
                OnPropertyChanged("IsReportingSet");
                OnPropertyChanged("CanSetReport");
                OnPropertyChanged("InstantReportGroupDescription");

            }
        }

        public TASK ReportTask
        {
            get { return _reportTask; }
            set
            {
                if (_reportTask == value) return;
                // Detach from the old task before replacing it, otherwise an old task would
                // keep raising IsPeriodicReportActive changes into this view model.
                if (_reportTask != null)
                {
                    _reportTask.PropertyChanged -= _report_PropertyChanged;
                }
                _reportTask = value;
                if (_reportTask != null)
                {
                    _reportTask.PropertyChanged += _report_PropertyChanged;
                }
                OnPropertyChanged("ReportTask");
                // IsPeriodicReportActive is raised here because it reads par1 from whichever task
                // is now held.
                OnPropertyChanged("IsPeriodicReportActive");
            }
        }

        /// <summary>
        /// Moves the PropertyChanged handler from the old scheduler to the new one. It then raises
        /// every property derived from scheduler fields, because all four can differ between
        /// schedulers.
        /// </summary>
        public SCHEDULER ReportScheduler
        {
            get { return _reportScheduler; }
            set
            {
                if (_reportScheduler == value) return;
                if (_reportScheduler != null)
                {
                    _reportScheduler.PropertyChanged -= _reportScheduler_PropertyChanged;
                }
                if (value != null)
                {
                    value.PropertyChanged += _reportScheduler_PropertyChanged;
                }
                _reportScheduler = value;
                OnPropertyChanged("ReportScheduler");
                OnPropertyChanged("DayOfMonth");
                OnPropertyChanged("IsLastDayInMonth");
                OnPropertyChanged("ReportNextRunTime");
                OnPropertyChanged("ReportRunTime");
            }
        }
        /// <summary>
        /// Scans day1 through day32 by reflection and returns the first number whose flag is 1. For
        /// example, day15 = 1 gives 15, and 32 stands for the last day of the month. It returns 0
        /// when there is no scheduler or no flag is set.
        /// </summary>
        public int DayOfMonth
        {
            get
            {
                if (_reportScheduler != null)
                {
                    var t = typeof(SCHEDULER);
                    for (int x = 1; x < 33; x++)
                    {
                        if ((int)t.GetProperty("day"+x.ToString()).GetValue(_reportScheduler) == 1) return x;
                    }
                }
                return 0;
            }
            // Works on the rule that only one day flag is set: the current flag is cleared before
            // the new one is set. Moving from 10 to 20 sets day10 to 0 and day20 to 1. SetTime
            // then recomputes first_run for the new day.
            set
            {
                var t = typeof(SCHEDULER);

                // disable old
                t.GetProperty("day" + DayOfMonth.ToString()).SetValue(_reportScheduler, 0);
                t.GetProperty("day" + value.ToString()).SetValue(_reportScheduler, 1);
                OnPropertyChanged("DayOfMonth");
                OnPropertyChanged("IsLastDayInMonth");
                SetTime();
            }
        }

        /// <summary>
        /// Recomputes first_run from the selected day and the scheduler's hours and minutes, but
        /// only while ran is 0. With any other value of ran, first_run is left as it is.
        /// </summary>
        private void SetTime()
        {
            if (_reportScheduler.ran == 0)
            {
                // Day 32 maps to the real length of the current month, e.g. 30 for April or 29 for
                // February in a leap year, so the DateTime constructor gets a valid day. A day the
                // current month lacks (the 31st in April) is taken in the next month, which has it.
                var month = (DayOfMonth != 32 && DayOfMonth > DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)) ? DateTime.Now.AddMonths(1) : DateTime.Now;
                _reportScheduler.first_run = new DateTime(
                    month.Year,
                    month.Month,
                    (DayOfMonth == 32) ? DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) : DayOfMonth,
                    _reportScheduler.hours,
                    _reportScheduler.minutes,
                    0);
                // When the computed run falls in the current month on a day that has already
                // passed, it is moved one month ahead. For example, on the 20th with day 5
                // selected, the 5th of this month becomes the 5th of next month.
                if (_reportScheduler.first_run.Month == DateTime.Now.Month)
                {
                    if (_reportScheduler.first_run.Day < DateTime.Now.Day)
                    {
                        _reportScheduler.first_run = _reportScheduler.first_run.AddMonths(1);
                    }
                }
                OnPropertyChanged("ReportNextRunTime");
            }
        }

        /// <summary>
        /// Only the time of day is carried: the date is fixed at 1 Jan 1970, and the setter copies
        /// only Hour and Minute into the scheduler. With no scheduler the getter returns midnight
        /// and the setter is ignored.
        /// </summary>
        public DateTime ReportRunTime
        {
            get
            {
                return _reportScheduler == null
                    ? new DateTime(1970, 1, 1, 0, 0, 0)
                    : new DateTime(1970,1,1,_reportScheduler.hours,_reportScheduler.minutes,0);
            }
            set
            {
                if (_reportScheduler != null)
                {
                    _reportScheduler.hours = value.Hour;
                    _reportScheduler.minutes = value.Minute;
                    OnPropertyChanged("ReportRunTime");
                    SetTime();
                }
            }
        }

        /// <summary>
        /// A next_run in year 1970 is treated as not yet set, so first_run is shown instead. The
        /// chosen value goes through ToLocalTime and is formatted with the current culture's short
        /// date and short time patterns, such as "M/d/yyyy h:mm tt" under en-US. With no scheduler
        /// it shows 1 Jan 1970 00:01.
        /// </summary>
        public string ReportNextRunTime
        {
            get
            {
                var format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                DateTime nextRun;
                if (_reportScheduler != null)
                {
                    nextRun = (_reportScheduler.next_run.Year == 1970 ? 
                                _reportScheduler.first_run : 
                                _reportScheduler.next_run).ToLocalTime();
                }
                else
                {
                    nextRun = new DateTime(1970, 1, 1, 0, 1, 0);
                }
                return nextRun.ToString(format);
            }
        }

        /// <summary>
        /// Maps directly to the day32 flag. Turning it on clears the day that was selected and sets
        /// day32. Turning it off clears day32 and falls back to day1, so one flag stays set either
        /// way. SetTime then recomputes first_run.
        /// </summary>
        public bool IsLastDayInMonth
        {
            get { return _reportScheduler != null && _reportScheduler.day32 == 1; }
            set
            {
                if (value)
                {
                    var t = typeof(SCHEDULER);
                    // disable old
                    t.GetProperty("day" + DayOfMonth.ToString()).SetValue(_reportScheduler, 0);
                    _reportScheduler.day32 = 1;
                }
                else
                {
                    _reportScheduler.day32 = 0;
                    _reportScheduler.day1 = 1;
                }
                SetTime();

                OnPropertyChanged("IsLastDayInMonth");
                OnPropertyChanged("DayOfMonth");
            }
        }

        /// <summary>
        /// Passes through to the report's instant_group_description. With no report it reads null
        /// and writes are ignored.
        /// </summary>
        public string InstantReportGroupDescription
        {
            get { return _report != null ? _report.instant_group_description : null; }
            set
            {
                if (_report != null)
                {
                    _report.instant_group_description = value;
                    OnPropertyChanged("InstantReportGroupDescription");
                }
            }
        }

        /// <summary>
        /// Subscribes to the new client so that edits to smtp_server or from_url refresh
        /// IsNotSMTPServerSet.
        /// </summary>
        public SMTP_CLIENT SmtpClient
        {
            get { return _smtpClient; }
            set
            {
                _smtpClient = value;
                if (_smtpClient != null)
                {
                    _smtpClient.PropertyChanged += _smtpClient_PropertyChanged;
                }
                OnPropertyChanged("SmtpClient");
                OnPropertyChanged("IsNotSMTPServerSet");
            }
        }

        /// <summary>
        /// True when there is no SMTP client or when either the server or the from address is null
        /// or empty, since both are needed to send.
        /// </summary>
        public bool IsNotSMTPServerSet
        {
            get { return SmtpClient == null || (string.IsNullOrEmpty(SmtpClient.smtp_server) || string.IsNullOrEmpty(SmtpClient.from_url)); }
        }

        #region Users O-Block
        /// <summary>
        /// ReloadUsers fills both lists. AvailableUsers holds group members with an email who are
        /// not assigned. AssignedUsers holds users that have a destination for the current report.
        /// The two Selected collections are filled by the view and read by AssignUserCmd and
        /// DeleteUserCmd.
        /// </summary>
        public ObservableCollection<USER> AvailableUsers { get; set; }
        public ObservableCollection<USER> AssignedUsers { get; set; }
        public ObservableCollection<USER> SelectedAssignedUsers { get { return _selectedAssignedUsers; } }
        public ObservableCollection<USER> SelectedAvailableUsers { get { return _selectedAvailableUsers; } }
        #endregion

        #region External commands
        /// <summary>
        /// Reads as the inverse of CanSetReporting, so it is true once a report exists or while no
        /// group is selected. Writing true creates the report, task and scheduler, and writing
        /// false deletes them.
        /// </summary>
        public bool CanSetReport
        {
            get { return !CanSetReporting(); }
            set
            {
                if (value)
                {
                    SetReporting();
                    OnPropertyChanged("InstantReportGroupDescription");
                }
                else
                {
                    UnsetReporting();
                }
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is built in the constructor together with the condition that enables it.
        /// </summary>
        public RelayCommand TurnOnReporting { get; private set; }
        public RelayCommand TurnOffReporting { get; private set; }
        public RelayCommand ReloadUsersCmd { get; private set; }
        public RelayCommand AssignUserCmd { get; private set; }
        public RelayCommand DeleteUserCmd { get; private set; }
        #endregion
        #region Filters - to property

        /// <summary>
        /// Each filter property tests its bit in the report's mask. The setter ORs the bit in or
        /// ANDs it out with its complement and leaves the other bits alone. For example, clearing
        /// Missed (0x2) from 0x1F gives 0x1D. With no report the setter does nothing.
        /// </summary>
        public bool AlarmCallFilterReceived
        {
            get { return (_report.alarm_calls_filter & AlarmCallFilterReceivedConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.alarm_calls_filter = value
                        ? _report.alarm_calls_filter | AlarmCallFilterReceivedConst
                        : _report.alarm_calls_filter & ~AlarmCallFilterReceivedConst;
                    OnPropertyChanged("AlarmCallFilterReceived");
                }
            }
        }

        public bool AlarmCallFilterMissed
        {
            get { return (_report.alarm_calls_filter & AlarmCallFilterMissedConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.alarm_calls_filter = value
                        ? _report.alarm_calls_filter | AlarmCallFilterMissedConst
                        : _report.alarm_calls_filter & ~AlarmCallFilterMissedConst;
                    OnPropertyChanged("AlarmCallFilterMissed");
                }
            }
        }

        public bool AlarmCallFilterOutgoingAnswered
        {
            get { return (_report.alarm_calls_filter & AlarmCallFilterOutgoingAnsweredConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.alarm_calls_filter = value
                        ? _report.alarm_calls_filter | AlarmCallFilterOutgoingAnsweredConst
                        : _report.alarm_calls_filter & ~AlarmCallFilterOutgoingAnsweredConst;
                    OnPropertyChanged("AlarmCallFilterOutgoingAnswered");
                }
            }
        }

        public bool AlarmCallFilterTransferredCall
        {
            get { return (_report.alarm_calls_filter & AlarmCallFilterTransferredCallConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.alarm_calls_filter = value
                        ? _report.alarm_calls_filter | AlarmCallFilterTransferredCallConst
                        : _report.alarm_calls_filter & ~AlarmCallFilterTransferredCallConst;
                    OnPropertyChanged("AlarmCallFilterTransferredCall");
                }
            }
        }

        public bool AlarmCallFilterUnknown
        {
            get { return (_report.alarm_calls_filter & AlarmCallFilterUnknownConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.alarm_calls_filter = value
                        ? _report.alarm_calls_filter | AlarmCallFilterUnknownConst
                        : _report.alarm_calls_filter & ~AlarmCallFilterUnknownConst;
                    OnPropertyChanged("AlarmCallFilterUnknown");
                }
            }
        }

        /// <summary>
        /// Same bit pattern, applied to checking_calls_filter.
        /// </summary>
        public bool CheckingCallFilterIncomingOk
        {
            get { return (_report.checking_calls_filter & CheckingCallFilterIncomingOkConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.checking_calls_filter = value
                        ? _report.checking_calls_filter | CheckingCallFilterIncomingOkConst
                        : _report.checking_calls_filter & ~CheckingCallFilterIncomingOkConst;
                    OnPropertyChanged("CheckingCallFilterIncomingOk");
                }
            }
        }

        public bool CheckingCallFilterIncomingError
        {
            get { return (_report.checking_calls_filter & CheckingCallFilterIncomingErrorConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.checking_calls_filter = value
                        ? _report.checking_calls_filter | CheckingCallFilterIncomingErrorConst
                        : _report.checking_calls_filter & ~CheckingCallFilterIncomingErrorConst;
                    OnPropertyChanged("CheckingCallFilterIncomingError");
                }
            }
        }

        public bool CheckingCallFilterOutgoingOk
        {
            get { return (_report.checking_calls_filter & CheckingCallFilterOutgoingOkConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.checking_calls_filter = value
                        ? _report.checking_calls_filter | CheckingCallFilterOutgoingOkConst
                        : _report.checking_calls_filter & ~CheckingCallFilterOutgoingOkConst;
                    OnPropertyChanged("CheckingCallFilterOutgoingOk");
                }
            }
        }

        public bool CheckingCallFilterOutgoingError
        {
            get { return (_report.checking_calls_filter & CheckingCallFilterOutgoingErrorConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.checking_calls_filter = value
                        ? _report.checking_calls_filter | CheckingCallFilterOutgoingErrorConst
                        : _report.checking_calls_filter & ~CheckingCallFilterOutgoingErrorConst;
                    OnPropertyChanged("CheckingCallFilterOutgoingError");
                }
            }
        }
        /// <summary>
        /// Same bit pattern, applied to outgoing_calls_filter.
        /// </summary>
        public bool OutgoingCallFilterOk
        {
            get { return (_report.outgoing_calls_filter & OutgoingCallFilterOkConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.outgoing_calls_filter = value
                        ? _report.outgoing_calls_filter | OutgoingCallFilterOkConst
                        : _report.outgoing_calls_filter & ~OutgoingCallFilterOkConst;
                    OnPropertyChanged("OutgoingCallFilterOk");
                }
            }
        }
        public bool OutgoingCallFilterMissed
        {
            get { return (_report.outgoing_calls_filter & OutgoingCallFilterMissedConst) > 0; }
            set
            {
                if (_report != null)
                {
                    _report.outgoing_calls_filter = value
                        ? _report.outgoing_calls_filter | OutgoingCallFilterMissedConst
                        : _report.outgoing_calls_filter & ~OutgoingCallFilterMissedConst;
                    OnPropertyChanged("OutgoingCallFilterMissed");
                }
            }
        }

        #endregion

        #region FilterCommands

        /// <summary>
        /// Each command opens one filter editor. It is enabled only when a report exists and the
        /// matching call type is switched on in it.
        /// </summary>
        public RelayCommand SetCheckingCallsFilterCmd { get; set; }
        public RelayCommand SetOutgoingCallsFilterCmd { get; set; }
        public RelayCommand SetAlarmCallsFilterCmd { get; set; }
        #endregion

        #region FilterEvents

        /// <summary>
        /// Each event is raised with a new filter view model filled from the current bits. The
        /// matching SetXCallFilter method copies the edited values back.
        /// </summary>
        public event Action<ReportingFilterOutgoingViewModel> OutgoingCallsFilterSettingsInvoked;
        public event Action<ReportingFilterAlarmViewModel> AlarmCallsFilterSettingsInvoked;
        public event Action<ReportingFilterCheckingViewModel> CheckingCallsFilterSettingsInvoked;

        #endregion

        #region Data for cmd

        /// <summary>
        /// Copies each flag through its own property setter. Every bit therefore raises its own
        /// change, and nothing is written while no report is set.
        /// </summary>
        public void SetCheckingCallFilter(ReportingFilterCheckingViewModel vm)
        {
            CheckingCallFilterIncomingError = vm.CheckingCallFilterIncomingError;
            CheckingCallFilterIncomingOk = vm.CheckingCallFilterIncomingOk;
            CheckingCallFilterOutgoingError = vm.CheckingCallFilterOutgoingError;
            CheckingCallFilterOutgoingOk = vm.CheckingCallFilterOutgoingOk;
        }

        public void SetOutgoingCallFilter(ReportingFilterOutgoingViewModel vm)
        {
            OutgoingCallFilterMissed = vm.OutgoingCallFilterMissed;
            OutgoingCallFilterOk = vm.OutgoingCallFilterOk;
        }

        public void SetAlarmCallFilter(ReportingFilterAlarmViewModel vm)
        {
            AlarmCallFilterMissed = vm.AlarmCallFilterMissed;
            AlarmCallFilterOutgoingAnswered = vm.AlarmCallFilterOutgoingAnswered;
            AlarmCallFilterReceived = vm.AlarmCallFilterReceived;
            AlarmCallFilterTransferredCall = vm.AlarmCallFilterTransferredCall;
            AlarmCallFilterUnknown = vm.AlarmCallFilterUnknown;
        }

        #endregion


        /// <summary>
        /// Builds the commands and user collections first, then subscribes to the repositories,
        /// then registers with Messenger. The repository fields stay null when
        /// EntityManagerProxy.Manager is null, so the handlers and commands that use them rely on
        /// it being set.
        /// </summary>
        public LiftGroupReportingViewModel()
        {
            _newItems = new Dictionary<TASK, NewSavedItem>();

            #region TurnOnReporting

            // Enabled only while a group is selected and it has no report, so it cannot create a
            // second report for the same group.
            TurnOnReporting = new RelayCommand(
                p =>
                {
                    SetReporting();
                },
                p =>
                {
                    return CanSetReporting();
                },
                "TurnOnReporting");

            #endregion

            #region TurnOffReporting
            TurnOffReporting = new RelayCommand(
                p =>
                {
                    UnsetReporting();
                },
                p =>
                {
                    return CanUnsetReporting();
                },
                "TurnOffReporting");
            #endregion

            #region ReloadUsers
            ReloadUsersCmd = new RelayCommand(
                p =>
                {
                    ReloadUsers();
                },
                "ReloadUsers");
            #endregion

            #region AssignUser

            // Creates one destination per selected available user, each bound to the current
            // Report. The whole selection is read into a list before any save runs, so nothing the
            // saves set off can change it mid-loop. The selection is cleared afterwards.
            AssignUserCmd = new RelayCommand(
                p =>
                {
                    var list = new List<REPORT_USER_DESTINATION>();
                    foreach (var user in _selectedAvailableUsers)
                    {
                        var item = _userDestinationsRepo.New();
                        item.report = Report;
                        item.user = user;
                        list.Add(item);
                    }
                    foreach (var user in list)
                    {
                        _userDestinationsRepo.Save(user);
                    }
                    _selectedAvailableUsers.Clear();
                },
                p =>
                {
                    return _selectedAvailableUsers.Count > 0;
                },
                "AssignUser");

            #endregion
            #region DeleteUser
            // Looks up, for each selected assigned user, the destination that pairs that user with
            // the current Report. Users without one are skipped. Deletes run only after the
            // lookups finish, and the selection is then cleared.
            DeleteUserCmd = new RelayCommand(
                p =>
                {
                    var list = new List<REPORT_USER_DESTINATION>();
                    foreach (var user in (_selectedAssignedUsers))
                    {
                        var userDest = _userDestinationsColl.FirstOrDefault(x => x.user == user && x.report == Report);
                        if (userDest != null)
                        {
                            list.Add(userDest);
                        }
                        
                    }
                    foreach (var user in list)
                    {
                        _userDestinationsRepo.Delete(user);
                    }
                    _selectedAssignedUsers.Clear();
                },
                p =>
                {
                    return _selectedAssignedUsers.Count > 0;
                },
                "DeleteUser");
            #endregion
            #region SetCheckingCallsFilter

            // Changes nothing on the report itself: it only hands a filled editor to whoever
            // handles the event. If no handler is attached, nothing happens.
            SetCheckingCallsFilterCmd = new RelayCommand(
                x =>
                {
                    var vm = new ReportingFilterCheckingViewModel();
                    vm.CheckingCallFilterIncomingError = CheckingCallFilterIncomingError;
                    vm.CheckingCallFilterIncomingOk = CheckingCallFilterIncomingOk;
                    vm.CheckingCallFilterOutgoingError = CheckingCallFilterOutgoingError;
                    vm.CheckingCallFilterOutgoingOk = CheckingCallFilterOutgoingOk;

                    if (CheckingCallsFilterSettingsInvoked != null)
                    {
                        CheckingCallsFilterSettingsInvoked(vm);
                    }
                },
                x =>
                {
                    return _report != null && _report.checking_calls > 0;
                },
                "SetCheckingCallsFilter");
            #endregion
            #region SetAlarmCallsFilter
            SetAlarmCallsFilterCmd = new RelayCommand(
                x =>
                {
                    var vm = new ReportingFilterAlarmViewModel();
                    vm.AlarmCallFilterUnknown = AlarmCallFilterUnknown;
                    vm.AlarmCallFilterTransferredCall = AlarmCallFilterTransferredCall;
                    vm.AlarmCallFilterReceived = AlarmCallFilterReceived;
                    vm.AlarmCallFilterOutgoingAnswered = AlarmCallFilterOutgoingAnswered;
                    vm.AlarmCallFilterMissed = AlarmCallFilterMissed;
                    if (AlarmCallsFilterSettingsInvoked != null)
                    {
                        AlarmCallsFilterSettingsInvoked(vm);
                    }
                },
                x =>
                {
                    return _report != null && _report.alarm_calls > 0;
                },
                "SetAlarmCallsFilter");
            #endregion
            #region SetOutgoingCallsFilter
            SetOutgoingCallsFilterCmd = new RelayCommand(
                x =>
                {
                    var vm = new ReportingFilterOutgoingViewModel();
                    vm.OutgoingCallFilterMissed = OutgoingCallFilterMissed;
                    vm.OutgoingCallFilterOk = OutgoingCallFilterOk;
                    if (OutgoingCallsFilterSettingsInvoked != null)
                    {
                        OutgoingCallsFilterSettingsInvoked(vm);
                    }
                },
                x =>
                {
                    return _report != null && _report.outgoing_calls > 0;
                },
                "SetOutgoingCallsFilter");
            #endregion

            AvailableUsers = new ObservableCollection<USER>();
            AssignedUsers = new ObservableCollection<USER>();
            _selectedAssignedUsers = new ObservableCollection<USER>();
            _selectedAvailableUsers = new ObservableCollection<USER>();

            // Each repository's Items collection is kept in a field so the same instance can be
            // unsubscribed in OnDispose.
            if (EntityManagerProxy.Manager != null)
            {
                _reportRepo = EntityManagerProxy.Manager.GetRepository<REPORT>();
                _reports = _reportRepo.Items;
                _reports.CollectionChanged += report_CollectionChanged;
                _taskRepo = EntityManagerProxy.Manager.GetRepository<TASK>();
                reportTaskColl = _taskRepo.Items;
                reportTaskColl.CollectionChanged += reportTaskColl_CollectionChanged;
                _taskStateRepo = EntityManagerProxy.Manager.GetRepository<TASK_STATE>();
                taskStates = _taskStateRepo.Items;
                taskStates.CollectionChanged += taskStates_CollectionChanged;
                _schedulerRepo = EntityManagerProxy.Manager.GetRepository<SCHEDULER>();
                reportSchedulerColl = _schedulerRepo.Items;


                // DbCache is a shared instance. Its AfterSave and AfterUndoAll events decide what
                // happens to the pending entries in _newItems.
                _dbCache = DbCache.GetInstance();
                _dbCache.AfterSave += _dbCache_AfterSave;
                _dbCache.AfterUndoAll += _dbCache_AfterUndoAll;

                reportSchedulerColl.CollectionChanged += reportScheduler_CollectionChanged;

                var usrRepo = EntityManagerProxy.Manager.GetRepository<USER>();
                _usersColl = usrRepo.Items;
                _usersColl.CollectionChanged += _usersColl_CollectionChanged;

                var grpusrRepo = EntityManagerProxy.Manager.GetRepository<LIFT_GROUP_USER>();
                _groupUsersColl = grpusrRepo.Items;
                _groupUsersColl.CollectionChanged += _groupUsersColl_CollectionChanged;

                _userDestinationsRepo = EntityManagerProxy.Manager.GetRepository<REPORT_USER_DESTINATION>();
                // The destination collection is taken from a second GetRepository call, and the
                // same field is unsubscribed in OnDispose.
                _userDestinationsColl = EntityManagerProxy.Manager.GetRepository<REPORT_USER_DESTINATION>().Items;
                _userDestinationsColl.CollectionChanged += _smtpDestinations_CollectionChanged;
                // The SMTP Items collection is not kept in a field, so OnDispose fetches the
                // repository again to remove this handler.
                EntityManagerProxy.Manager.GetRepository<serverModelLib.Model.SMTP_CLIENT>().Items.CollectionChanged += smtpClient_CollectionChanged;
            }
            InitializeEventSystem();
        }

        /// <summary>
        /// Reverses the constructor's subscriptions and unhooks every available user through
        /// RemoveUsers. Pending entries in _newItems are dropped without deleting their entities.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            Messenger.Default.Unregister<LiftGroupDetailRequest>(this, SetLiftGroup);
            Messenger.Default.Unregister<LiftGroupRemoveRequest>(this, UnsetLiftGroup);

            _dbCache.AfterSave -= _dbCache_AfterSave;
            _dbCache.AfterUndoAll -= _dbCache_AfterUndoAll;
            _reports.CollectionChanged -= report_CollectionChanged;
            reportTaskColl.CollectionChanged -= reportTaskColl_CollectionChanged;
            taskStates.CollectionChanged -= taskStates_CollectionChanged;
            reportSchedulerColl.CollectionChanged -= reportScheduler_CollectionChanged;
            _usersColl.CollectionChanged -= _usersColl_CollectionChanged;
            _groupUsersColl.CollectionChanged -= _groupUsersColl_CollectionChanged;
            _userDestinationsColl.CollectionChanged -= _smtpDestinations_CollectionChanged;
            if (EntityManagerProxy.Manager != null)
                EntityManagerProxy.Manager.GetRepository<serverModelLib.Model.SMTP_CLIENT>().Items.CollectionChanged -= smtpClient_CollectionChanged;

            RemoveUsers();
            _newItems.Clear();
        }

        /// <summary>
        /// DefaultReport is refreshed on every change. The group's own report and the user lists
        /// are reloaded only while a group is selected.
        /// </summary>
        private void report_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            DefaultReport = _reports.FirstOrDefault(x => x.def == 1);
            if (LiftGroup != null)
            {
                SetReportingData();
                ReloadUsers();
            }
        }

        /// <summary>
        /// Destination, group-user and user changes can each move a user between the lists, so each
        /// one triggers a full reconcile.
        /// </summary>
        private void _smtpDestinations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ReloadUsers();
        }

        private void _groupUsersColl_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ReloadUsers();
        }

        private void _usersColl_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ReloadUsers();
        }

        /// <summary>
        /// A new client is adopted only when exactly one item is added. Removals and replacements
        /// leave the current client in place.
        /// </summary>
        private void smtpClient_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems.Count == 1)
            {
                SmtpClient = (SMTP_CLIENT)e.NewItems[0];
                SmtpClient.PropertyChanged += _smtpClient_PropertyChanged;
            }
        }

        void _smtpClient_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "smtp_server" || e.PropertyName == "from_url")
            {
                OnPropertyChanged("IsNotSMTPServerSet");
            }
        }

        /// <summary>
        /// Reloads when the email changes or when the user has no email. A user without one is then
        /// dropped from AvailableUsers on the next reconcile.
        /// </summary>
        private void user_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "email" || string.IsNullOrEmpty(((USER)sender).email))
            {
                ReloadUsers();
            }
        }

        /// <summary>
        /// Undo discards unsaved entities, so pending entries are forgotten and the selected
        /// group's data is read again from the collections.
        /// </summary>
        private void _dbCache_AfterUndoAll()
        {
            _newItems.Clear();
            if (LiftGroup != null)
            {
                InitializeData();
            }
        }

        /// <summary>
        /// Runs only when the argument is true and something is pending. par2 and par3 are
        /// overwritten with the group and report Ids as they stand after the save. Save(null) then
        /// stores the updated tasks. That second save finds _newItems already empty, so the handler
        /// does not loop.
        /// </summary>
        void _dbCache_AfterSave(bool obj)
        {
            if (obj && _newItems.Count > 0)
            {
                foreach (var task in _newItems.Keys)
                {
                    task.par2 = (int)_newItems[task].LiftGroup.Id;
                    task.par3 = (int)_newItems[task].Report.Id;
                }
                _newItems.Clear();
                if (LiftGroup != null)
                {
                    SetReportingData();
                }
                _dbCache.Save(null);
            }
        }

        /// <summary>
        /// A new or removed task can change which task matches the report's Id, so the reporting
        /// data and users are both refreshed.
        /// </summary>
        void reportTaskColl_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (LiftGroup != null)
            {
                SetReportingData();
                ReloadUsers();
            }
        }

        void taskStates_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (LiftGroup != null)
            {
                SetReportingData();
            }
        }

        void reportScheduler_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (LiftGroup != null)
            {
                SetReportingData();
            }
        }

        /// <summary>
        /// Attached to the current TASK despite its name. It reacts only to par1, the value that
        /// IsPeriodicReportActive reads.
        /// </summary>
        void _report_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "par1")
            {
                OnPropertyChanged("IsPeriodicReportActive");
            }
        }
        /// <summary>
        /// Any property whose name starts with "day", except "days", is one of the day flags. Time
        /// fields refresh the run time, and run dates refresh the displayed next run.
        /// </summary>
        void _reportScheduler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("day") && e.PropertyName != "days")
            {
                OnPropertyChanged("DayOfMonth");
            }
            if (e.PropertyName == "hours" || e.PropertyName == "minutes")
            {
                OnPropertyChanged("ReportRunTime");
            }
            if (e.PropertyName == "next_run" || e.PropertyName=="first_run")
            {
                OnPropertyChanged("ReportNextRunTime");
            }
        }

        #region IEventSystem

        /// <summary>
        /// Registers for group selection and removal messages. OnDispose unregisters the same
        /// pairs.
        /// </summary>
        public void InitializeEventSystem()
        {
            Messenger.Default.Register<LiftGroupDetailRequest>(this, SetLiftGroup);
            Messenger.Default.Register<LiftGroupRemoveRequest>(this, UnsetLiftGroup);
        }

        /// <summary>
        /// Finds the group's report, task and scheduler, then rebuilds the user lists for them.
        /// </summary>
        public void InitializeData()
        {
            SetReportingData();
            ReloadUsers();
        }
        #endregion

        /// <summary>
        /// A null message clears only the group and leaves the report fields as they were. If
        /// unsaved reporting exists for the same group entity, it is restored from _newItems,
        /// because the collection search in SetReportingData would look it up by Ids it does not
        /// hold yet.
        /// </summary>
        private void SetLiftGroup(LiftGroupDetailRequest req)
        {
            if (req.Message == null)
            {
                LiftGroup = null;
                return;
            }
            LiftGroup = req.Message;
            //find new item
            foreach (var it in _newItems.Keys)
            {
                if (_newItems[it].LiftGroup == LiftGroup.LiftGroupEntity)
                {
                    Report = _newItems[it].Report;
                    ReportTask = it;
                    ReportScheduler = _newItems[it].Scheduler;
                    return;
                }
            }

            InitializeData();
        }

        /// <summary>
        /// Deletes the unsaved report, scheduler and task for the removed group while par2 is still
        /// 0, then forgets the entry. It returns right after the removal, so the dictionary is
        /// never changed while its keys are being enumerated.
        /// </summary>
        private void UnsetLiftGroup(LiftGroupRemoveRequest req)
        {
            if (req.Message == null)
            {
                return;
            }
            foreach (var it in _newItems.Keys)
            {
                if (_newItems[it].LiftGroup == req.Message.LiftGroupEntity)
                {
                    if (it.par2 == 0)
                    {
                        _reportRepo.Delete(_newItems[it].Report);
                        _schedulerRepo.Delete(_newItems[it].Scheduler);
                        _taskRepo.Delete(it);
                    }
                    _newItems.Remove(it);
                    return;
                }
            }
        }

        /// <summary>
        /// Each lookup runs only when the one before it found something: the report by group
        /// entity, then the task whose par3 equals the report Id, then the scheduler whose task is
        /// that task.
        /// </summary>
        private void SetReportingData()
        {
            Report = _reports.FirstOrDefault(x => x.lift_group == LiftGroup.LiftGroupEntity);
            if (Report != null)
            {
                ReportTask = reportTaskColl.FirstOrDefault(x => x.par3 == Report.Id);
            }
            if (ReportTask != null)
            {
                ReportScheduler = reportSchedulerColl.FirstOrDefault(x => x.task == ReportTask);
            }                
        }

        /// <summary>
        /// The report is saved before the task reads rep.Id into par3. The defaults are: all three
        /// call types on, instant reports off, every filter bit set, monthly on the last day
        /// (day32) with hours 1 and minutes 0, and first_run on the last day of the current month.
        /// </summary>
        private void SetReporting()
        {
            var rep = _reportRepo.New();
            var sched = _schedulerRepo.New();
            var tsk = _taskRepo.New();

            rep.lift_group = LiftGroup.LiftGroupEntity;
            rep.def = 0;
            rep.checking_calls = 1;
            rep.alarm_calls = 1;
            rep.outgoing_calls = 1;

            rep.is_instant_report_alarm_calls_active = 0;
            rep.is_instant_report_check_calls_active = 0;
            rep.alarm_calls_filter = AlarmCallFilterAllConst;
            rep.checking_calls_filter = CheckingCallFilterAllConst;
            //Описание группы объектов использовать по умолчанию такое же, как и в группе лифтов
            rep.instant_group_description = LiftGroup.Name;
            rep.outgoing_calls_filter = OutgoingCallFilterAllConst;
            _reportRepo.Save(rep);

            tsk.type = GenTASK_TYPE.DB_REPORT;
            tsk.par1 = 1;
            tsk.par2 = (int) LiftGroup.LiftGroupEntity.Id;
            tsk.par3 = (int) rep.Id;
            tsk.par4 = 0;
            _taskRepo.Save(tsk);
            
            sched.task = tsk;
            sched.type = GenSCHEDULER_TYPE.DB_MONTHLY;
            sched.day32 = 1;
            sched.minutes = 0;
            sched.hours = 1;
            sched.first_run = new DateTime(DateTime.Now.Year, 
                                            DateTime.Now.Month, 
                                            DateTime.DaysInMonth(DateTime.Now.Year, 
                                                                        DateTime.Now.Month), 
                                                                        0,
                                                                        1,
                                                                        0);
            _schedulerRepo.Save(sched);
            // Setting Report first reloads the users. The trio is then recorded in _newItems so
            // that the next save rewrites the task's Ids. Add throws on a duplicate key, but the
            // task here is always new.
            Report = rep;
            ReportScheduler = sched;
            ReportTask = tsk;
            _newItems.Add(ReportTask, new NewSavedItem() {LiftGroup = LiftGroup.LiftGroupEntity, Report = Report, Scheduler = ReportScheduler});
        }

        private bool CanSetReporting()
        {
            return _report == null && LiftGroup != null;
        }

        /// <summary>
        /// Loads the scheduler if it was not loaded yet. It then deletes this report's
        /// destinations, removes any pending entry, deletes the task, scheduler and report, and
        /// empties the user lists.
        /// </summary>
        private void UnsetReporting()
        {
            if (_reportScheduler == null)
            {
                _reportScheduler = reportSchedulerColl.FirstOrDefault(x => x.task == ReportTask);
            }

            var toDelete = _userDestinationsColl.Where(x => x.report == Report);
            // Walks from the last destination to the first, so the remaining indexes of the
            // deferred query stay valid even when each Delete shrinks the collection it reads.
            int i = toDelete.Count()-1;
            while (i >= 0)
            {
                _userDestinationsRepo.Delete(toDelete.ElementAt(i));
                i--;
            }
            
            if (_newItems.ContainsKey(_reportTask))
            {
                _newItems.Remove(_reportTask);
            }
            _taskRepo.Delete(_reportTask);
            if (_reportScheduler != null)
            {
                _schedulerRepo.Delete(_reportScheduler);
            }
            _reportRepo.Delete(_report);
            RemoveUsers();
        }

        private bool CanUnsetReporting()
        {
            return _report != null;
        }

        /// <summary>
        /// Both removal overloads unhook user_PropertyChanged, so only users currently in
        /// AvailableUsers are watched for email changes.
        /// </summary>
        private void RemoveAvailableUser(int idx)
        {
            AvailableUsers[idx].PropertyChanged -= user_PropertyChanged;
            AvailableUsers.RemoveAt(idx);
        }
        private void RemoveAvailableUser(USER user)
        {
            user.PropertyChanged -= user_PropertyChanged;
            AvailableUsers.Remove(user);
        }
        /// <summary>
        /// Only available users carry the PropertyChanged hook, so only they are unhooked.
        /// AssignedUsers is simply cleared.
        /// </summary>
        private void RemoveUsers()
        {
            foreach (var user in AvailableUsers)
            {
                user.PropertyChanged -= user_PropertyChanged;
            }
            AvailableUsers.Clear();
            AssignedUsers.Clear();
        }

        /// <summary>
        /// Reconciles both lists in place rather than rebuilding them. It first drops assigned
        /// users who left the group, deleting their destinations, and users whose destination is
        /// gone. It then adds destination holders with an email as assigned, and group members with
        /// an email as available. Finally it prunes available users who are assigned, left the
        /// group or have a blank email. It does nothing until both a group and a report are set.
        /// </summary>
        private void ReloadUsers()
        {
            if (LiftGroup == null || Report == null)
            {
                return;
            }
            var grpusrs = _groupUsersColl.Where(x => x.lift_group_id == LiftGroup.Entity.Id);

            var reports = _userDestinationsColl.Where(x => x.report == Report);

            // assigned users
            int i = AssignedUsers.Count-1;
            REPORT_USER_DESTINATION toDelete;
            while (i >= 0)
            {
                if (grpusrs.FirstOrDefault(x => x.user_id == AssignedUsers[i].Id) == null ) // not bad to first delete item then destination
                {
                    // neither group now user
                    toDelete = _userDestinationsColl.FirstOrDefault(x => x.user == AssignedUsers[i] && x.report == Report);
                    AssignedUsers.RemoveAt(i);
                    if (toDelete != null)
                    {
                        _userDestinationsRepo.Delete(toDelete);
                    }
                    
                }
                else if (_userDestinationsColl.FirstOrDefault(x => x.user == AssignedUsers[i] && 
                                                                   x.report == Report) == null) // not bad to first delete destination then item
                {
                    // The user is still in the group but the destination was removed, for example
                    // by DeleteUserCmd. Only the list entry goes here, and the group pass below
                    // can list the user as available again.
                    AssignedUsers.RemoveAt(i);                        
                }
                i--;
            }

            // there are destinations which do not have personnel
            foreach (var smtp_user in reports)
            {
                var user = _usersColl.FirstOrDefault(x => smtp_user.user == x);
                if (user != null
                    && !string.IsNullOrEmpty(user.email) 
                    && AssignedUsers.Contains(user) == false)
                {
                    AssignedUsers.Add(user);
                }
            }
            // Adds group members with an email that are in neither list, and removes listed
            // members whose email has become empty.
            foreach (var grp_user in grpusrs)
            {
                var user = _usersColl.FirstOrDefault(x => grp_user.user_id == x.Id);
                if (user != null
                    && !string.IsNullOrEmpty(user.email)
                    && AvailableUsers.Contains(user) == false
                    && AssignedUsers.Contains(user) == false)
                {
                    AddAvailableUser(user);
                }
                if (user != null
                    && string.IsNullOrEmpty(user.email)
                    && AvailableUsers.Contains(user))
                {
                    RemoveAvailableUser(user);
                }
            }

            // now check if available users have group user
            i = AvailableUsers.Count - 1;
            while (i >= 0)
            {
                if (AssignedUsers.Contains(AvailableUsers[i]))
                {
                    RemoveAvailableUser(i);
                    break;
                }

                if (
                    (_groupUsersColl.FirstOrDefault(x => x.lift_group_id == LiftGroup.Entity.Id && x.user_id == AvailableUsers[i].Id) ==
                     null))
                {
                    RemoveAvailableUser(i);
                    break;
                }
                i--;
            }

            // IsNullOrWhiteSpace also catches an email made only of spaces. Such an email passes
            // the IsNullOrEmpty checks above, so this pass removes it.
            for (int x = AvailableUsers.Count - 1; x >= 0; x--)
            {
                if (string.IsNullOrWhiteSpace(AvailableUsers[x].email))
                {
                    RemoveAvailableUser(x);
                }
            }
        }

        /// <summary>
        /// Hooks the user so that an email change triggers a reload. The RemoveAvailableUser
        /// overloads remove this hook.
        /// </summary>
        private void AddAvailableUser(USER user)
        {
            AvailableUsers.Add(user);
            user.PropertyChanged += user_PropertyChanged;
        }
    }
}
