/*
 * Code-behind for a dialog whose OK button closes it with a true result, and which copies the
 * password box into the view model by hand.
 */
using System.Windows;
using System.Windows.Controls;

namespace ServiceToolIP
{
    /// <summary>
    /// Interaction logic for DeviceConfig.xaml
    /// </summary>
    public partial class DeviceConfig : Window
    {
        public DeviceConfig()
        {
            InitializeComponent();
        }

        public void Ok ()
        {
            // This lets ShowDialog return true to the caller.
            this.DialogResult = true;
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Ok();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// PasswordBox.Password cannot be data-bound, so it is copied on every change. The
        /// DataContext must be a DeviceConfigViewModel, or the cast throws.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((DeviceConfigViewModel)DataContext).Password = passwordBox.Password;
        }
    }
}
