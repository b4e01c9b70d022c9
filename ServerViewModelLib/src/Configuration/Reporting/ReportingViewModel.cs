/*
 * A view model that exposes the reporting settings to the UI: the SMTP client, the default
 * report's call filters and its monthly schedule, and a test e-mail. It finds its entities through
 * CollectionChanged handlers on the repository collections, which the constructor also replays for
 * rows already loaded. It links the default REPORT to its TASK and SCHEDULER, and finds the SMTP
 * test task, its scheduler and its task state. Edits go straight into those entity objects, and
 * saving is left to whoever handles SaveDbRequest. The test mail writes its parameters into the
 * test task, and later task-state changes build the timestamped SmtpTestState log.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using AppLib;
using AppLib.ModalDialogs;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib.Model;
using SharedStrings;
using System.Collections.ObjectModel;

namespace ServerViewModelLib.Configuration.Reporting
{
	/// <summary>
	/// Implements IDataErrorInfo, but only SmtpTestBody is validated. Every other column reports no
	/// error.
	/// </summary>
	public class ReportingViewModel : ViewModelBase, IDisposable, IDataErrorInfo
	{
		private AuthTypeItem _selectedAuthType;
		private SMTP_CLIENT _smtpClient;
		private TASK _smtpTestTask;
		private SCHEDULER _smtpTestScheduler;
		private TASK_STATE _smtpTestTaskState;
		/// <summary>
		/// Set by the send command and cleared by the next read of SmtpTestState, which then logs
		/// the busy text once.
		/// </summary>
		bool _IsSmtpTestStarting;
		/// <summary>
		/// Blocks SendTestEmailCmd while a test is pending. Only the SmtpTestState getter clears
		/// it, once a finished result is seen.
		/// </summary>
		bool _IsSmtpTestRunning;

		/// <summary>
		/// Last status text shown. It is only replaced by a non-empty value, so a later empty state
		/// does not wipe it.
		/// </summary>
		string _smtpLastTestState;

		/// <summary>
		/// Bit flags OR-ed into REPORT.alarm_calls_filter. AlarmCallFilterAllConst is 31 =
		/// 1|2|4|8|16, all five flags.
		/// </summary>
		public const int AlarmCallFilterReceivedConst = 1;
		public const int AlarmCallFilterMissedConst = 2;
		public const int AlarmCallFilterOutgoingAnsweredConst = 4;
		public const int AlarmCallFilterTransferredCallConst = 8;
		public const int AlarmCallFilterUnknownConst = 16;
		public const int AlarmCallFilterAllConst = 31;
		/// <summary>
		/// Flags for checking_calls_filter. 15 = 1|2|4|8 selects all four.
		/// </summary>
		public const int CheckingCallFilterIncomingOkConst = 1;
		public const int CheckingCallFilterIncomingErrorConst = 2;
		public const int CheckingCallFilterOutgoingOkConst = 4;
		public const int CheckingCallFilterOutgoingErrorConst = 8;
		public const int CheckingCallFilterAllConst = 15;
		/// <summary>
		/// Flags for outgoing_calls_filter. 3 = 1|2 selects both.
		/// </summary>
		public const int OutgoingCallFilterOkConst = 1;
		public const int OutgoingCallFilterMissedConst = 2;
		public const int OutgoingCallFilterAllConst = 3;

		/// <summary>
		/// The live repository collections are kept in fields so that OnDispose can detach from the
		/// same instances.
		/// </summary>
		private ObservableCollection<TASK> reportTaskColl;
		private ObservableCollection<TASK_STATE> taskStates;
		private ObservableCollection<SCHEDULER> reportSchedulerColl;

		public ObservableCollection<AuthTypeItem> AuthTypeItems { get; set; }

		public event Action SaveDbRequest;

		/// <summary>
		/// The getter indexes AuthTypeItems by the numeric auth_type. It only works while the order
		/// the constructor adds items (NONE, SSL, TLS) matches the enum values 0, 1 and 2.
		/// </summary>
		public AuthTypeItem SelectedAuthType
		{
			get
			{
				if (SmtpClient == null)
					return null;
				return AuthTypeItems[(int)SmtpClient.auth_type];
			}
			set
			{
				AuthTypeItem oldValue = SelectedAuthType;

				_selectedAuthType = value;

				// With no client loaded, only the field is stored. The getter still returns null
				// because it reads from the client.
				if (SmtpClient != null)
				{
					// oldValue is the mode the client holds now, as the getter reads it.
					if (_selectedAuthType.Value == GenSMTP_AUTH_TYPE.DB_NONE)
					{
						// The port moves only when it is the standard port of the old mode: 25
						// none, 465 SSL, 587 TLS. For example, TLS on 587 switched to none becomes
						// 25, while a custom 2525 stays as it is.
						if (((oldValue.Value == GenSMTP_AUTH_TYPE.DB_TLS) && (SmtpClient.port == 587)) ||
							((oldValue.Value == GenSMTP_AUTH_TYPE.DB_SSL) && (SmtpClient.port == 465)))
						{
							SmtpClient.port = 25;
						}
					}
					else if (_selectedAuthType.Value == GenSMTP_AUTH_TYPE.DB_SSL)
					{
						if (((oldValue.Value == GenSMTP_AUTH_TYPE.DB_NONE) && (SmtpClient.port == 25)) ||
							((oldValue.Value == GenSMTP_AUTH_TYPE.DB_TLS) && (SmtpClient.port == 587)))
						{
							SmtpClient.port = 465;
						}
					}
					else if (_selectedAuthType.Value == GenSMTP_AUTH_TYPE.DB_TLS)
					{
						if (((oldValue.Value == GenSMTP_AUTH_TYPE.DB_NONE) && (SmtpClient.port == 25)) ||
							((oldValue.Value == GenSMTP_AUTH_TYPE.DB_SSL) && (SmtpClient.port == 465)))
						{
							SmtpClient.port = 587;
						}
					}

					// auth_type is written after the port, so the port is settled by the time the
					// new mode is stored.
					SmtpClient.auth_type = _selectedAuthType.Value;
				}
				OnPropertyChanged("SelectedAuthType");
			}
		}

		/// <summary>
		/// Maps the report task's par1: 1 means active, anything else or no task means inactive.
		/// The setter raises no event; that relies on _report_PropertyChanged seeing par1.
		/// </summary>
		public bool IsPeriodicReportActive
		{
			get
			{
				if (_reportTask == null) return (false);
				return (_reportTask.par1 == 1 ? true : false);
			}
			set
			{
				if (_reportTask != null)
					_reportTask.par1 = value ? 1 : 0;
			}
		}

		/// <summary>
		/// SelectedAuthType and IsNotSMTPServerSet are computed from the client, so they are
		/// re-announced along with it.
		/// </summary>
		public SMTP_CLIENT SmtpClient
		{
			get => _smtpClient;
			set
			{
				_smtpClient = value;
				OnPropertyChanged("SmtpClient");
				OnPropertyChanged("SelectedAuthType");
				OnPropertyChanged("IsNotSMTPServerSet");
			}
		}

		/// <summary>
		/// Set-once: the first non-null task is kept and later assignments, null included, are
		/// ignored. The matching task state is looked up by Id here, in case it was loaded before
		/// the task.
		/// </summary>
		public TASK SmtpTestTask
		{
			get => _smtpTestTask;
			set
			{
				if ((_smtpTestTask == null) && (value != null))
				{
					_smtpTestTask = value;
					if (SmtpTestTaskState == null)
					{
						// If no state exists yet, taskStates_CollectionChanged assigns it when one
						// is added.
						TASK_STATE taskState = taskStates.FirstOrDefault(x => x.task_id.Id == value.Id);
						if (taskState != null)
						{
							SmtpTestTaskState = taskState;
						}
					}
					OnPropertyChanged("SmtpTestTask");
				}
			}
		}
		/// <summary>
		/// Set-once, like SmtpTestTask.
		/// </summary>
		public SCHEDULER SmtpTestScheduler
		{
			get => _smtpTestScheduler;
			set
			{
				if ((_smtpTestScheduler == null) && (value != null))
				{
					_smtpTestScheduler = value;
					OnPropertyChanged("SmtpTestScheduler");
				}
			}
		}
		/// <summary>
		/// Set-once. SmtpTestState and SmtpTestStateDone read this object, so both are re-announced
		/// when it arrives.
		/// </summary>
		public TASK_STATE SmtpTestTaskState
		{
			get => _smtpTestTaskState;
			set
			{
				if ((_smtpTestTaskState == null) && (value != null))
				{
					_smtpTestTaskState = value;
					// Detached in OnDispose.
					_smtpTestTaskState.PropertyChanged += (_smtpTestTaskState_PropertyChanged);
					OnPropertyChanged("SmtpTestTaskState");
					OnPropertyChanged("SmtpTestState");
					OnPropertyChanged("SmtpTestStateDone");
				}
			}
		}

		/// <summary>
		/// Done means the worker reported result1 == 1 while par1 is still 1, the value the send
		/// command writes.
		/// </summary>
		public bool SmtpTestStateDone
		{
			get
			{
				bool val = false;
				if (SmtpTestTaskState != null && SmtpTestTask != null)
					val = (SmtpTestTaskState.result1 == 1 && SmtpTestTask.par1 == 1);

				return val;
			}
		}

		/// <summary>
		/// Accumulated log with the newest line first. It starts as "-" and is emptied when a new
		/// test starts.
		/// </summary>
		string _smtpTestStates = "-";
		/// <summary>
		/// The getter has side effects: it clears _IsSmtpTestStarting, clears _IsSmtpTestRunning on
		/// a finished result, and prepends a line. Example: the first read after a send yields
		/// "12:00:01 - " plus the busy text, and a later OK result prepends a new line above it.
		/// </summary>
		public string SmtpTestState
		{
			get
			{
				string smtpTestState = _smtpLastTestState;

				if (SmtpTestTaskState != null)
				{
					if (_IsSmtpTestStarting)
					{
						_smtpTestStates = string.Empty;
						_IsSmtpTestStarting = false;
						smtpTestState = Resources.TransactionCollsBusyString;
					}
					else if (SmtpTestTaskState.result1 == 1 && SmtpTestTask.par1 == 1)
					{
						// result2 == 1 means success; otherwise strresult1 is inserted into the
						// error text.
						if (SmtpTestTaskState.result2 == 1)
						{
							smtpTestState = Resources.SmtpServerTestResultOk;
						}
						else
						{
							smtpTestState = string.Format(Resources.SmtpServerTestResultErr, SmtpTestTaskState.strresult1);
						}
						_IsSmtpTestRunning = false;
					}
					else
					{
						smtpTestState = _smtpLastTestState;
					}
				}
				// A line is added only when the text changes, so repeated binding reads do not
				// duplicate entries.
				if (_smtpLastTestState != smtpTestState)
				{
					if (!string.IsNullOrEmpty(smtpTestState))
						_smtpLastTestState = smtpTestState;

					_smtpTestStates = DateTime.Now.ToString("HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture) + " - " + smtpTestState + (_smtpTestStates.Length > 0 ? Environment.NewLine + _smtpTestStates : string.Empty);
				}

				return _smtpTestStates;
			}
		}

		/// <summary>
		/// True when there is no client, or when either the server or the sender address is empty.
		/// </summary>
		public bool IsNotSMTPServerSet
		{
			get
			{
				if (SmtpClient == null)
					return true;
				if (string.IsNullOrEmpty(SmtpClient.smtp_server) || string.IsNullOrEmpty(SmtpClient.from_url))
					return true;
				return false;
			}
		}

		#region - report -

		/// <summary>
		/// Each filter property tests one bit, sets it with OR and clears it with AND NOT. For
		/// example, a filter of 5 (1|4) with Received cleared becomes 5 &amp; ~1 = 4. Setters do
		/// nothing without a report.
		/// </summary>
		public bool AlarmCallFilterReceived
		{
			get => (_report.alarm_calls_filter & AlarmCallFilterReceivedConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.alarm_calls_filter = value ? (_report.alarm_calls_filter | AlarmCallFilterReceivedConst) : (_report.alarm_calls_filter & ~AlarmCallFilterReceivedConst);
					OnPropertyChanged("AlarmCallFilterReceived");
				}
			}
		}
		public bool AlarmCallFilterMissed
		{
			get => (_report.alarm_calls_filter & AlarmCallFilterMissedConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.alarm_calls_filter = value ? (_report.alarm_calls_filter | AlarmCallFilterMissedConst) : (_report.alarm_calls_filter & ~AlarmCallFilterMissedConst);
					OnPropertyChanged("AlarmCallFilterMissed");
				}
			}
		}
		public bool AlarmCallFilterOutgoingAnswered
		{
			get => (_report.alarm_calls_filter & AlarmCallFilterOutgoingAnsweredConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.alarm_calls_filter = value ? (_report.alarm_calls_filter | AlarmCallFilterOutgoingAnsweredConst) : (_report.alarm_calls_filter & ~AlarmCallFilterOutgoingAnsweredConst);
					OnPropertyChanged("AlarmCallFilterOutgoingAnswered");
				}
			}
		}
		public bool AlarmCallFilterTransferredCall
		{
			get => (_report.alarm_calls_filter & AlarmCallFilterTransferredCallConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.alarm_calls_filter = value ? (_report.alarm_calls_filter | AlarmCallFilterTransferredCallConst) : (_report.alarm_calls_filter & ~AlarmCallFilterTransferredCallConst);
					OnPropertyChanged("AlarmCallFilterTransferredCall");
				}
			}
		}
		public bool AlarmCallFilterUnknown
		{
			get => (_report.alarm_calls_filter & AlarmCallFilterUnknownConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.alarm_calls_filter = value ? (_report.alarm_calls_filter | AlarmCallFilterUnknownConst) : (_report.alarm_calls_filter & ~AlarmCallFilterUnknownConst);
					OnPropertyChanged("AlarmCallFilterUnknown");
				}
			}
		}
		public bool CheckingCallFilterIncomingOk
		{
			get => (_report.checking_calls_filter & CheckingCallFilterIncomingOkConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.checking_calls_filter = value ? (_report.checking_calls_filter | CheckingCallFilterIncomingOkConst) : (_report.checking_calls_filter & ~CheckingCallFilterIncomingOkConst);
					OnPropertyChanged("CheckingCallFilterIncomingOk");
				}
			}
		}
		public bool CheckingCallFilterIncomingError
		{
			get => (_report.checking_calls_filter & CheckingCallFilterIncomingErrorConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.checking_calls_filter = value ? (_report.checking_calls_filter | CheckingCallFilterIncomingErrorConst) : (_report.checking_calls_filter & ~CheckingCallFilterIncomingErrorConst);
					OnPropertyChanged("CheckingCallFilterIncomingError");
				}
			}
		}
		public bool CheckingCallFilterOutgoingOk
		{
			get => (_report.checking_calls_filter & CheckingCallFilterOutgoingOkConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.checking_calls_filter = value ? (_report.checking_calls_filter | CheckingCallFilterOutgoingOkConst) : (_report.checking_calls_filter & ~CheckingCallFilterOutgoingOkConst);
					OnPropertyChanged("CheckingCallFilterOutgoingOk");
				}
			}
		}
		public bool CheckingCallFilterOutgoingError
		{
			get => (_report.checking_calls_filter & CheckingCallFilterOutgoingErrorConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.checking_calls_filter = value ? (_report.checking_calls_filter | CheckingCallFilterOutgoingErrorConst) : (_report.checking_calls_filter & ~CheckingCallFilterOutgoingErrorConst);
					OnPropertyChanged("CheckingCallFilterOutgoingError");
				}
			}
		}
		public bool OutgoingCallFilterOk
		{
			get => (_report.outgoing_calls_filter & OutgoingCallFilterOkConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.outgoing_calls_filter = value ? (_report.outgoing_calls_filter | OutgoingCallFilterOkConst) : (_report.outgoing_calls_filter & ~OutgoingCallFilterOkConst);
					OnPropertyChanged("OutgoingCallFilterOk");
				}
			}
		}
		public bool OutgoingCallFilterMissed
		{
			get => (_report.outgoing_calls_filter & OutgoingCallFilterMissedConst) > 0;
			set
			{
				if (_report != null)
				{
					_report.outgoing_calls_filter = value ? (_report.outgoing_calls_filter | OutgoingCallFilterMissedConst) : (_report.outgoing_calls_filter & ~OutgoingCallFilterMissedConst);
					OnPropertyChanged("OutgoingCallFilterMissed");
				}
			}
		}

		/// <summary>
		/// Each command fills a new filter view model from the current flags and raises the
		/// matching event. The Set*Filter methods copy the flags back.
		/// </summary>
		public RelayCommand SetCheckingCallsFilterCmd { get; set; }
		public RelayCommand SetOutgoingCallsFilterCmd { get; set; }
		public RelayCommand SetAlarmCallsFilterCmd { get; set; }

		public event Action<ReportingFilterOutgoingViewModel> OutgoingCallsFilterSettingsInvoked;
		public event Action<ReportingFilterAlarmViewModel> AlarmCallsFilterSettingsInvoked;
		public event Action<ReportingFilterCheckingViewModel> CheckingCallsFilterSettingsInvoked;

		/// <summary>
		/// Each assignment goes through the property setter, so each changed flag raises its own
		/// notification.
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

		#region - smtp test -

		/// <summary>
		/// result3 is compared with the current user's id, the same id the send command writes into
		/// par2. State changes for other ids do not refresh this view.
		/// </summary>
		private void _smtpTestTaskState_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (_smtpTestTaskState.result3 == (long)LoggedUser.User.Id)
			{
				OnPropertyChanged("SmtpTestStateDone");
				OnPropertyChanged("SmtpTestState");
			};
		}

		public string SmtpTestRecipient { get; set; }

		string _smtpTestBody;
		/// <summary>
		/// Changing the body re-announces its validity and the test status for bindings.
		/// </summary>
		public string SmtpTestBody
		{
			get => _smtpTestBody;
			set
			{
				_smtpTestBody = value;
				OnPropertyChanged("SmtpTestBody");
				OnPropertyChanged("IsSmtpTestBodyValid");
				OnPropertyChanged("SmtpTestState");
			}
		}

		/// <summary>
		/// An empty body counts as valid here. The send command separately requires a non-empty
		/// body.
		/// </summary>
		public bool IsSmtpTestBodyValid
		{
			get => ValidateBodyAndSubject(SmtpTestBody);
		}

		public RelayCommand SendTestEmailCmd { get; set; }

		#endregion
		#region - report -

		private REPORT _report;
		private REPORT_EMAIL_DESTINATION _reportDestination;
		private TASK _reportTask;
		private SCHEDULER _reportScheduler;

		/// <summary>
		/// Only assigned while still null, so the first default report found stays for the life of
		/// the view model.
		/// </summary>
		public REPORT Report
		{
			get => _report;
			set
			{
				if (_report == null)
				{
					_report = value;
					OnPropertyChanged("Report");
				}
			}
		}

		/// <summary>
		/// Unlike Report, this is overwritten on every assignment.
		/// </summary>
		public REPORT_EMAIL_DESTINATION ReportDestination
		{
			get => _reportDestination;
			set
			{
				_reportDestination = value;
				OnPropertyChanged("ReportDestination");
			}
		}
		/// <summary>
		/// Set-once. It subscribes so that par1 changes refresh IsPeriodicReportActive.
		/// </summary>
		public TASK ReportTask
		{
			get => _reportTask;
			set
			{
				if ((_reportTask == null) && (value != null))
				{
					_reportTask = value;
					_reportTask.PropertyChanged += (_report_PropertyChanged);
					OnPropertyChanged("ReportTask");
					OnPropertyChanged("IsPeriodicReportActive");
				}
			}
		}
		/// <summary>
		/// Set-once. Day, time and next_run changes on it are forwarded by
		/// _reportScheduler_PropertyChanged.
		/// </summary>
		public SCHEDULER ReportScheduler
		{
			get => _reportScheduler;
			set
			{
				if ((_reportScheduler == null) && (value != null))
				{
					_reportScheduler = value;
					_reportScheduler.PropertyChanged += (_reportScheduler_PropertyChanged);

					OnPropertyChanged("ReportScheduler");
					OnPropertyChanged("DayOfMonth");
					OnPropertyChanged("IsLastDayInMonth");
					OnPropertyChanged("ReportNextRunTime");
				}
			}
		}

		/// <summary>
		/// Only hour and minute matter; the date is fixed at 1970-01-01 so that a time picker can
		/// bind to it. The setter recomputes first_run through SetTime.
		/// </summary>
		public DateTime ReportRunTime
		{
			get
			{
				if (_reportScheduler == null)
					return new DateTime(1970, 1, 1, 0, 0, 0);
				return new DateTime(1970, 1, 1, _reportScheduler.hours, _reportScheduler.minutes, 0);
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
		/// A next_run in the year 1970 is taken as "not yet run", so first_run is shown instead.
		/// ToLocalTime treats an unspecified Kind as UTC.
		/// </summary>
		public string ReportNextRunTime
		{
			get
			{
				string format = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
				var ret = _reportScheduler == null ? new DateTime(1970, 1, 1, 0, 1, 0) : (_reportScheduler.next_run.Year == 1970 ? _reportScheduler.first_run : _reportScheduler.next_run);
				return ret.ToLocalTime().ToString(format);
			}
		}


		/// <summary>
		/// day32 == 1 marks "last day of month". Turning it on clears the current day flag by
		/// reflection; turning it off falls back to day 1.
		/// </summary>
		public bool IsLastDayInMonth
		{
			get => _reportScheduler?.day32 == 1;
			set
			{
				if (value)
				{
					Type myType = typeof(SCHEDULER);

					myType.GetProperty($"day{DayOfMonth.ToString()}").
							 SetValue(_reportScheduler, 0, null);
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
		/// Scans the properties day1 to day32 by reflection and returns the first one set to 1. It
		/// returns 0 when none is set or there is no scheduler, and 32 means the last day.
		/// </summary>
		public int DayOfMonth
		{
			get
			{
				if (_reportScheduler != null)
				{
					Type myType = typeof(SCHEDULER);
					for (int i = 1; i < 33; ++i)
					{
						dynamic day = myType.GetProperty($"day{i.ToString()}").
							 GetValue(_reportScheduler, null);
						if ((int)day == 1)
							return i;
					}
				}
				return (0);
			}
			set {
				// The old flag is cleared before the new one is set, so choosing the current day
				// again leaves it set.
				Type myType = typeof(SCHEDULER);
				myType.GetProperty($"day{DayOfMonth.ToString()}").
							 SetValue(_reportScheduler, 0, null);
				myType.GetProperty($"day{value.ToString()}").
							 SetValue(_reportScheduler, 1, null);
				OnPropertyChanged("DayOfMonth");
				OnPropertyChanged("IsLastDayInMonth");

				SetTime();
			}
		}

		#endregion


		/// <summary>
		/// Builds the auth type list, subscribes to the repositories, replays the rows already
		/// loaded and creates the commands.
		/// </summary>
		public ReportingViewModel(Window w)
		{
			AuthTypeItems = new ObservableCollection<AuthTypeItem> {new AuthTypeItem { Name = Resources.SmtpServerAuthTypeNone, Value = GenSMTP_AUTH_TYPE.DB_NONE } };
			AuthTypeItems.Add(new AuthTypeItem { Name = Resources.SmtpServerAuthTypeSSL, Value = GenSMTP_AUTH_TYPE.DB_SSL });
			AuthTypeItems.Add(new AuthTypeItem { Name = Resources.SmtpServerAuthTypeTLS, Value = GenSMTP_AUTH_TYPE.DB_TLS });

			// SmtpClient is still null here, so this only stores the item and raises the change.
			SelectedAuthType = AuthTypeItems[0];

			EntityManagerProxy.Manager.GetRepository<SMTP_CLIENT>().Items.CollectionChanged += smtpClient_CollectionChanged;
			EntityManagerProxy.Manager.GetRepository<REPORT>().Items.CollectionChanged += report_CollectionChanged;
			EntityManagerProxy.Manager.GetRepository<REPORT_EMAIL_DESTINATION>().Items.CollectionChanged += reportDestinations_CollectionChanged;

			// TASK, TASK_STATE and SCHEDULER collections are stored; the other three are fetched
			// again in OnDispose.
			reportTaskColl = EntityManagerProxy.Manager.GetRepository<TASK>().Items;
			reportTaskColl.CollectionChanged += reportTask_CollectionChanged;

			taskStates = EntityManagerProxy.Manager.GetRepository<TASK_STATE>().Items;
			taskStates.CollectionChanged += taskStates_CollectionChanged;

			reportSchedulerColl = EntityManagerProxy.Manager.GetRepository<SCHEDULER>().Items;
			reportSchedulerColl.CollectionChanged += reportScheduler_CollectionChanged;
			// Rows loaded before this view model count as if just added.
			smtpClient_CollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, EntityManagerProxy.Manager.GetRepository<SMTP_CLIENT>().Items.ToList()));
			// The report replay also runs SetShedulerEntities over the tasks and schedulers
			// already loaded, so those collections need no replay. The SMTP replay picks a client
			// only when exactly one row exists.
			report_CollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, EntityManagerProxy.Manager.GetRepository<REPORT>().Items.ToList()));
			reportDestinations_CollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, EntityManagerProxy.Manager.GetRepository<REPORT_EMAIL_DESTINATION>().Items.ToList()));

			SendTestEmailCmd = new RelayCommand(
				parm =>
				{
					ConfirmWindow dlg = new ConfirmWindow(false);
					bool? result = dlg.ShowDialog(w, LnApp.AppName, Resources.SmtpServerTestQuestion, Resources.SmtpServerTestQuestionSol);
					if (result == true)
					{
						// Making the scheduler due now and resetting ran hands the job to whatever
						// runs scheduled tasks once SaveDbRequest saves it. par2 carries the user
						// id that result3 is later matched against.
						_smtpTestScheduler.next_run = DateTime.Now;
						_smtpTestScheduler.ran = 0;
						_smtpTestTask.par1 = 1;
						_smtpTestTask.par2 = (int)LoggedUser.User.Id;
						_smtpTestTask.strpar1 = SmtpTestRecipient;
						_smtpTestTask.strpar2 = SmtpTestBody;
						SaveDbRequest?.Invoke();

						// The starting flag is consumed by the SmtpTestState read that the next
						// line triggers, which logs the busy text.
						_IsSmtpTestStarting = true;
						_IsSmtpTestRunning = true;
						OnPropertyChanged("SmtpTestState");
					}
				},
				parm =>
				{
					// Disabled while a test runs, when either test entity is missing, or when the
					// recipient or body is empty or invalid.
					return (_smtpTestScheduler != null && _smtpTestTask != null && !string.IsNullOrEmpty(SmtpTestRecipient) && !string.IsNullOrEmpty(SmtpTestBody) && ValidateBodyAndSubject(SmtpTestBody) && _IsSmtpTestRunning == false);
				},
				"SendTestEmail");

			// The three filter commands are enabled only once a default report has been found.
			SetCheckingCallsFilterCmd = new RelayCommand(
				parm =>
				{
					ReportingFilterCheckingViewModel rfVM = new ReportingFilterCheckingViewModel();
					rfVM.CheckingCallFilterIncomingError = CheckingCallFilterIncomingError;
					rfVM.CheckingCallFilterIncomingOk = CheckingCallFilterIncomingOk;
					rfVM.CheckingCallFilterOutgoingError = CheckingCallFilterOutgoingError;
					rfVM.CheckingCallFilterOutgoingOk = CheckingCallFilterOutgoingOk;

					CheckingCallsFilterSettingsInvoked?.Invoke(rfVM);
				},
				parm =>
				{
					return (_report != null);
				},
				"SetCheckingCallsFilter");
			SetAlarmCallsFilterCmd = new RelayCommand(
				parm =>
				{
					ReportingFilterAlarmViewModel rfVM = new ReportingFilterAlarmViewModel();
					rfVM.AlarmCallFilterUnknown = AlarmCallFilterUnknown;
					rfVM.AlarmCallFilterTransferredCall = AlarmCallFilterTransferredCall;
					rfVM.AlarmCallFilterReceived = AlarmCallFilterReceived;
					rfVM.AlarmCallFilterOutgoingAnswered = AlarmCallFilterOutgoingAnswered;
					rfVM.AlarmCallFilterMissed = AlarmCallFilterMissed;

					AlarmCallsFilterSettingsInvoked?.Invoke(rfVM);
				},
				parm =>
				{
					return (_report != null);
				},
				"SetAlarmCallsFilter");
			SetOutgoingCallsFilterCmd = new RelayCommand(
				parm =>
				{
					ReportingFilterOutgoingViewModel rfVM = new ReportingFilterOutgoingViewModel();
					rfVM.OutgoingCallFilterMissed = OutgoingCallFilterMissed;
					rfVM.OutgoingCallFilterOk = OutgoingCallFilterOk;

					OutgoingCallsFilterSettingsInvoked?.Invoke(rfVM);
				},
				parm =>
				{
					return (_report != null);
				},
				"SetOutgoingCallsFilter");

			OnPropertyChanged("IsSmtpTestBodyValid");
		}


		/// <summary>
		/// Repository handlers are removed only while the manager still exists. The three stored
		/// collections are detached directly.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();

			if (_smtpTestTaskState != null)
				_smtpTestTaskState.PropertyChanged -= (_smtpTestTaskState_PropertyChanged);

			if (EntityManagerProxy.Manager != null)
			{
				EntityManagerProxy.Manager.GetRepository<SMTP_CLIENT>().Items.CollectionChanged -= smtpClient_CollectionChanged;
				EntityManagerProxy.Manager.GetRepository<REPORT>().Items.CollectionChanged -= report_CollectionChanged;
				EntityManagerProxy.Manager.GetRepository<REPORT_EMAIL_DESTINATION>().Items.CollectionChanged -= reportDestinations_CollectionChanged;
			}
			reportTaskColl.CollectionChanged -= reportTask_CollectionChanged;
			taskStates.CollectionChanged -= taskStates_CollectionChanged;
			reportSchedulerColl.CollectionChanged -= reportScheduler_CollectionChanged;
		}

		/// <summary>
		/// Only additions matter. The match is by reference to the task object, whereas the
		/// SmtpTestTask setter matches by Id.
		/// </summary>
		private void taskStates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				if (SmtpTestTask == null)
					return;

				foreach (TASK_STATE item in e.NewItems)
				{
					if (item.task_id == SmtpTestTask)
					{
						SmtpTestTaskState = item;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Any task or scheduler change re-runs the lookup. Because the setters are set-once, this
		/// only fills slots that are still empty.
		/// </summary>
		private void reportScheduler_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			SetShedulerEntities(Report);
		}

		private void reportTask_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			SetShedulerEntities(Report);
		}
		/// <summary>
		/// def == 1 marks the default destination; if a batch holds several, the last one wins.
		/// </summary>
		private void reportDestinations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (REPORT_EMAIL_DESTINATION item in e.NewItems)
				{
					if (item.def == 1)
					{
						ReportDestination = item;
					}
				}

			}
		}

		/// <summary>
		/// Because Report is set-once, the first default report wins. The lookup runs even with no
		/// report, so the test task is still resolved.
		/// </summary>
		private void report_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (REPORT item in e.NewItems)
				{
					if (item.def == 1)
					{
						Report = item;
					}
				}
				SetShedulerEntities(Report);
			}
		}
		/// <summary>
		/// Only single-row additions are taken; a batch of several clients is ignored. The new
		/// client's property changes are forwarded.
		/// </summary>
		private void smtpClient_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count == 1)
			{
				SmtpClient = (SMTP_CLIENT)e.NewItems[0];
				SmtpClient.PropertyChanged += (SmtpClient_PropertyChanged);
			}
		}

		/// <summary>
		/// Maps entity property names to the view model properties computed from them.
		/// </summary>
		private void SmtpClient_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "auth_type")
			{
				OnPropertyChanged("SelectedAuthType");
			}
			else if (e.PropertyName == "smtp_server" || e.PropertyName == "from_url")
			{
				OnPropertyChanged("IsNotSMTPServerSet");
			}
		}


		private void _report_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "par1")
			{
				OnPropertyChanged("IsPeriodicReportActive");
			}
		}
		/// <summary>
		/// Any dayN property, but not "days", changes the selected day.
		/// </summary>
		private void _reportScheduler_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.StartsWith("day") && e.PropertyName != "days")
			{
				OnPropertyChanged("DayOfMonth");
			}
			if (e.PropertyName == "hours" || e.PropertyName == "minutes")
			{
				OnPropertyChanged("ReportRunTime");
			}
			if (e.PropertyName == "next_run")
			{
				OnPropertyChanged("ReportNextRunTime");
			}
		}

		/// <summary>
		/// The report task is the DB_REPORT task whose par3 holds the report's Id, and each
		/// scheduler is found by reference to its task. Null results are ignored by the set-once
		/// setters.
		/// </summary>
		private void SetShedulerEntities(REPORT report)
		{
			if (report != null)
			{
				TASK task = reportTaskColl.FirstOrDefault(x => (x.type == GenTASK_TYPE.DB_REPORT && x.par3 == (long)report.Id));
				if (task != null)
				{
					SCHEDULER scheduler = reportSchedulerColl.FirstOrDefault(x => x.task == task);
					ReportScheduler = scheduler;
				}
				ReportTask = task;
			}


			// The first DB_TEST_SMTP task found is used as the test task.
			TASK test_task = reportTaskColl.FirstOrDefault(x => x.type == GenTASK_TYPE.DB_TEST_SMTP);

			if (test_task != null)
			{
				SCHEDULER scheduler = reportSchedulerColl.FirstOrDefault(x => x.task == test_task);
				SmtpTestScheduler = scheduler;
			}

			SmtpTestTask = test_task;
		}

		/// <summary>
		/// Recomputes first_run only while the scheduler has never run (ran == 0). Example: on 10
		/// April, day 31 falls to 31 May, and day 5 gives 5 April, which has passed, so 5 May. Only
		/// days are compared, so an earlier hour today still yields today.
		/// </summary>
		private void SetTime()
		{
			if (_reportScheduler.ran == 0)
			{
				//set first run time
				// A day the current month lacks (the 31st in April) is taken in the next month,
				// which has it.
				DateTime month = (DayOfMonth != 32 && DayOfMonth > DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)) ? DateTime.Now.AddMonths(1) : DateTime.Now;
				_reportScheduler.first_run = new DateTime(
					month.Year,
					month.Month,
					(DayOfMonth == 32 ? DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) : DayOfMonth),
					_reportScheduler.hours,
					_reportScheduler.minutes,
					0);
				// When the date was already moved to the next month, it is not checked again.
				if (_reportScheduler.first_run.Month == DateTime.Now.Month)
				{
					// selected day of month already passed this month
					if (_reportScheduler.first_run.Day < DateTime.Now.Day)
					{
						_reportScheduler.first_run = _reportScheduler.first_run.AddMonths(1);
					}
				}
				OnPropertyChanged("ReportNextRunTime");
			}
		}

		/// <summary>
		/// Null or empty is valid. Otherwise, any of &amp; &gt; &lt; / " ' makes the text invalid,
		/// so "a/b" fails.
		/// </summary>
		private bool ValidateBodyAndSubject(string val)
		{
			return (string.IsNullOrEmpty(val) || (Regex.Match(val, @"^[^&></\""']*$").Success));
		}

		#region - IDataErrorInfo -

		/// <summary>
		/// No object-level error is ever reported.
		/// </summary>
		public string Error
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// Only SmtpTestBody is checked; an empty string means no error.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				switch (columnName)
				{
					case "SmtpTestBody":
						if (!ValidateBodyAndSubject(SmtpTestBody)) return Resources.DbCacheValMask;
						break;
				}
				return String.Empty;
			}
		}
		#endregion

	}

}
