/*
 * Code-behind for a WPF page that only initializes its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace CentralViewLib.Cfg
{
	public partial class EthDataUnitCfg : Page
	{
        public EthDataUnitCfg()
        {
            InitializeComponent();
        }
	}
}
