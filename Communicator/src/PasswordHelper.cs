/*
 * Lets the Password of a PasswordBox, which is not a dependency property, take part in data
 * binding through an attached Password property. With Attach set, typing in a focused box copies
 * the text into the attached property, and a change to the attached property is pushed into the
 * box; an IsUpdating flag stops each direction from echoing back. One static backup of the last
 * password and one static box reference are shared by every box. NavHelper uses them to put the
 * backup back into that box after its navigation service completes a navigation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Communicator
{
    public static class PasswordHelper
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password",
            typeof(string), typeof(PasswordHelper),
            new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach",
            typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, Attach));

        public static readonly DependencyProperty NavHelperProperty =
            DependencyProperty.RegisterAttached("NavHelper",
            typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, NavHelper));

        /// <summary>
        /// True only while PasswordChanged writes the attached property, so
        /// OnPasswordPropertyChanged does not write the same value back into the box.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));

        /// <summary>
        /// Shared by all boxes: it holds the last value typed or bound into any of them.
        /// </summary>
        private static string _backUpPassword;
        /// <summary>
        /// The box whose NavHelper was set last; it is recorded even when no navigation service is
        /// found.
        /// </summary>
        private static PasswordBox _pwBox;


        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }

        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(AttachProperty);
        }

        public static void SetNavHelper(DependencyObject dp, bool value)
        {
            dp.SetValue(NavHelperProperty, value);
        }

        public static bool GetNavHelper(DependencyObject dp)
        {
            return (bool)dp.GetValue(NavHelperProperty);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        private static void OnPasswordPropertyChanged(DependencyObject sender,
                                                        DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // The handler is removed during the write so that setting Password does not raise
            // PasswordChanged. Removing it before adding it again keeps it from being attached
            // twice, and the handler is attached afterwards even if Attach was never set.
            passwordBox.PasswordChanged -= PasswordChanged;

            if (!GetIsUpdating(passwordBox))
            {
                passwordBox.Password = _backUpPassword = (string)e.NewValue;
            }
            passwordBox.PasswordChanged += PasswordChanged;
        }

        private static void Attach(DependencyObject sender,
                DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox == null)
                return;

            // Unsubscribing on a true old value and subscribing on a true new value keeps exactly
            // one handler for each enabled box.
            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= PasswordChanged;
            }

            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        private static void NavHelper(DependencyObject sender,
                DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            NavigationService nav = null;

            if (passwordBox == null)
                return;

            // Returns when the box is not inside a navigation host at this moment, so the
            // Navigated handler is then never hooked.
            nav = NavigationService.GetNavigationService(passwordBox);
            _pwBox = passwordBox;

            if (nav == null)
                return;

            if ((bool)e.OldValue)
            {
                nav.Navigated -= navSer_Navigated;
            }

            if ((bool)e.NewValue)
            {
                nav.Navigated += navSer_Navigated;
            }
        }

        private static void navSer_Navigated(object sender, NavigationEventArgs e)
        {
            // After a navigation the box may show something other than the backup; it is reset
            // with PasswordChanged detached so the reset is not copied back.
            if (_pwBox != null && _pwBox.Password != _backUpPassword)
            {
                _pwBox.PasswordChanged -= PasswordChanged;
                _pwBox.Password = _backUpPassword;
                _pwBox.PasswordChanged += PasswordChanged;
            }
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            // A focused box means the user is typing, so the text becomes the new backup and the
            // bound value.
            if (passwordBox.IsFocused)
            {
                SetIsUpdating(passwordBox, true);
                _backUpPassword = passwordBox.Password;
                SetPassword(passwordBox, passwordBox.Password);
                SetIsUpdating(passwordBox, false);
            }
            else
            {
                // An unfocused change did not come from typing, so the backup is restored; for
                // example, a box reset to empty while the backup holds "abc" gets "abc" back.
                if (passwordBox.Password != _backUpPassword)
                {
                    passwordBox.PasswordChanged -= PasswordChanged;
                    passwordBox.Password = _backUpPassword;
                    passwordBox.PasswordChanged += PasswordChanged;
                }
            }
        }
    }
}
