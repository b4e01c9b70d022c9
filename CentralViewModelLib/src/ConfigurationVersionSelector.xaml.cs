/*
 * A modal window that asks the user for a hardware version. ShowDialog(owner, header) sets the
 * title and owner and blocks until a button handler stores 0, 1 or 2 and closes the window, then
 * returns that value.
 */
using System.Windows;
using System.Windows.Controls;

namespace CentralViewModelLib
{
    /// <summary>
    /// Interaction logic for ConfigurationVersionSelector.xaml
    /// </summary>
    public partial class ConfigurationVersionSelector : Window
    {
        private int SelectedHwVersion;

        public ConfigurationVersionSelector()
        {
            InitializeComponent();
        }

        public int ShowDialog(Window owner, string header)
        {
            Title = header;
            Owner = owner;

            // Closing the window another way leaves the field unchanged, which is 0 on a fresh
            // instance.
            ShowDialog();
            return SelectedHwVersion;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedHwVersion = 0;
            Close();
        }

        private void hw1Button_Click(object sender, RoutedEventArgs e)
        {
            SelectedHwVersion = 1;
            Close();
        }

        private void hw2Button_Click(object sender, RoutedEventArgs e)
        {
            SelectedHwVersion = 2;
            Close();
        }
    }
}
