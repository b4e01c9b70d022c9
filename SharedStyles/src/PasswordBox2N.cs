using System.Windows;
using System.Windows.Controls;

namespace SharedStyles
{
    /// <summary>
    /// A password box that can be styled and subclassed (PasswordBox itself is sealed): it holds a
    /// PasswordBox and passes on its Password and its bubbling PasswordChanged event.
    /// </summary>
    public partial class PasswordBox2N : ContentControl
    {
        public static readonly RoutedEvent PasswordChangedEvent = PasswordBox.PasswordChangedEvent.AddOwner(typeof(PasswordBox2N));

        private readonly PasswordBox passwordBox = new PasswordBox();

        public PasswordBox2N()
        {
            Content = passwordBox;
            Focusable = false;
            IsTabStop = false;
        }

        public string Password
        {
            get { return passwordBox.Password; }
            set { passwordBox.Password = value; }
        }

        public event RoutedEventHandler PasswordChanged
        {
            add { AddHandler(PasswordChangedEvent, value); }
            remove { RemoveHandler(PasswordChangedEvent, value); }
        }
    }
}
