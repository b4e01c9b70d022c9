/*
 * Hosts the main window and swaps the application's size-specific style dictionaries as the window
 * is resized. On each size change it compares the sum of the window's width and height with two
 * thresholds. When the band changes, it replaces the last two merged dictionaries of the
 * application resources with the matching global style dictionary plus the communicator
 * dictionary, then re-registers the implicit control styles from the new one. Position, size and
 * state are restored from the shared config on Loaded and written back on Closed, while the user's
 * close gesture only minimizes the window. A window-procedure hook listens for the registered
 * message that a second App instance broadcasts and brings this window forward.
 */
using AppLib.Settings;
using Communicator.ConfigAppData;
using SharedStyles;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using Telerik.Windows.Controls;

namespace Communicator
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : Window
    {
        /// <summary>
        /// The size band whose dictionaries are currently merged, so a resize within the same band
        /// does not reload styles.
        /// </summary>
        private Resolutions used;
        /// <summary>
        /// The last non-minimized state, saved on close so the window does not reopen minimized.
        /// </summary>
        private WindowState lastState;

        public MainWindowView()
        {
            InitializeComponent();
            SizeChanged += MainWindowView_SizeChanged;
            frame1.Navigated += Frame_Navigated;
        }

        public WindowState LastState { get => lastState; }

        /// <summary>
        /// Removing the back entry after each navigation keeps the frame's journal from holding
        /// earlier pages.
        /// </summary>
        private void Frame_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            frame1.NavigationService.RemoveBackEntry();
        }

        private void MainWindowView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Minimized is skipped, so lastState keeps the state to return to.
            if (WindowState != WindowState.Minimized)
                lastState = this.WindowState;

            // Width plus height chooses the band: 1024x768 sums to 1792 (below 2134), 1366x768
            // sums to exactly 2134 (second band), and 1920x1080 sums to 3000 (at or above 2800).
            double summary = (this.ActualWidth + this.ActualHeight);
            if (summary < 2134)
            {
                if (used == Resolutions.NONE || used != Resolutions.FullHDDPI125)
                {
                    used = Resolutions.FullHDDPI125;
                    // A count of 7 means a size pair was added earlier. Index 6 is removed before
                    // index 5 because removing 5 first would shift 6 down and leave RemoveAt(6)
                    // out of range. On the first switch the pair is simply appended.
                    if (App.Current.Resources.MergedDictionaries.Count == 7)
                    {
                        App.Current.Resources.MergedDictionaries.RemoveAt(6);
                        App.Current.Resources.MergedDictionaries.RemoveAt(5);
                    }
                    // The global style dictionary must land at index 5, and the communicator one
                    // at 6, because Refresh reads its styles from MergedDictionaries[5]; this
                    // holds only if five dictionaries precede the pair.
                    App.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyle1024x768Dictionary.xaml") });
                    App.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("Styles/CommunicatorDictionary.xaml", UriKind.RelativeOrAbsolute) });
                    Refresh();
                }
            }
            else if (summary >= 2134 && summary < 2800)
            {
                if (used == Resolutions.NONE || used != Resolutions.UltraHDDPI150)
                {
                    used = Resolutions.UltraHDDPI150;
                    if (App.Current.Resources.MergedDictionaries.Count == 7)
                    {
                        App.Current.Resources.MergedDictionaries.RemoveAt(6);
                        App.Current.Resources.MergedDictionaries.RemoveAt(5);
                    }
                    App.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyle1366x768Dictionary.xaml") });
                    App.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("Styles/CommunicatorDictionary.xaml", UriKind.RelativeOrAbsolute) });
                    Refresh();
                }
            }
            else
            {
                if (used == Resolutions.NONE || used != Resolutions.UltraHDDPI200)
                {
                    used = Resolutions.UltraHDDPI200;
                    if (App.Current.Resources.MergedDictionaries.Count == 7)
                    {
                        App.Current.Resources.MergedDictionaries.RemoveAt(6);
                        App.Current.Resources.MergedDictionaries.RemoveAt(5);
                    }
                    App.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyleDictionary.xaml") });
                    App.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("Styles/CommunicatorDictionary.xaml", UriKind.RelativeOrAbsolute) });
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Implicit styles are keyed by control type at application level. Each is removed before
        /// it is added again because ResourceDictionary.Add throws on a key that already exists,
        /// and each is taken from the size dictionary at index 5 so that controls pick up the new
        /// band's look.
        /// </summary>
        private void Refresh()
        {
            App.Current.Resources.Remove(typeof(System.Windows.Controls.TextBox));
            App.Current.Resources.Add(typeof(System.Windows.Controls.TextBox), App.Current.Resources.MergedDictionaries[5]["TextBoxStyle"]);
            App.Current.Resources.Remove(typeof(System.Windows.Controls.CheckBox));
            App.Current.Resources.Add(typeof(System.Windows.Controls.CheckBox), App.Current.Resources.MergedDictionaries[5]["CheckBoxStyle"]);
            App.Current.Resources.Remove(typeof(System.Windows.Controls.PasswordBox));
            App.Current.Resources.Add(typeof(System.Windows.Controls.PasswordBox), App.Current.Resources.MergedDictionaries[5]["PasswordBoxStyle"]);
            App.Current.Resources.Remove(typeof(PasswordBox2N));
            App.Current.Resources.Add(typeof(PasswordBox2N), App.Current.Resources.MergedDictionaries[5]["PasswordBox2NStyle"]);
            App.Current.Resources.Remove(typeof(System.Windows.Controls.Label));
            App.Current.Resources.Add(typeof(System.Windows.Controls.Label), App.Current.Resources.MergedDictionaries[5]["LabelStyle2"]);
            App.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadTreeView));
            App.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadTreeView), App.Current.Resources.MergedDictionaries[5]["RadTreeViewStyle"]);
            App.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadListBox));
            App.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadListBox), App.Current.Resources.MergedDictionaries[5]["RadListBoxStyle"]);
            App.Current.Resources.Remove(typeof(System.Windows.Controls.ListBox));
            App.Current.Resources.Add(typeof(System.Windows.Controls.ListBox), App.Current.Resources.MergedDictionaries[5]["ListBoxStyle"]);
            App.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadColorPicker));
            App.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadColorPicker), App.Current.Resources.MergedDictionaries[5]["RadColorPickerStyle"]);
            App.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadSlider));
            App.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadSlider), App.Current.Resources.MergedDictionaries[5]["RadSliderStyle"]);
            App.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadComboBox));
            App.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadComboBox), App.Current.Resources.MergedDictionaries[5]["RadComboBoxStyle"]);
            App.Current.Resources.Remove(typeof(Telerik.Windows.Controls.RadProgressBar));
            App.Current.Resources.Add(typeof(Telerik.Windows.Controls.RadProgressBar), App.Current.Resources.MergedDictionaries[5]["RadProgressBarStyle"]);
            App.Current.Resources.Remove(typeof(RadNumericUpDown));
            App.Current.Resources.Add(typeof(RadNumericUpDown), App.Current.Resources.MergedDictionaries[5]["RadNumericUpDownStyle"]);
            App.Current.Resources.Remove(typeof(System.Windows.Controls.Button));
            App.Current.Resources.Add(typeof(System.Windows.Controls.Button), App.Current.Resources.MergedDictionaries[5]["ButtonStyle"]);
            App.Current.Resources.Remove(typeof(RadDateTimePicker));
            App.Current.Resources.Add(typeof(RadDateTimePicker), App.Current.Resources.MergedDictionaries[5]["RadDateTimePickerStyle"]);
            App.Current.Resources.Remove(typeof(System.Windows.Controls.RadioButton));
            App.Current.Resources.Add(typeof(System.Windows.Controls.RadioButton), App.Current.Resources.MergedDictionaries[5]["RadioButtonStyle"]);
        }

        /// <summary>
        /// Cancelling turns the close button into a minimize, and the state just before minimizing
        /// is kept for saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            lastState = this.WindowState;
            this.WindowState = WindowState.Minimized;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Saved size excludes the resize border on both sides; SetPosition adds the borders
            // back to the width and height.
            AppConfigProvider<ConfigData>.GetConfigData.WindowHeight = this.ActualHeight - SystemParameters.ResizeFrameHorizontalBorderHeight * 2;
            AppConfigProvider<ConfigData>.GetConfigData.WindowWidth = this.ActualWidth - SystemParameters.ResizeFrameVerticalBorderWidth * 2;
            // lastState is stored instead of WindowState because the closing handler minimizes the
            // window; a stored Minimized is turned into Maximized by SetPosition on the next load.
            AppConfigProvider<ConfigData>.GetConfigData.WindowLeft = this.Left;
            AppConfigProvider<ConfigData>.GetConfigData.WindowTop = this.Top;
            AppConfigProvider<ConfigData>.GetConfigData.WindowState = lastState;
            AppConfigProvider<ConfigData>.SaveConfigData();
        }

        /// <summary>
        /// Clamps the saved bounds onto the virtual screen. For example, with the screen at left 0
        /// and width 1920, a saved width of 800 and a saved left of 1500, rightBound is 1120, so
        /// Left becomes 1120.
        /// </summary>
        private void SetPosition()
        {
            double width = Math.Min(AppConfigProvider<ConfigData>.GetConfigData.WindowWidth, SystemParameters.VirtualScreenWidth);
            double height = Math.Min(AppConfigProvider<ConfigData>.GetConfigData.WindowHeight, SystemParameters.VirtualScreenHeight);
            double leftBound = SystemParameters.VirtualScreenLeft;
            double rightBound = SystemParameters.VirtualScreenWidth + SystemParameters.VirtualScreenLeft - width;
            double topBound = SystemParameters.VirtualScreenTop;
            double bottomBound = SystemParameters.VirtualScreenHeight + SystemParameters.VirtualScreenTop - height;
            this.Left = Math.Max(leftBound, Math.Min(rightBound, AppConfigProvider<ConfigData>.GetConfigData.WindowLeft));
            this.Top = Math.Max(topBound, Math.Min(bottomBound, AppConfigProvider<ConfigData>.GetConfigData.WindowTop));
            this.Width = width + SystemParameters.ResizeFrameVerticalBorderWidth * 2;
            this.Height = height + SystemParameters.ResizeFrameHorizontalBorderHeight * 2;
            // A saved Minimized state reopens as Maximized so the window is visible at start.
            this.WindowState = AppConfigProvider<ConfigData>.GetConfigData.WindowState == WindowState.Minimized ? WindowState.Maximized : AppConfigProvider<ConfigData>.GetConfigData.WindowState;
        }

        private void SetAlwaysOnTopState()
        {
            this.Topmost = AppConfigProvider<ConfigData>.GetConfigData.AlwaysOnTop;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetPosition();
            SetAlwaysOnTopState();
            // Hooked on Loaded because the window handle exists by then; the hook receives the
            // message App broadcasts from a second instance.
            HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle).AddHook(new HwndSourceHook(WndProc));
        }

        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // handled is left false and zero is returned, so every message, including this one,
            // still goes on to normal processing.
            if (App.WM_SHOW_2N_LIFT8_COMMUNICATOR == msg)
            {
                ShowMe();
            }                
            return IntPtr.Zero;
        }

        /// <summary>
        /// Setting Topmost to true and back raises the window above others in the z-order without
        /// changing its configured topmost setting.
        /// </summary>
        private void ShowMe()
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            var origTopMost = Topmost;
            Topmost = true;
            Topmost = origTopMost;
        }
    }
}
