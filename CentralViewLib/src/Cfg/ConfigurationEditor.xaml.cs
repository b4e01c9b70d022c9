using System.Windows.Controls;
using CentralViewModelLib;

namespace CentralViewLib.Cfg
{
    /// <summary>
    /// Page of the configuration options. The host creates it through its menu and hands it the
    /// one ConfigurationViewModel it keeps; the file and device commands are that model's
    /// ContextMenuItems, shown by the host.
    /// </summary>
    public partial class ConfigurationEditor : Page
    {
        public ConfigurationEditor()
        {
            InitializeComponent();
        }

        public void SetDataContext(ConfigurationViewModel viewModel)
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Shows every option again: the star filter is the page's only filter.
        /// </summary>
        public void ResetFilter()
        {
            var viewModel = DataContext as ConfigurationViewModel;
            if (viewModel != null)
                viewModel.IsFilteringStar = false;
        }
    }
}
