/*
 * WPF page code-behind with no logic beyond building its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;

namespace ServisMan
{
    public partial class ServiceModeView : Page
    {
        public ServiceModeView()
        {
            // Loads the XAML markup; named controls exist only after this call.
            this.InitializeComponent();
        }
    }
}
