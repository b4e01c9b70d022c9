using System.Windows;
using System.Windows.Controls;
using CentralViewModelLib;

namespace ServisMan
{
    /// <summary>
    /// USB login page over CentralViewModelLib's ConnectViewModel. The password box cannot be bound, so its text
    /// goes to the view model by hand, and the saved password comes back through UsbPasswordChanged.
    /// </summary>
    public partial class ConnectView : Page
    {
        public ConnectView()
        {
            InitializeComponent();
            DataContextChanged += ConnectView_DataContextChanged;
        }

        private void ConnectView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((ConnectViewModel)e.NewValue).UsbPasswordChanged += ViewModel_UsbPasswordChanged;
        }

        private void ViewModel_UsbPasswordChanged(string password)
        {
            passwordBox.Password = password ?? string.Empty;
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((ConnectViewModel)DataContext).SetUsbPassword(passwordBox.Password);
        }
    }
}
