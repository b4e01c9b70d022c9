/*
 * Code-behind page whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace ServiceToolIP
{
	public partial class ServiceModeView : Page
	{
		public ServiceModeView()
		{
			InitializeComponent();
		}
	}
}
