using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CentralViewModelLib.LnLogs;

namespace CentralViewLib.LnLogs
{
    /// <summary>
    /// Page of the unit's log (ServiceToolIP's Logs menu). Its DataContext is the host's LnAllLogsViewModel;
    /// the column and scroll settings of that model are applied to the grid here.
    /// </summary>
    public partial class LogView : Page
    {
        public LogView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (e.OldValue is INotifyPropertyChanged)
                    ((INotifyPropertyChanged)e.OldValue).PropertyChanged -= ViewModel_PropertyChanged;
                if (e.NewValue is INotifyPropertyChanged)
                    ((INotifyPropertyChanged)e.NewValue).PropertyChanged += ViewModel_PropertyChanged;
                ApplyColumnSettings();
            };
        }

        private LnAllLogsViewModel ViewModel { get { return DataContext as LnAllLogsViewModel; } }

        /// <summary>
        /// Scrolls the grid to a record; the view model calls it after a find.
        /// </summary>
        public void EnsureVisible(LnLogRecordViewModel record)
        {
            if (record != null)
                logGrid.ScrollIntoView(record);
        }

        /// <summary>
        /// Shows every level and every group again.
        /// </summary>
        public void ResetFilter()
        {
            if (ViewModel == null)
                return;
            foreach (LevelItemViewModel level in ViewModel.Levels)
                level.ShowProp = true;
            ViewModel.SelectAllCmd.Execute(null);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ActLogsCountProp":
                    if (ViewModel.AutoscrollLogsProp && logGrid.Items.Count > 0)
                        logGrid.ScrollIntoView(logGrid.Items[logGrid.Items.Count - 1]);
                    break;
                case "ShowTimeStampsProp":
                case "ShowLevelsProp":
                case "ShowGroupsProp":
                case "CustomFormatProp":
                    ApplyColumnSettings();
                    break;
            }
        }

        private void ApplyColumnSettings()
        {
            LnAllLogsViewModel viewModel = ViewModel;
            if (viewModel == null)
                return;
            timeColumn.Visibility = viewModel.ShowTimeStampsProp ? Visibility.Visible : Visibility.Collapsed;
            levelColumn.Visibility = viewModel.ShowLevelsProp ? Visibility.Visible : Visibility.Collapsed;
            groupColumn.Visibility = viewModel.ShowGroupsProp ? Visibility.Visible : Visibility.Collapsed;
            // The settings keep only a format that passed the view model's check.
            string format = viewModel.LogsSettings.CustomFormat;
            timeColumn.Binding = new Binding("TimeProp") { StringFormat = string.IsNullOrEmpty(format) ? null : format };
        }
    }
}
