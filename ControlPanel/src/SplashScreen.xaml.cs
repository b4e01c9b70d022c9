/*
 * Splash window that shows a version string once built and closes when its button is clicked.
 */
using System.Windows;
using System.Windows.Controls;


namespace ControlPanel
{
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
            
            // Must follow InitializeComponent, which assigns the labelVersion field.
            labelVersion.Text = L8Version.L8Version.Version5;
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
