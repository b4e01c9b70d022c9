/*
 * Code-behind for the call page. It clears or sets filters on four Telerik grids, opens image,
 * floor plan and map dialogs from data held by the page's CallViewModel, and registers Alt hot
 * keys when the page loads. The imageDialog field is shared by two methods: OpenImageExecute opens
 * the dialog and subscribes to the main view model, and vm_PropertyChanged closes it once the call
 * ends or is transferred. The converter at the end picks a brush from an integer mark.
 */
using System;
using Communicator.ViewModel;
using Communicator.View.Utils;
using System.Windows;
using serverModelLib.Model;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows.Data;
using System.Windows.Threading;
using SharedStyles;
using System.ComponentModel;

namespace Communicator.View
{
    /// <summary>
    /// Interaction logic for CallView.xaml
    /// </summary>
    public partial class CallView : Page
    {
        /// <summary>
        /// Set once the call, hang-up and save hot keys exist, so a later Loaded event does not
        /// register them again.
        /// </summary>
        private bool keysBinded = false;
        /// <summary>
        /// Holds the pick-up binding from the last load, so it can be removed before a new one is
        /// made for the current AcceptCmd.
        /// </summary>
        private KeyBinding pickUpKeyBinding = null;
        /// <summary>
        /// Holds the open image dialog so the property-change handler can close it.
        /// </summary>
        private ImageDialog imageDialog = null;

        public CallView()
        {
            InitializeComponent();
        }

        private void ResetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RadGridView gridView = e.Source as RadGridView;
            // A command that does not come from a RadGridView clears the filters of all four
            // grids.
            if (gridView == null)
            {
                alarmCallsGrid.FilterDescriptors.Clear();
                liftsGrid.FilterDescriptors.Clear();
                usersGrid.FilterDescriptors.Clear();
                checkingCallsGrid.FilterDescriptors.Clear();
                return;
            }
        
            // Matches the grid by its name; a grid with any other name is left unfiltered by this
            // command.
            switch (gridView.Name)
            {
                case "alarmCallsGrid":
                    alarmCallsGrid.FilterDescriptors.Clear();
                    break;
                case "liftsGrid":
                    liftsGrid.FilterDescriptors.Clear();
                    break;
                case "usersGrid":
                    usersGrid.FilterDescriptors.Clear();
                    break;
                case "checkingCallsGrid":
                    checkingCallsGrid.FilterDescriptors.Clear();
                    break;
            }
        }

        private void SetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var cell = e.Parameter as GridViewCell;
            // Prepare binds the filtering control to this column first; the column is then
            // filtered to exactly the clicked cell's value, replacing its earlier filter.
            cell.Column.FilteringControl.Prepare(cell.Column);
            (cell.Column.FilteringControl as IFilterValue).ClearFilter();
            (cell.Column.FilteringControl as IFilterValue).SetFilter(cell.Value);
        }

        private void SetFilter_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var cell = e.Parameter as GridViewCell;
            // Enabled only for a cell whose column has a filtering control.
            e.CanExecute = (cell != null) && (cell.Column.FilteringControl != null);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shows the current length against 299; for example, 12 characters display as
            // "12/299".
            actual.Text = (e.OriginalSource as TextBox).Text.Length.ToString()+"/299";
        }

        private void OpenImageExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CallViewModel vm = this.DataContext as CallViewModel;
            // Subscribes before the modal dialog opens, so a change in call state while the dialog
            // is open can still close it.
            vm.MainVm.PropertyChanged += new PropertyChangedEventHandler(vm_PropertyChanged);
            imageDialog = new ImageDialog(vm.MainVm, vm.CallerData as LIFT, vm.ImgPath);
            imageDialog.Owner = Application.Current.MainWindow;
            imageDialog.ShowDialog();
        }

        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CallStatePr")
            {
                MainWindowViewModel mainVm = sender as MainWindowViewModel;
                if ((mainVm.CallStatePr == CallState.None) || (mainVm.CallStatePr == CallState.Transferred))
                {
                    // Closes the dialog when the state becomes None or Transferred, then
                    // unsubscribes so the handler runs once for each opened dialog.
                    imageDialog.Close();
                    mainVm.PropertyChanged -= new PropertyChangedEventHandler(vm_PropertyChanged);
                }
            }

        }

        public void liftMarker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CallViewModel vm = this.DataContext as CallViewModel;
            // Expects DataVm to be a LiftDetailViewModel; the plan dialog shows that lift and its
            // plan image.
            LiftDetailViewModel ldvm = vm.DataVm as LiftDetailViewModel;
            PlanDialog planDialog = new PlanDialog();
            planDialog.DataContext = new LocalPlanFullSizeWindowVM(ldvm.LiftInstance, ldvm.PlanImage);
            planDialog.Owner = Application.Current.MainWindow;
            planDialog.ShowDialog();
        }

        private void OpenMapExecute(object sender, ExecutedRoutedEventArgs e)
        {
            CallViewModel vm = this.DataContext as CallViewModel;
            LiftDetailViewModel ldvm = vm.DataVm as LiftDetailViewModel;
            
            MapDialog mapWindow = new MapDialog(ldvm.LiftInstance.address,ldvm.LiftInstance.Id, ldvm.LiftInstance.geocode, ldvm.LiftInstance.name, ldvm.MapInstance);
            mapWindow.Owner = Application.Current.MainWindow;
            mapWindow.ShowDialog();
        }

        private void OpenImageCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while the main view model has a calling lift and the call state is
            // Calling.
            if((this.DataContext != null)&&(this.DataContext is CallViewModel))
            {
                MainWindowViewModel mainVm = (this.DataContext as CallViewModel).MainVm;
                if(mainVm != null)
                {
                    e.CanExecute = (mainVm.CallingLift != null) && (mainVm.CallStatePr == CallState.Calling);
                    return;
                }
            }
            e.CanExecute = false;
        }

        private void SetKeysBinding()
        {
            HotKeyUtil hotKeysUtil = new HotKeyUtil(CallViewPage);
            CallViewModel vm = this.DataContext as CallViewModel;
            if (!keysBinded)
            {
                keysBinded = true;
                hotKeysUtil.SetButtonHotKey("CallButton", vm.CallCmd, Key.C, ModifierKeys.Alt, "");
                hotKeysUtil.SetButtonHotKey("HangUpButton", vm.RefuseCmd, Key.H, ModifierKeys.Alt, "");
                hotKeysUtil.SetButtonHotKey("SaveButton", vm.BackCmd, Key.S, ModifierKeys.Alt, "");
            }
            // Removes the previous pick-up binding so only one Alt+A binding exists, and it uses
            // the AcceptCmd of the current DataContext.
            if (pickUpKeyBinding != null)
            {
                CallViewPage.InputBindings.Remove(pickUpKeyBinding);
            }
            pickUpKeyBinding = hotKeysUtil.SetButtonHotKey("PickUpButton", (this.DataContext as CallViewModel).AcceptCmd, Key.A, ModifierKeys.Alt, "");
        }

        private void CallView_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs each time the page is loaded.
            SetKeysBinding();
        }
    }

    /// <summary>
    /// Returns the MetroYellow03 resource from the first merged dictionary when the value is 0, and
    /// a new red brush otherwise, which includes null and values that are not int.
    /// </summary>
    class ColorConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            int? MarkValue = value as int?;
            SolidColorBrush red = new SolidColorBrush();
            red.Color = Color.FromRgb(255, 0, 0);
            return (MarkValue == 0) ? Application.Current.Resources.MergedDictionaries[0]["MetroYellow03"] : red;
        }

        public object ConvertBack(object value, Type
            targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Used one way only; converting back always throws.
            throw new NotSupportedException();
        }
    }


}
