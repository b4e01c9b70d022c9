using System.Windows.Controls;

namespace Communicator.View
{
    /// <summary>
    /// Progress of the tone exchange with the calling lift (DtmfComViewModel).
    /// </summary>
    public partial class DtmfComView : Page
    {
        public DtmfComView()
        {
            InitializeComponent();
        }
    }
}
