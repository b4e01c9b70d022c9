using System.Windows;
using System.Windows.Media;
using serverModelLib.Model;

namespace Communicator.View
{
    /// <summary>
    /// The lift's local plan at full size with the lift marked (LocalPlanFullSizeWindowVM).
    /// </summary>
    public partial class PlanDialog : Window
    {
        public PlanDialog()
        {
            InitializeComponent();
        }
    }

    public class LocalPlanFullSizeWindowVM : AppLib.ViewModelBase
    {
        public LocalPlanFullSizeWindowVM(LIFT lift, ImageSource planImage)
        {
            Lift = lift;
            PlanImage = planImage;
        }

        public LIFT Lift { get; private set; }
        public ImageSource PlanImage { get; private set; }
    }
}
