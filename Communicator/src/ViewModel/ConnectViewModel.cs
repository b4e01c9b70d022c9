/*
 * Drives the connection form: it holds a ConnectModel, takes password changes from the view into
 * it, and exposes ConnectCmd. ConnectCmd is enabled only while mainVm's LnMain is neither
 * connected nor connecting. When run, a missing address or user name shows an error dialog and
 * opens the advanced settings; otherwise the model is handed to mainVm.ConnectServer.
 */
using AppLib;
using AppLib.ModalDialogs;
using Communicator.Model;
using SharedStrings;
using System.Windows;
using System.Windows.Input;

namespace Communicator.ViewModel
{
    public class ConnectViewModel : ViewModelBase
    {
        public ConnectModel Connect { get; private set; }
        public ICommand ConnectCmd { get; private set; }

        // workaround for Password pwdBox, as PasswordChangedEvent can NOT bind Handler with parameter, because we need
        // a strongly typed Handler with sender
        public void PasswordChanged(string password)
        {
            Connect.Password = password;
        }

        public string GetPasswordForBox()
        {
            // Returns a fixed mask rather than the stored password, so the box only shows that
            // something is set.
            return "********";
        }

        private readonly MainWindowViewModel mainVm;
        private Window _window;

        public bool IsAdvancedSettingsChecked
        {
            get { return Connect.IsAdvancedSettingsChecked; }
            set { Connect.IsAdvancedSettingsChecked = value; }
        }
        public bool SurvMap
        {
            // Fixed value; the setter ignores what it is given.
            get { return true; }
            set { }
        }
        public bool SurvCalls
        {
            get { return false; }
            set { }
        }

        public string GetPassword()
        {
            return Connect.Password;
        }

        public ConnectViewModel(Window window, ConnectModel model, MainWindowViewModel mainVm)
        {
            this.Connect = model;
            this.mainVm = mainVm;
            _window = window;
            this.ConnectCmd = new RelayCommand(makeConnection, CanConnect, "Connect");
        }

        private bool CanConnect(object param)
        {
            return mainVm.LnMain.IsConnected == false && mainVm.LnMain.IsConnecting == false;
        }

        private void makeConnection(object param)
        {
            // Both address and user name must be non-empty before a connection attempt is made.
            if (string.IsNullOrEmpty(Connect.Address) ||
                string.IsNullOrEmpty(Connect.UserName))
            {
                ErrorWindow.ShowDialogStatic(_window, LnApp.AppName, Resources.LoginErrorShort, Resources.LoginErrorSug);
                Connect.IsAdvancedSettingsChecked = true;
                // The model was changed directly, bypassing this view model's setter, so the
                // notice is raised by hand to update the checkbox.
                OnPropertyChanged("IsAdvancedSettingsChecked");
                return;
            }
            mainVm.ConnectServer(Connect);
        }
    }
}
