using System.Windows.Controls;

namespace Communicator.View
{
    /// <summary>
    /// The tray balloon of an incoming call (CallViewModel): caller, number, pick up, refuse.
    /// </summary>
    public partial class CallBalloon : UserControl
    {
        public CallBalloon()
        {
            InitializeComponent();
        }
    }
}
