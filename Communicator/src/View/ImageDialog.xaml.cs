using System.Windows;
using Communicator.ViewModel;
using serverModelLib.Model;

namespace Communicator.View
{
    /// <summary>
    /// The camera image of the calling lift (ImageDialogViewModel): shown, downloaded again and
    /// turned.
    /// </summary>
    public partial class ImageDialog : Window
    {
        public ImageDialog(MainWindowViewModel mainVm, LIFT lift, string imgPath)
        {
            InitializeComponent();
            DataContext = new ImageDialogViewModel(mainVm, lift, imgPath);
        }
    }
}
