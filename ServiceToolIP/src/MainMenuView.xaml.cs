using System.Windows;
using System.Windows.Controls;

namespace ServiceToolIP
{
    /// <summary>
    /// The main menu: groups on top, the chosen group's pages on the left, the page's own commands
    /// on the right and the real-time data below the page.
    /// </summary>
    public partial class MainMenuView : Page
    {
        public MainMenuView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window's find, filter and key commands act on the page shown.
        /// </summary>
        private void SubMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var window = Application.Current.MainWindow as MainWindowView;
            if (window != null && ((ListBox)sender).SelectedItem != null)
            {
                window.ContentContext = ((ListBox)sender).SelectedItem;
            }
        }
    }
}
