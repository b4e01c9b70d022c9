/*
 * Supplies the configuration context menu (new, open, save to file, read from device, write to
 * device), each wired as a RelayCommand that drives the ConfigurationRepository. Commands that
 * replace the current configuration first ask for confirmation when the repository is dirty.
 * Device commands are enabled only while connected and the repository is idle, and both save
 * commands require CanSave. Results of file loads and device transfers are reported in modal error
 * or success windows from repository callbacks.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using AppLib;
using AppLib.ModalDialogs;
using CentralModelLib;
using CentralModelLib.Repository;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using SharedStrings;
using NLog;

namespace CentralViewModelLib
{
    /// <summary>
    /// Obslužná třída pro manipulaci s konfiguračním repozitářem
    /// </summary>
    public class GlobalConfigRepository
    {
		static Logger logger = LogManager.GetCurrentClassLogger();
		readonly ConfigurationRepository repo;
		Window _window;
		LnMain _lnMain;
		/// <summary>
		/// Obslužná třída pro manipulaci s konfiguračním repozitářem
		/// </summary>
		/// <param name="repo">Konfigurační repozitář</param>
		public GlobalConfigRepository(LnMain lnMain, ConfigurationRepository repo, Window window)
		{
			if (repo == null) {
				throw new ArgumentNullException("repo");
			}
			this.repo = repo;
			_window = window;
			_lnMain = lnMain;
			ContextMenuItems = new ObservableCollection<ContextMenuItem>();
			// New and open have no CanExecute predicate, save depends on CanSave, read depends on
			// CanCmd, and write depends on both.
			ContextMenuItems.Add(new ContextMenuItem() { Content = Resources.MainMenuNewConfiguration, StringIcon = "\uE109", Command = new RelayCommand(x => NewCfg(), "NewCfg") });
			ContextMenuItems.Add(new ContextMenuItem() { Content = Resources.MainMenuOpenConfiguration, StringIcon = "\uE1A5", Command = new RelayCommand(x => OpenCfg(), "OpenCfg") });
			ContextMenuItems.Add(new ContextMenuItem() { Content = Resources.MainMenuSaveConfiguration, StringIcon = "\uE105", Command = new RelayCommand(x => SaveCfg(), p => CanSave, "SaveCfg") });
			ContextMenuItems.Add(new ContextMenuItem() { Content = Resources.MainMenuReadConfiguration, StringIcon = "\uE118", Command = new RelayCommand(param => LoadCfgFromDevice(), param => CanCmd(), "ReadCfg") });
			ContextMenuItems.Add(new ContextMenuItem() { Content = Resources.MainMenuWriteConfiguration, StringIcon = "\uE11C", Command = new RelayCommand(param => SaveCfgToDevice(), param => CanSave && CanCmd(), "WriteCfg") });
		}

		bool IsConnectedFunc()
		{
			return _lnMain.IsConnected;
		}
		/// <summary>
		/// Může provádět kritické operace
		/// </summary>
		bool CanCmd()
		{
			// Serves as the CanExecute of read and write; the device callbacks call
			// InvalidateRequerySuggested so that buttons re-check it once an operation finishes.
			return IsConnectedFunc() && !repo.IsProcessing();
		}

		/// <summary>
		/// Dotáže se na zahození aktuální použité konfigurace. Pokud je to zapotřebí. 
		/// </summary>
		/// <returns>Ok</returns>
		bool proceedAndDirtyCheck()
		{
			// A clean repository proceeds at once; a dirty one proceeds only when the dialog
			// returns true, so false or null (the dialog closed) cancels.
			if (repo.Dirty) {
				if (new ConfirmWindow().ShowDialog(Application.Current.MainWindow, LnApp.AppName, 
					Resources.ConfigurationEditorProceed,	Resources.DoYouWantToContinue) != true) {
					return false;
				} else {
					return true;
				}
			} else {
				return true;
			}
		}
		/// <summary>
		/// Otevřít soubor s konfigurací
		/// </summary>
		void OpenCfg()
		{
			if (!proceedAndDirtyCheck()) {
				return;
			}
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = Resources.OpenFileDialogCfgFilter;
			if (openFileDialog.ShowDialog() == true) {
				repo.LoadFromFileAsync(openFileDialog.FileName);
				// The handler unsubscribes itself on the first completion, so each open shows at
				// most one error report and handlers do not pile up.
				repo.LoadFromFileCompleted += repo_LoadFromFileCompleted;
			}
		}
		/// <summary>
		/// Otevřít zadanou konfiguraci
		/// </summary>
		public void OpenCfg(string fileName)
		{
			if (!proceedAndDirtyCheck()) {
				return;
			}
			repo.LoadFromFileAsync(fileName);
			repo.LoadFromFileCompleted += repo_LoadFromFileCompleted;
		}

		/// <summary>
		/// A successful load is silent here; only a failed load shows a dialog, with e.Info
		/// formatted into the suggestion text.
		/// </summary>
		void repo_LoadFromFileCompleted(object sender, RepositoryResultEventArgs e)
		{
			repo.LoadFromFileCompleted -= repo_LoadFromFileCompleted;
			if (!e.Success) {
				(new ErrorWindow()).ShowDialog(Application.Current.MainWindow, LnApp.AppName, 
					Resources.ConfigurationEditorErrorOpenFromFile, 
					string.Format(Resources.ConfigurationEditorErrorOpenFromFileSuggestion, e.Info));
			}
		}

		/// <summary>
		/// Vytvořit novou konfiguraci
		/// </summary>
		void NewCfg()
		{
			if (!proceedAndDirtyCheck()) {
				return;
			}
			repo.NewCfg();
		}
		/// <summary>
		/// Uložit konfiguraci do souboru
		/// </summary>
		void SaveCfg()
		{
			// Unlike new, open and read, saving to a file skips the dirty check; cancelling the
			// dialog writes nothing.
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = Resources.OpenFileDialogCfgFilter;
			if (saveFileDialog.ShowDialog() == true) {
				repo.SaveToFile(saveFileDialog.FileName);
			}
		}

		/// <summary>
		///  Načíst konfiguraci ze zařízení
		/// </summary>
		void LoadCfgFromDevice()
		{
			if (!proceedAndDirtyCheck()) {
				return;
			}
			// The callback runs without checking res.Success. It refreshes command states and
			// warns when the device held unsupported scripts, or else when items were removed from
			// a script, but never both.
			repo.LoadFromDevice((snder, res) => {
				CommandManager.InvalidateRequerySuggested();
				if (repo.NotSupportedScriptsInTheUnit) {
					(new ErrorWindow()).ShowDialog(Application.Current.MainWindow,
						LnApp.AppName, 
						Resources.NotSupportedScriptsOpened,
						Resources.NotSupportedScriptsOpenedSugg);
				} else if (repo.RemovedFromScript) {
					(new ErrorWindow()).ShowDialog(Application.Current.MainWindow,
						LnApp.AppName, 
						Resources.NotSupportedScriptsOpened,
						Resources.CfgLoadedSuccessfullyRemovedFromScript);
				}
			});
		}
		/// <summary>
		/// Nahrát konfiguraci do zařízení
		/// </summary>
		void SaveCfgToDevice()
		{
			// TryConvertCfg only reports what conversion would change; when it reports any change,
			// ConvertCfg applies it before the upload so the device receives the converted
			// configuration.
			var converionResult = repo.TryConvertCfg();
			if (converionResult.AnyChanges) {
				var sb = new StringBuilder();
				sb.AppendLine("Conversion report:");
				sb.AppendLine();
				foreach (var item in converionResult.Changes) {
					sb.AppendLine(item.Message);
				}
				repo.ConvertCfg();
			}
			repo.SaveToDevice((snder, res) => {
				if (res.Success) {
					CommandManager.InvalidateRequerySuggested();
					// The success window is started without awaiting, so the callback returns
					// before the user closes it; the extra text appears only when items were
					// removed from a script.
					if (repo.RemovedFromScript) {
						// Asynchronní metodu zde nelze dát do await
						SuccessWindow.ShowDialogStaticAsync(_window, LnApp.AppName,
																Resources.CfgSavedSuccessfully,
																Resources.CfgSavedSuccessfullyRemovedFromScript);
					} else {
						// Asynchronní metodu zde nelze dát do await
						SuccessWindow.ShowDialogStaticAsync(_window, LnApp.AppName,
																Resources.CfgSavedSuccessfully, "");
					}
				} else {
					(new ErrorWindow()).ShowDialog(_window, Resources.CannotUploadSettings,
														res.Info.ToString(),
														Resources.CheckScript);
					
				}
			});            
		}

		/// <summary>
		/// Lze uložit konfiguraci
		/// </summary>
		public bool CanSave
		{
			get {
				// An empty option list cannot be saved; otherwise every option must have a null
				// Error, so three options with one error give false.
				if (repo.Configuration.Options.Count > 0) {
					return repo.Configuration.Options.All(o => o.Error == null);
				} else {
					return false;
				}
			}
		}
		/// <summary>
		/// Položky do panelu pro práci s aktuální konfigurací
		/// </summary>
		public ObservableCollection<ContextMenuItem> ContextMenuItems { get; private set; }
	}
}
