using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ServisMan
{
    /// <summary>
    /// The two-level menu of MainMenuViewModel, the selected page's commands and the page itself.
    /// </summary>
    public partial class MainMenuView : Page
    {
        public MainMenuView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => ((MainMenuViewModel)e.NewValue).PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// The window's reset-filter command works on the page of the selected menu item.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = ((MainMenuViewModel)sender).SelectedMenuItemLevel2;
            if (e.PropertyName == "SelectedMenuItemLevel2" && item != null)
            {
                ((MainWindowView)Application.Current.MainWindow).ContentContext = item;
            }
        }
    }
}
