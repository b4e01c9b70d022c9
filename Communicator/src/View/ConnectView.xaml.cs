/*
 * Code-behind for the connection page. It shows port and SIP numbers without group separators,
 * focuses the password box on load and selects its text on focus. Password edits go to
 * ConnectViewModel only while CanSavePassword is true. A checkbox shows or hides the advanced
 * address, port and SIP controls.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Communicator.ViewModel;

namespace Communicator.View
{
    /// <summary>
    /// Interaction logic for ConnectView.xaml
    /// </summary>
    public partial class ConnectView : Page
    {

        /// <summary>
        /// Gates forwarding of password edits to the view model; it is false after construction.
        /// </summary>
        public bool CanSavePassword;

        public void SetPassword()
        {
            // Fills the box with an eight-asterisk placeholder. This raises PasswordChanged, which
            // forwards the placeholder only if CanSavePassword is true at that moment.
            passwordBox.Password = "********";
        }

        public ConnectView()
        {
            InitializeComponent();
            CanSavePassword = false;
            this.Loaded += new RoutedEventHandler(ConnectView_Loaded);
            SetNumberFormat(portUpDown);
            SetNumberFormat(sipUpDown);
            passwordBox.PasswordChanged += new RoutedEventHandler(passwordBox_PasswordChanged);
            passwordBox.GotFocus += new RoutedEventHandler(passwordBox_GotFocus);
            passwordBox.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(passwordBox_PreviewMouseLeftButtonDown);

        }

        private void SetNumberFormat(Telerik.Windows.Controls.RadNumericUpDown upDownControl)
        {
            upDownControl.NumberFormatInfo = new NumberFormatInfo();
            // An empty separator makes a value such as 5060 show as "5060" instead of "5,060".
            upDownControl.NumberFormatInfo.NumberGroupSeparator = "";
        }

        private void ConnectView_Loaded(object sender, RoutedEventArgs e)
        {
            passwordBox.Focus();
        }

        void passwordBox_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.PasswordBox pb = sender as System.Windows.Controls.PasswordBox;
            // A first click on an unfocused box only focuses it and marks the event handled, so
            // the click does not move the caret and the select-all from GotFocus stays in place.
            if (!pb.IsFocused)
            {
                pb.Focus();
                e.Handled = true;
            }  
        }

        void passwordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as PasswordBox).SelectAll();
        }    
       
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Reads the password from passwordBox and casts DataContext to ConnectViewModel.
            if (CanSavePassword)
            {
                ((ConnectViewModel)this.DataContext).PasswordChanged(passwordBox.Password);
            }
        }

        private void showAdvOptBox_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the six advanced-option controls.
            addressBox.Visibility = Visibility.Visible;
            portUpDown.Visibility = Visibility.Visible;
            addresslabel.Visibility = Visibility.Visible;
            portlabel.Visibility = Visibility.Visible;
            siplabel.Visibility = Visibility.Visible;
            sipUpDown.Visibility = Visibility.Visible;
        }

        private void showAdvOptBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Collapsed hides the six controls and also removes them from layout.
            addressBox.Visibility = Visibility.Collapsed;
            portUpDown.Visibility = Visibility.Collapsed;
            addresslabel.Visibility = Visibility.Collapsed;
            portlabel.Visibility = Visibility.Collapsed;
            siplabel.Visibility = Visibility.Collapsed;
            sipUpDown.Visibility = Visibility.Collapsed;
        }

    }
}
