using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Ink;
using System.Windows.Input;

using System.Xml.Serialization;

using SharedStyles;
using CentralViewModelLib;
using ServisMan.Common;
using AppLib.Settings;
using CentralViewModelLib.ConfigAppData;
using CentralViewLib.Cfg;
using System.Reflection;
using System.Windows.Threading;
using AppLib;

namespace ServisMan
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : Window
    {
        private WindowState lastState;
        private Resolutions used;

        public MainWindowView()
        {
            InitializeComponent();

            this.SizeChanged += MainWindowView_SizeChanged;
        }
        public WindowState LastState => lastState;

        private void MainWindowView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double rezolution = this.ActualWidth + this.ActualHeight;     //   1366 + 768 = 2134;
            if (rezolution < 2134) // small
            {
                if (used == Resolutions.None || used != Resolutions.P1024x768)
                {
                    used = Resolutions.P1024x768;
                    if (Application.Current.Resources.MergedDictionaries.Count == 6)
                        Application.Current.Resources.MergedDictionaries.RemoveAt(5);
                    Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyle1024x768Dictionary.xaml", UriKind.Absolute) });
                    Refresh();
                }
            }
            else if (rezolution >= 2134 && rezolution < 2800) // medium
            {
                if (used == Resolutions.None || used != Resolutions.P1366x768)
                {
                    used = Resolutions.P1366x768;
                    if (Application.Current.Resources.MergedDictionaries.Count == 6)
                        Application.Current.Resources.MergedDictionaries.RemoveAt(5);
                    Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyle1366x768Dictionary.xaml", UriKind.Absolute) });
                    Refresh();
                }
            }
            else
            {
                if (used == Resolutions.None || used != Resolutions.P1920x1080)
                {
                    used = Resolutions.P1920x1080;
                    if (Application.Current.Resources.MergedDictionaries.Count == 6)
                        Application.Current.Resources.MergedDictionaries.RemoveAt(5);
                    Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyleDictionary.xaml", UriKind.Absolute) });
                    Refresh();
                }
            }
        }
        private void Refresh()
        {
            Application.Current.Resources.Remove(typeof(TextBox));
            Application.Current.Resources.Add(typeof(TextBox), Application.Current.Resources.MergedDictionaries[5]["TextBoxStyle"]);

            Application.Current.Resources.Remove(typeof(CheckBox));
            Application.Current.Resources.Add(typeof(CheckBox), Application.Current.Resources.MergedDictionaries[5]["CheckBoxStyle"]);

            Application.Current.Resources.Remove(typeof(PasswordBox));
            Application.Current.Resources.Add(typeof(PasswordBox), Application.Current.Resources.MergedDictionaries[5]["PasswordBoxStyle"]);

            Application.Current.Resources.Remove(typeof(PasswordBox2N));
            Application.Current.Resources.Add(typeof(PasswordBox2N), Application.Current.Resources.MergedDictionaries[5]["PasswordBox2NStyle"]);

            Application.Current.Resources.Remove(typeof(Label));
            Application.Current.Resources.Add(typeof(Label), Application.Current.Resources.MergedDictionaries[5]["LabelStyle2"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadTreeView));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadTreeView), Application.Current.Resources.MergedDictionaries[5]["RadTreeViewStyle"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadListBox));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadListBox), Application.Current.Resources.MergedDictionaries[5]["RadListBoxStyle"]);

            Application.Current.Resources.Remove(typeof(ListBox));
            Application.Current.Resources.Add(typeof(ListBox), Application.Current.Resources.MergedDictionaries[5]["ListBoxStyle"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadColorPicker));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadColorPicker), Application.Current.Resources.MergedDictionaries[5]["RadColorPickerStyle"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadSlider));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadSlider), Application.Current.Resources.MergedDictionaries[5]["RadSliderStyle"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadComboBox));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadComboBox), Application.Current.Resources.MergedDictionaries[5]["RadComboBoxStyle"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadProgressBar));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadProgressBar), Application.Current.Resources.MergedDictionaries[5]["RadProgressBarStyle"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadNumericUpDown));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadNumericUpDown), Application.Current.Resources.MergedDictionaries[5]["RadNumericUpDownStyle"]);

            Application.Current.Resources.Remove(typeof(Button));
            Application.Current.Resources.Add(typeof(Button), Application.Current.Resources.MergedDictionaries[5]["ButtonStyle"]);

            Application.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadDateTimePicker));
            Application.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadDateTimePicker), Application.Current.Resources.MergedDictionaries[5]["RadDateTimePickerStyle"]);

            Application.Current.Resources.Remove(typeof(RadioButton));
            Application.Current.Resources.Add(typeof(RadioButton), Application.Current.Resources.MergedDictionaries[5]["RadioButtonStyle"]);
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            AppConfigProvider<ConfigData>.GetConfigData.WindowHeight = ActualHeight;
            AppConfigProvider<ConfigData>.GetConfigData.WindowWidth = ActualWidth;
            AppConfigProvider<ConfigData>.GetConfigData.WindowLeft = Left;
            AppConfigProvider<ConfigData>.GetConfigData.WindowTop = Top;
            AppConfigProvider<ConfigData>.GetConfigData.WindowState = this.WindowState;
            AppConfigProvider<ConfigData>.SaveConfigData();

            Application.Current.Shutdown();
        }
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Page page = (ContentContext as NewMenuItem).Page;
            if (page is ConfigurationEditor)
                (page as ConfigurationEditor).ResetFilter();
        }
        private void ResetFilterCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            Page page = (ContentContext as NewMenuItem)?.Page;
            e.CanExecute = (page is ConfigurationEditor);
        }

        public object ContentContext { get; set; }
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState != WindowState.Minimized)
                lastState = WindowState;
        }
        private void SetPosition()
        {
            double windowWidth = Math.Min(AppConfigProvider<ConfigData>.GetConfigData.WindowWidth, SystemParameters.VirtualScreenWidth);
            double windowHeight = Math.Min(AppConfigProvider<ConfigData>.GetConfigData.WindowHeight, SystemParameters.VirtualScreenHeight);

            double minLeft = SystemParameters.VirtualScreenLeft;
            double maxLeft = SystemParameters.VirtualScreenWidth + SystemParameters.VirtualScreenLeft - windowWidth;
            double minTop = SystemParameters.VirtualScreenTop;
            double maxTop = SystemParameters.VirtualScreenHeight + SystemParameters.VirtualScreenTop - windowHeight;

            base.Left = Math.Max(minLeft, Math.Min(maxLeft, AppConfigProvider<ConfigData>.GetConfigData.WindowLeft));
            base.Top = Math.Max(minTop, Math.Min(maxTop, AppConfigProvider<ConfigData>.GetConfigData.WindowTop));
            Width = windowWidth;
            Height = windowHeight;
            WindowState = AppConfigProvider<ConfigData>.GetConfigData.WindowState == WindowState.Minimized ? WindowState.Maximized : AppConfigProvider<ConfigData>.GetConfigData.WindowState;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e) => SetPosition();
    }

    namespace Properties
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public class Resources
        {

            private static global::System.Resources.ResourceManager resourceMan;

            private static global::System.Globalization.CultureInfo resourceCulture;

            [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            internal Resources()
            {
            }

            /// <summary>
            ///Returns the cached ResourceManager instance used by this class.
            ///</summary>
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static global::System.Resources.ResourceManager ResourceManager
            {
                get
                {
                    if (object.ReferenceEquals(resourceMan, null))
                    {
                        global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ServisMan.Properties.Resources", typeof(Resources).Assembly);
                        resourceMan = temp;
                    }
                    return resourceMan;
                }
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
            public static global::System.Globalization.CultureInfo Culture
            {
                get
                {
                    return resourceCulture;
                }
                set
                {
                    resourceCulture = value;
                }
            }

            public static string Device
            {
                get
                {
                    return ResourceManager.GetString("Device", resourceCulture);
                }
            }
        }
    }

    namespace Common
    {
        public static class DisableNavigationInFrame
        {
            public static readonly DependencyProperty DisableProperty = DependencyProperty.RegisterAttached("Disable", typeof(bool), typeof(DisableNavigationInFrame), new PropertyMetadata(false, DisableChanged));
            public static bool GetDisable(DependencyObject o) => (bool)o.GetValue(DisableProperty);
            public static void SetDisable(DependencyObject o, bool value) => o.SetValue(DisableProperty, value);

            public static void DisableChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                Frame frame = (Frame)sender;
                frame.Navigated += DontNavigate;
                frame.NavigationUIVisibility = NavigationUIVisibility.Hidden;
            }
            public static void DontNavigate(object sender, NavigationEventArgs e)
            {
                Frame frame = (Frame)sender;
                frame.NavigationService.RemoveBackEntry();
            }
        }
    }

    public enum MainWindowState
    {
        None = 0,
        ViewLog = 1,
        UpgradeFw = 2,
        ViewCfg = 3,
        DeviceInfo = 4,
        Studio = 5,
        DiagnosticsLoad = 6,
        DiagnosticsSave = 7,
        SaveLogCfg = 8,
        LoadLogCfg = 9
    };
}
