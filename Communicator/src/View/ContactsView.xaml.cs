using System.Windows.Controls;
using Communicator.ViewModel;

namespace Communicator.View
{
    /// <summary>
    /// The dashboard after log-in (ContactsViewModel): lifts, colleagues, last calls and the audio
    /// settings.
    /// </summary>
    public partial class ContactsView : Page
    {
        public ContactsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opening the calls tab counts the missed calls as seen.
        /// </summary>
        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = DataContext as ContactsViewModel;
            if (e.Source == tabs && tabs.SelectedIndex == 2 && vm != null)
                vm.ClearMissedCalls();
        }
    }
}
