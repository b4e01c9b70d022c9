/*
 * Builds an observable list of checking-call rows from two repositories: the recent-call
 * repository, subscribed when the view model is constructed, and the archive repository, which is
 * loaded only through the command. Both sources use the same lift filter, and added calls are
 * skipped when a row with the same time stamp and telephone number already exists. Removals are
 * followed only for the recent-call repository. Export writes chosen rows as pipe-separated lines
 * to a temporary file and copies that file to the path the user picks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using AppLib;
using AppLib.ModalDialogs;
using Microsoft.Win32;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;

namespace ServerViewModelLib
{
	public class CheckingCallViewModel : ViewModelBase
	{
		#region Fields
		private IEntityRepository<CHECKING_CALL_LAST> _checkingCallRepo;
		private IEntityRepository<CHECKING_CALL> _checkingCallBackupRepo;
		private readonly ObservableCollection<CheckingCall> _calls = new ObservableCollection<CheckingCall>();
		private RelayCommand _loadArchivedCallsCmd;
		#endregion

		#region Properties
		public ObservableCollection<CheckingCall> Calls { get { return _calls; } }
		#endregion

		private readonly string _separator = "|";

		#region Constructor
		public CheckingCallViewModel()
		{
			// With no manager, no repository is read or subscribed, so the list stays empty until
			// the archive is loaded.
			if (EntityManagerProxy.Manager != null)
			{
				_checkingCallRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_LAST>();
				_checkingCallRepo.Items.CollectionChanged += CheckingCallRepoItems_CollectionChanged;
				if (_checkingCallRepo.Items.Count > 0) FillTable();
			}

			// The command always asks for confirmation first; calling LoadArchivedCalls(false)
			// directly skips the question.
			_loadArchivedCallsCmd = new RelayCommand(p => LoadArchivedCalls(showDialog: true), p => CanLoadArchivedCalls());
		}
		#endregion

		#region Commands
		public RelayCommand LoadArchivedCallsCmd { get { return _loadArchivedCallsCmd; } }

		public bool CanLoadArchivedCalls()
		{
			// The archive repository is assigned only by LoadArchivedCalls, so the command is
			// enabled only until the archive has been loaded once.
			return _checkingCallBackupRepo == null;
		}

		public void LoadArchivedCalls(bool showDialog)
		{
			if (showDialog)
			{
				if (!new ConfirmWindow().ShowDialog(
					System.Windows.Application.Current.MainWindow,
					SharedStrings.Resources.Server_LogsViewModel_LoadArchiveCallsTitle,
					SharedStrings.Resources.Server_LogsViewModel_LoadArchiveCallsMessage,
					SharedStrings.Resources.Server_LogsViewModel_LoadArchiveCallsQuestion).Value) return;
			}

			// Recent-call rows are dropped here, and the list is rebuilt from the archive alone.
			_calls.Clear();

			_checkingCallBackupRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL>();
			// Unlike new archive items, the initial archive load applies no duplicate check.
			foreach (var call in _checkingCallBackupRepo.Items)
			{
				// A user with lift groups sees only calls whose lift_tel_num matches the tel_num
				// of one of their lifts. A call without a lift number is hidden from such a user.
				// A user with no groups sees every call.
				if (LoggedUser.User.LiftGroups.Count != 0)
				{
					if (call.lift_tel_num == null) continue;
					if (!LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(call.lift_tel_num))) continue;
				}
				_calls.Add(new CheckingCall(call));
			}

			// Subscribing after the initial loop means only later additions come through the
			// handler.
			_checkingCallBackupRepo.Items.CollectionChanged += CheckingCallBackupRepoItems_CollectionChanged;
		}
		#endregion

		#region Handlers
		/// <summary>
		/// Only Add is handled, so items removed from the archive stay in the list.
		/// </summary>
		private void CheckingCallBackupRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (CHECKING_CALL call in e.NewItems)
					{
						if (LoggedUser.User.LiftGroups.Count != 0)
						{
							if (call.lift_tel_num == null) continue;
							if (!LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(call.lift_tel_num))) continue;
						}

						// A call with the same time stamp and tel_num as an existing row, for
						// example one already shown from the recent repository, is not added a
						// second time.
						if (!_calls.Any(x => x.TimeStamp == call.time_stamp && x.TelNum == call.tel_num))
							_calls.Add(new CheckingCall(call));
					}
					break;
			}
		}

		/// <summary>
		/// Both handlers are detached so the repositories stop updating this list, and then each
		/// row is disposed.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();
			if (_checkingCallRepo != null)
				_checkingCallRepo.Items.CollectionChanged -= CheckingCallRepoItems_CollectionChanged;
			if (_checkingCallBackupRepo != null)
				_checkingCallBackupRepo.Items.CollectionChanged -= CheckingCallBackupRepoItems_CollectionChanged;
			if (_calls != null)
				foreach (var checkingCall in _calls)
					checkingCall.Dispose();
		}
		#endregion

		#region Private Methods
		private void FillTable()
		{
			foreach (var call in _checkingCallRepo.Items)
			{
				if (LoggedUser.User.LiftGroups.Count != 0)
				{
					if (call.lift_tel_num == null) continue;
					if (!LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(call.lift_tel_num))) continue;
				}

				if (!_calls.Any(x => x.TimeStamp == call.time_stamp && x.TelNum == call.tel_num))
					_calls.Add(new CheckingCall(call));
			}
		}

		private void CheckingCallRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (CHECKING_CALL_LAST call in e.NewItems)
					{
						if (LoggedUser.User.LiftGroups.Count != 0)
						{
							if (call.lift_tel_num == null) continue;
							if (!LoggedUser.User.Lifts.Any(x => x.tel_num.Equals(call.lift_tel_num))) continue;
						}

						if (!_calls.Any(x => x.TimeStamp == call.time_stamp && x.TelNum == call.tel_num))
							_calls.Add(new CheckingCall(call));
					}
					break;
			}

			// Removed items are matched by entity Id, and Ids with no row are ignored.
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (CHECKING_CALL_LAST call in e.OldItems)
				{
					var listToDelete = _calls.SingleOrDefault(x => x.CheckingCallEntity.Id == call.Id);
					if (listToDelete != null)
						_calls.Remove(listToDelete);
				}
			}
		}


		public void Export(IEnumerable<CheckingCall> sourceData)
		{
			var lines = new List<string>();
			foreach (var item in sourceData)
			{
				var firstLine = new StringBuilder();
				var synonymsInLine = new StringBuilder();
				// The header is built only for the first item, so an empty sourceData produces an
				// empty file with no header.
				if (lines.Count == 0)
				{
					firstLine.Append(string.Join(_separator, 
						SharedStrings.Resources.ExportCheckingCallsCallState, 
						SharedStrings.Resources.ExportCheckingCallsTimeStamp,
						SharedStrings.Resources.ExportCheckingCallsContactNum, 
						SharedStrings.Resources.ExportCheckingCallsLiftID,
						SharedStrings.Resources.ExportCheckingCallsIntercom,
						SharedStrings.Resources.ExportCheckingCallsAddress,
						SharedStrings.Resources.ExportCheckingCallsResultString));
				}

				// string.Join writes a null value as an empty field, so a row without a lift keeps
				// all seven columns.
				synonymsInLine.Append(string.Join(_separator, 
					SharedStrings.LocalizationResourceManager.Manager.GetString(item.TypeOrigin.ToString()), 
					item.TimeStamp.ToString("g"),
					item.TelNum,
					item.LiftId,
					item.Lift != null ? item.Lift.name : null,
					item.Lift != null ? item.Lift.address : null,
					SharedStrings.LocalizationResourceManager.Manager.GetString(item.ResultString)));

				if (lines.Count == 0 && firstLine.Length > 0) lines.Add(firstLine.ToString());
				if (synonymsInLine.Length > 0) lines.Add(synonymsInLine.ToString());
			}

			string path;
			try
			{
				// Lines go to a temporary file first and are copied only if the user confirms a
				// target, and the copy overwrites an existing file.
				path = Path.GetTempFileName();

				File.WriteAllLines(path, lines, Encoding.Default);

				var sfd = new SaveFileDialog();
				// The default name ends with the current date in day-month-year order, for example
				// export-…-05-03-2024.
				sfd.FileName = $"export-{SharedStrings.Resources.ExportCheckingCalls}-{DateTime.Now.ToString("dd-MM-yyyy")}";
				sfd.ValidateNames = true;
				sfd.OverwritePrompt = true;
				sfd.Filter = $"{"CSV"} (.{"csv"})|*.{"csv"}";
				if (sfd.ShowDialog().Value)
				{
					File.Copy(path, sfd.FileName, true);
				}

				File.Delete(path);
			}
			catch (Exception ex)
			{
				// Any failure while writing, in the dialog or while copying is shown in an error
				// window and is not rethrown.
				new ErrorWindow().ShowDialog(
					System.Windows.Application.Current.MainWindow,
					SharedStrings.Resources.ExportErrorHeader,
					SharedStrings.Resources.ExportErrorMessage, ex.Message);
			}
		}
		#endregion
	}
}
