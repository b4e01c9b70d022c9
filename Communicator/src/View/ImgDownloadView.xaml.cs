using System.Windows.Controls;

namespace Communicator.View
{
    /// <summary>
    /// Progress of the camera image download from the calling lift (ImgDownloadViewModel).
    /// </summary>
    public partial class ImgDownloadView : Page
    {
        public ImgDownloadView()
        {
            InitializeComponent();
        }
    }
}
