using System.Windows.Controls;

namespace CentralViewLib
{
    /// <summary>
    /// Firmware upgrade page; its DataContext is the host's UpgradeFwViewModel.
    /// </summary>
    public partial class UpgradeFwView : Page
    {
        public UpgradeFwView()
        {
            InitializeComponent();
        }
    }
}
