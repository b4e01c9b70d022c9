using System;
using System.Windows;
using CentralModelLib.Model;

namespace CentralViewLib.LnLogs
{
    /// <summary>
    /// Find dialog of the log view. It edits the stored find settings in place, so find next and
    /// the wrap question read the same text, direction and case.
    /// </summary>
    public partial class FindWindowView : Window
    {
        private readonly FindWindowSettings _settings;
        private readonly Action<string, bool, bool> _find;

        public FindWindowView(FindWindowSettings settings, Action<string, bool, bool> find)
        {
            _settings = settings;
            _find = find;
            DataContext = settings;
            InitializeComponent();
            upButton.IsChecked = !settings.Down;
        }

        private void Find_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(_settings.Text))
                return;
            Close();
            _find(_settings.Text, _settings.Down, _settings.IsCaseSensitive);
        }
    }
}
