using System.Collections.ObjectModel;
using System.Windows.Controls;
using CentralViewModelLib.DeviceInfo;

namespace CentralViewLib.DeviceInfo
{
    /// <summary>
    /// The hardware setup diagram: each block drawn at its X, Y by HwBlocksTemplateSelector.
    /// HwSetupViewModel builds one to print the diagram.
    /// </summary>
    public partial class DevInfoSchemeViewer : UserControl
    {
        public DevInfoSchemeViewer()
        {
            InitializeComponent();
        }

        public ObservableCollection<HwBlocksViewModelBase> HwBlocks
        {
            get { return (ObservableCollection<HwBlocksViewModelBase>)blocks.ItemsSource; }
            set { blocks.ItemsSource = value; }
        }
    }
}
