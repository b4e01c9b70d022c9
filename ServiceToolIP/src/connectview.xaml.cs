/*
 * Code-behind for a WPF connection page that wires password box focus behaviour, a Telerik tree
 * view with drag-and-drop reordering, an advanced-options toggle and a scanner grid to a view
 * model reached through DataContext. User edits to the password are reported through
 * PasswordChanged, but writes made by SetPassword are suppressed by a flag. The drag handlers read
 * each tree node's wrapped item through a property named "_Item", found by reflection. A completed
 * drop calls the data context's SetNewParent method, also by reflection. Tree selection is
 * mirrored into the view model's SelectedTcpTreeItems list, and a scanner-grid double click calls
 * ScannerConnect.
 */
using AppLib;
using AppLib.Connect;
using CentralViewModelLib;
using L8Version;
using NLog;
using SharedStrings;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using System.Windows.Threading;
using HIPLib;
using pclibCS;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;

namespace ServiceToolIP
{
    public partial class ConnectView : Page
    {
        /// <summary>
        /// True only while SetPassword runs, so that passwordBox2_PasswordChanged can tell a
        /// programmatic write from user typing.
        /// </summary>
        private bool _changingPassword = false;

        /// <summary>
        /// Raised with the new password text on user edits of passwordBox2; writes made through
        /// SetPassword do not raise it.
        /// </summary>
        public event Action<String> PasswordChanged;
        
        public ConnectView()
        {
            InitializeComponent();

            // A fresh NumberFormatInfo with an empty group separator makes a port such as 8080
            // show without a separator, not as 8,080.
            radNumericPort.NumberFormatInfo = new System.Globalization.NumberFormatInfo();
            radNumericPort.NumberFormatInfo.NumberGroupSeparator = "";

            // The last argument registers the handlers for events that are already handled too, so
            // they still run after the tree's own drag logic has handled an event.
            DragDropManager.AddDragInitializeHandler(treeView1, this.OnDragInitialize, true);
            DragDropManager.AddDragOverHandler(treeView1, this.OnDragOver, true);
            DragDropManager.AddDragDropCompletedHandler(treeView1, this.OnDragEnded, true);

            // passwordBox2 reuses the handlers named for passwordBox1. A click on the unfocused
            // box focuses it and swallows the click, and the focus handler then selects all text.
            // The first click therefore selects the whole password instead of placing the caret.
            this.passwordBox2.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(passwordBox1_PreviewMouseLeftButtonDown);
            this.passwordBox2.GotFocus += new RoutedEventHandler(passwordBox1_GotFocus);
            this.passwordBox2.IsVisibleChanged += passwordBox2_IsVisibleChanged;

            Type type = App.Current.GetType();
            System.Reflection.Assembly assembly = type.Assembly;
            object titleAttribute = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false)[0];

            // The button stack starts with the same visibility as the advanced grid, and the
            // checkbox handlers below keep the two in step.
            StackBtns.Visibility = tcpGridList.Visibility;
        }
        private void passwordBox2_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focuses the box when it becomes visible, so typing can start at once.
            if ((bool)e.NewValue == true)
            {
                this.passwordBox2.Focus();
            }

        }

        void passwordBox1_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.PasswordBox passwordBox = sender as System.Windows.Controls.PasswordBox;
            if (passwordBox.IsFocused == false)
            {
                passwordBox.Focus();
                e.Handled = true;
            }
        }
        void passwordBox1_GotFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PasswordBox passwordBox = sender as System.Windows.Controls.PasswordBox;
            passwordBox.SelectAll();
        }

        /// <summary>
        /// Because the flag is set around the assignment, passwordBox2_PasswordChanged ignores the
        /// change event that the assignment raises. The value is therefore not echoed back through
        /// PasswordChanged.
        /// </summary>
        public void SetPassword(string pwd)
        {
            _changingPassword = true;
            passwordBox2.Password = pwd;
            _changingPassword = false;
        }
        
        private void passwordBox2_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (_changingPassword)
                return;

            if (PasswordChanged != null)
                PasswordChanged(passwordBox2.Password);
        }

        /// <summary>
        /// On load, scrolls the selected node into view. The selected object's _Item property gives
        /// a TcpHiearchicalItem, and its Path is used to find the tree container.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            //auto scroll to selection node
            if (treeView1.SelectedItem != null)
            {

                TcpHiearchicalItem item = treeView1.SelectedItem.GetType().GetProperty("_Item").GetValue(treeView1.SelectedItem,null) as TcpHiearchicalItem;
                if (item != null)
                {
                   RadTreeViewItem treeViewItem = treeView1.GetItemByPath(item.Path);

                   // When no container matches the path, the null check skips the scroll.
                   if (treeViewItem != null)
                       treeViewItem.BringIntoView();
                }
            }
        }


        #region drag drop
        private void OnDragInitialize(object sender, DragInitializeEventArgs e)
        {
            object dragged = (e.OriginalSource as FrameworkElement).DataContext;
            // Default device entries cannot be dragged; cancelling here stops the drag before any
            // drag visual is built.
            if (dragged != null && dragged is TcpTreeDeviceItemViewModel && (dragged as TcpTreeDeviceItemViewModel).IsDefault == true)
            {
                e.Cancel = true;
                return;
            }

            e.DragVisual = new DragVisual()
            {
                Style = Application.Current.FindResource("DragVisualStyle") as Style,
                Content = dragged,
                ContentTemplate = this.Resources["DragVisula"] as DataTemplate
            };

            // Offsetting the visual by the start point keeps it under the cursor at the spot where
            // it was grabbed.
            e.DragVisualOffset = e.RelativeStartPoint;

            e.AllowedEffects = DragDropEffects.All;
        }

        private void OnDragEnded(object sender, DragDropCompletedEventArgs e)
        {
            //unpack the context options payload
            TreeViewDragDropOptions dragDropOpts = DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) as TreeViewDragDropOptions;
            Telerik.Windows.Controls.RadTreeView rt = sender as Telerik.Windows.Controls.RadTreeView;
            object ds = (rt as FrameworkElement).DataContext;

            // SetNewParent gets the target node's data context, or null when no target node
            // exists, plus the dragged items. The third argument is "inside" only for a drop into
            // a node and null for every other position.
            if (dragDropOpts.DropPosition == DropPosition.Inside)
            {
                ds.GetType().GetMethod("SetNewParent").Invoke(ds, new object[] { dragDropOpts.DropTargetItem!= null? (dragDropOpts.DropTargetItem as FrameworkElement).DataContext:null, dragDropOpts.DraggedItems, "inside" });
            }
            else
            {
                ds.GetType().GetMethod("SetNewParent").Invoke(ds, new object[] { dragDropOpts.DropTargetItem != null ? (dragDropOpts.DropTargetItem as FrameworkElement).DataContext : null, dragDropOpts.DraggedItems, null });
            }
        }

        private void OnDragOver(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            TreeViewDragDropOptions dragDropOpts = DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) as TreeViewDragDropOptions;

            // A drop inside a node is refused unless that node's item is a Folder. The drop action
            // becomes None, and the drag visual is refreshed to show this. Drops before or after a
            // non-folder stay allowed.
            if (dragDropOpts.DropTargetItem != null)
            {
                TcpHiearchicalItem ds = (dragDropOpts.DropTargetItem as FrameworkElement).DataContext.GetType().GetProperty("_Item").GetValue((dragDropOpts.DropTargetItem as FrameworkElement).DataContext, null) as TcpHiearchicalItem;
                if (ds != null && ds.Type != TcpHiearchicalItemType.Folder && dragDropOpts.DropPosition == DropPosition.Inside)
                {
                    dragDropOpts.DropAction = DropAction.None;
                    dragDropOpts.UpdateDragVisual();
                }
            }
        }
        #endregion drag drop

        private void showAdvOptBox_Checked(object sender, RoutedEventArgs e)
        {
            // The advanced grid and its buttons are shown and hidden together.
            tcpGridList.Visibility = Visibility.Visible;
            StackBtns.Visibility = Visibility.Visible;
        }

        private void showAdvOptBox_Unchecked(object sender, RoutedEventArgs e)
        {
            tcpGridList.Visibility = Visibility.Collapsed;
            StackBtns.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The tree selects one item at a time: it is the view model's selection list, which
        /// connecting and deleting read.
        /// </summary>
        private void treeView1_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var selected = ((ConnectViewModel)DataContext).SelectedTcpTreeItems;
            // Clearing before adding keeps the list to at most the one current node; a null new
            // value leaves it empty.
            selected.Clear();
            if (e.NewValue != null)
            {
                selected.Add((TcpTreeItemViewModel)e.NewValue);
            }
        }

        /// <summary>
        /// A double click anywhere on the grid, not only on a row, calls ScannerConnect.
        /// </summary>
        private void grdScanner_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((ConnectViewModel)DataContext).ScannerConnect();
        }

        private void grdScanner_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement ele = e.OriginalSource as FrameworkElement;
            // A right click selects a row only when it lands on a TextBlock inside a GridViewRow;
            // clicks on other parts of the row leave the selection unchanged.
            if (ele is TextBlock)
            {
                GridViewRow row = (ele as TextBlock).ParentOfType<GridViewRow>();
                if (row != null)
                {
                    row.IsSelected = true;
                }
            }
        }

    }

 
}
