using System.Windows.Controls;

namespace CentralViewLib
{
    /// <summary>
    /// Voice message page; its DataContext is the host's SmallStudioViewModel, whose file and
    /// device commands the host shows as ContextMenuItems.
    /// </summary>
    public partial class SmallStudio : Page
    {
        public SmallStudio()
        {
            InitializeComponent();
        }
    }
}
