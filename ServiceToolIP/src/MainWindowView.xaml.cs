/*
 * Keeps the window's look matched to its size, restores and saves its geometry through the shared
 * config, and forwards find, find-next, reset-filter and per-page key commands to the page held in
 * ContentContext. On each size change the sum of width and height picks a band, and the two
 * trailing merged dictionaries are replaced only when the band differs from the last one loaded.
 * Refresh then re-registers type-keyed styles from the dictionary at index 5. Assigning
 * ContentContext rebuilds the window's key bindings from its page. On load the saved geometry is
 * clamped onto the virtual screen; on close it is written back and the application shuts down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AppLib;
using AppLib.Settings;
using CentralViewLib;
using SharedStyles;
using CentralViewModelLib;
using CentralViewModelLib.ConfigAppData;

namespace ServiceToolIP
{
    public partial class MainWindowView : Window
    {
        /// <summary>
        /// Last state other than Minimized, kept by Window_StateChanged; it starts as the enum
        /// default, Normal.
        /// </summary>
        private System.Windows.WindowState lastState;
        public System.Windows.WindowState LastState{get{ return lastState; }}

        public MainWindowView()
        {
            InitializeComponent();

            // SizeChanged also fires on the first layout pass, so a band's dictionaries are loaded
            // before the user resizes anything.
            SizeChanged += MainWindowView_SizeChanged;
           

        }

        /// <summary>
        /// Band whose dictionaries are currently merged; comparing against it keeps resizes within
        /// one band from reloading resources.
        /// </summary>
        private Resolutions used;
        
        private void MainWindowView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
           
            // Width and height are combined into one size measure, so the bands test the sum
            // rather than each dimension.
            double x = ActualWidth + ActualHeight;
            // Band 1 is a sum under 2134, e.g. 1200x800 gives 2000. Band 2 starts
            // exactly at 2134 and runs to under 2800. Any larger sum takes the GlobalStyleDictionary
            // branch.
            if (x < 1280 + 854)
            {
                // True whenever the band differs from the one loaded last, including the first
                // call, when no band has been stored yet.
                if((used == Resolutions.Nothing) || used != Resolutions.Resolution1024x768)
                {
                    used = Resolutions.Resolution1024x768;
                    // With 5 dictionaries present before the first call, that call appends 2 and
                    // the count becomes 7; every later band change drops those 2 and appends 2 new
                    // ones, so index 5 always holds the global style dictionary. Any other
                    // starting count breaks this indexing.
                    if (Application.Current.Resources.MergedDictionaries.Count == 7)
                    {
                        // Index 6 is removed before index 5; removing 5 first would shift the old
                        // 6 down to 5, and the second call would then fail or remove the wrong
                        // dictionary.
                        Application.Current.Resources.MergedDictionaries.RemoveAt(6);
                        Application.Current.Resources.MergedDictionaries.RemoveAt(5);
                    }
                    // The global style goes in first, at index 5, and ServiceToolDictionary
                    // second; among merged dictionaries the later one wins a key lookup, so its
                    // entries override same-keyed global ones.
                    ResourceDictionary dic = new ResourceDictionary();
                    dic.Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyle1024x768Dictionary.xaml", UriKind.Absolute);
                    Application.Current.Resources.MergedDictionaries.Add(dic);
                    dic = new ResourceDictionary();
                    dic.Source = new Uri("Styles/ServiceToolDictionary.xaml", UriKind.RelativeOrAbsolute);
                    Application.Current.Resources.MergedDictionaries.Add(dic);
                    // Called only after both dictionaries are in place, because Refresh reads its
                    // styles from index 5.
                    Refresh();
                }
            }
            else if (x >= 1366 + 768 && x < 1600 + 1200)
            {
                if ((used == Resolutions.Nothing) || used != Resolutions.Resolution1366x768)
                {
                    used = Resolutions.Resolution1366x768;
                    if (Application.Current.Resources.MergedDictionaries.Count == 7)
                    {
                        Application.Current.Resources.MergedDictionaries.RemoveAt(6);
                        Application.Current.Resources.MergedDictionaries.RemoveAt(5);
                    }
                    ResourceDictionary dic = new ResourceDictionary();
                    dic.Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyle1366x768Dictionary.xaml", UriKind.Absolute);
                    Application.Current.Resources.MergedDictionaries.Add(dic);
                    dic = new ResourceDictionary();
                    dic.Source = new Uri("Styles/ServiceToolDictionary.xaml", UriKind.RelativeOrAbsolute);
                    Application.Current.Resources.MergedDictionaries.Add(dic);
                    Refresh();
                }
            }
            else
            {
                // Also handles every sum of 2800 or more, e.g. 1920x1080 gives 3000.
                if ((used == Resolutions.Nothing) || used != Resolutions.Resolution1920x1080)
                {
                    used = Resolutions.Resolution1920x1080;
                    if (Application.Current.Resources.MergedDictionaries.Count == 7)
                    {
                        Application.Current.Resources.MergedDictionaries.RemoveAt(6);
                        Application.Current.Resources.MergedDictionaries.RemoveAt(5);
                    }
                    ResourceDictionary dic = new ResourceDictionary();
                    dic.Source = new Uri("pack://application:,,,/SharedStyles;component/Styles/GlobalStyleDictionary.xaml", UriKind.Absolute);
                    Application.Current.Resources.MergedDictionaries.Add(dic);
                    dic = new ResourceDictionary();
                    dic.Source = new Uri("Styles/ServiceToolDictionary.xaml", UriKind.RelativeOrAbsolute);
                    Application.Current.Resources.MergedDictionaries.Add(dic);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Entries stored directly in Application.Current.Resources are found before any merged
        /// dictionary, so type-keyed styles registered there would keep the old band's look. Each
        /// one is therefore removed and added again from the dictionary now at index 5. The Remove
        /// must come before the Add, because adding a key that already exists throws.
        /// </summary>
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
            // Label's implicit style is taken from the key LabelStyle2, not from LabelStyle.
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

        /// <summary>
        /// Stores actual size, position and state, which may be Minimized, then saves the config.
        /// Application.Current.Shutdown ends the application, so closing this window ends the
        /// program.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            AppConfigProvider<ConfigData>.GetConfigData.WindowHeight = ActualHeight;
            AppConfigProvider<ConfigData>.GetConfigData.WindowWidth = ActualWidth;
            AppConfigProvider<ConfigData>.GetConfigData.WindowLeft = Left;
            AppConfigProvider<ConfigData>.GetConfigData.WindowTop = Top;
            AppConfigProvider<ConfigData>.GetConfigData.WindowState = WindowState;

            AppConfigProvider<ConfigData>.SaveConfigData();

            Application.Current.Shutdown();
        }

        /// <summary>
        /// One routed command serves every per-page key binding; SetInputBindings puts the concrete
        /// IKeyCommand in CommandParameter, and KeyExecuted reads it from e.Parameter.
        /// </summary>
        public static readonly RoutedUICommand KeyCommand = new RoutedUICommand("KeyCommand", "keyCommand", typeof(MainWindowView));

        #region FindCommand
        /// <summary>
        /// The casts are not null-checked; WPF routing runs this only after FindCanExecuted has set
        /// CanExecute to true, which happens only when the page's DataContext is an
        /// LnAllLogsViewModel.
        /// </summary>
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((ContentContext as NewMenuItem).Page.DataContext as CentralViewLib.LnLogs.LnAllLogsViewModel).FindCommand.Execute(e.Parameter);
        }

        private void FindCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // The null-conditional yields null when ContentContext is not a NewMenuItem, and the
            // type test then makes the result false.
            object context = (ContentContext as NewMenuItem)?.Page.DataContext;
            e.CanExecute = context is CentralViewLib.LnLogs.LnAllLogsViewModel ? (context as CentralViewLib.LnLogs.LnAllLogsViewModel).FindCommand.CanExecute(e.Parameter) : false;
        }
        #endregion

        #region FindNextCommand
        /// <summary>
        /// Like FindExecuted, this relies on FindNextCanExecuted having confirmed the page's
        /// DataContext type.
        /// </summary>
        private void FindNextExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((ContentContext as NewMenuItem).Page.DataContext as CentralViewLib.LnLogs.LnAllLogsViewModel).FindNextCommand.Execute(e.Parameter);
        }

        private void FindNextCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            object context = (ContentContext as NewMenuItem)?.Page.DataContext;
            e.CanExecute = context is CentralViewLib.LnLogs.LnAllLogsViewModel ? (context as CentralViewLib.LnLogs.LnAllLogsViewModel).FindNextCommand.CanExecute(e.Parameter) : false;
        }
        #endregion

        #region ResetFilterCommand
        private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only ConfigurationEditor and LogView pages have a filter to reset; for any other
            // page nothing happens.
            if ((ContentContext as NewMenuItem).Page is CentralViewLib.Cfg.ConfigurationEditor)
                ((ContentContext as NewMenuItem).Page as CentralViewLib.Cfg.ConfigurationEditor).ResetFilter();
            else if(((ContentContext as NewMenuItem).Page is CentralViewLib.LnLogs.LogView))
                ((ContentContext as NewMenuItem).Page as CentralViewLib.LnLogs.LogView).ResetFilter();
        }

        private void ResetFilterCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // Tests the same two page types as ResetFilterExecuted, so the command is enabled
            // exactly when that handler would act.
            e.CanExecute = (ContentContext as NewMenuItem)?.Page is CentralViewLib.Cfg.ConfigurationEditor || (ContentContext as NewMenuItem)?.Page is CentralViewLib.LnLogs.LogView;
        }
        #endregion


        private object _contentContext;
        /// <summary>
        /// Each assignment rebuilds the key bindings, so the shortcuts always follow the page
        /// currently shown.
        /// </summary>
        public object ContentContext{get{ return _contentContext; } set { _contentContext = value; SetInputBindings(value); }}

        private void SetInputBindings(object item)
        {
            // A null or non-NewMenuItem value returns before Clear, leaving the previous page's
            // bindings active.
            if(item is NewMenuItem == false)
                return;
            NewMenuItem tmp = item as NewMenuItem;
            // Clear removes every input binding on the window, including any set elsewhere, before
            // the current page's bindings are added.
            InputBindings.Clear();

            if(tmp.Page is IKeyCommandList)
                foreach(IKeyCommand command in (tmp.Page as IKeyCommandList).Collection)
                {
                    // Each page command becomes a KeyBinding for its key and modifiers; for
                    // example, Key F3 with ModifierKeys.None gives the gesture F3. The KeyGesture
                    // constructor throws for some gestures, such as a plain letter with no
                    // modifier.
                    KeyBinding ibind = new KeyBinding(KeyCommand, new KeyGesture(command.Key, command.ModifierKeys));
                    ibind.CommandParameter = command;
                    InputBindings.Add(ibind);
                }

        }

        #region KeyCommand
        /// <summary>
        /// The IKeyCommand arrives as the binding's CommandParameter and is run directly.
        /// </summary>
        private void KeyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            (e.Parameter as IKeyCommand).Execute();
        }

        private void KeyCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // A parameter that is not an IKeyCommand keeps the command disabled.
            if (e.Parameter is IKeyCommand)
                e.CanExecute = (e.Parameter as IKeyCommand).CanExecute();
            else
                e.CanExecute = false;
        }
        #endregion


        /// <summary>
        /// Skipping Minimized lets LastState report the state to return to after a restore.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if(WindowState != WindowState.Minimized)
                lastState = WindowState;
        }

        /// <summary>
        /// Clamps the saved size to the virtual screen, then clamps the position so the whole
        /// window lies inside it. Example: with a virtual screen at left 0 and width 1920, a saved
        /// width of 2500 becomes 1920, right becomes 0, and a saved left of 300 gives Left = max(0,
        /// min(0, 300)) = 0. With a saved width of 800 and a saved left of -50, right is 1120 and
        /// Left becomes 0.
        /// </summary>
        private void SetPosition()
        {
            double width = Math.Min(AppConfigProvider<ConfigData>.GetConfigData.WindowWidth, SystemParameters.VirtualScreenWidth);
            double height = Math.Min(AppConfigProvider<ConfigData>.GetConfigData.WindowHeight, SystemParameters.VirtualScreenHeight);

            double left = SystemParameters.VirtualScreenLeft;
            double right = SystemParameters.VirtualScreenWidth + SystemParameters.VirtualScreenLeft - width;

            double up = SystemParameters.VirtualScreenTop;
            double down = SystemParameters.VirtualScreenHeight + SystemParameters.VirtualScreenTop - height;
            
            Left = Math.Max(left, Math.Min(right, AppConfigProvider<ConfigData>.GetConfigData.WindowLeft));
            Top = Math.Max(up, Math.Min(down, AppConfigProvider<ConfigData>.GetConfigData.WindowTop));

            Width = width;
            Height = height;
            // A saved Minimized state opens as Maximized, so the window never starts minimized;
            // any other state is restored as saved.
            WindowState = AppConfigProvider<ConfigData>.GetConfigData.WindowState == WindowState.Minimized ? WindowState.Maximized : AppConfigProvider<ConfigData>.GetConfigData.WindowState;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Geometry is applied on Loaded rather than in the constructor; the new Width and
            // Height can raise SizeChanged and so pick a style band.
            SetPosition();
        }

    }
}
