// Stand-in for Telerik UI for WPF (not served by any registry): the tree view, built on the stock
// TreeView, with a bindable SelectedItem, lookup of an item by its text path, and the drop
// options that DragDropManager hands to a tree's drag handlers; a completed drop moves the dragged
// item between the bound item collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;

namespace Telerik.Windows.Controls
{
    public partial class RadTreeView : System.Windows.Controls.TreeView
    {
        /// <summary>The selected data item; setting it selects that item's generated container.</summary>
        public static new readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(RadTreeView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public RadTreeView()
        {
            PathSeparator = "\\";
        }

        public new object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>Separates the item texts in a path given to GetItemByPath.</summary>
        public string PathSeparator { get; set; }

        /// <summary>
        /// Walks down the tree, one level per path segment, expanding on the way, to the item whose
        /// text matches each segment. An item's text is read through TextSearch.TextPath, else
        /// DisplayMemberPath, else it is the item itself as a string. Null when no item matches.
        /// </summary>
        public RadTreeViewItem GetItemByPath(string path)
        {
            if (path == null)
                return null;
            ItemsControl parent = this;
            RadTreeViewItem found = null;
            foreach (string segment in path.Split(new[] { PathSeparator }, StringSplitOptions.None))
            {
                var parentItem = parent as TreeViewItem;
                if (parentItem != null)
                    parentItem.IsExpanded = true;
                parent.ApplyTemplate();
                parent.UpdateLayout();
                found = null;
                foreach (object item in parent.Items)
                {
                    if (TextOf(item) == segment)
                    {
                        found = parent.ItemContainerGenerator.ContainerFromItem(item) as RadTreeViewItem;
                        break;
                    }
                }
                if (found == null)
                    return null;
                parent = found;
            }
            return found;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RadTreeViewItem;
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SetCurrentValue(SelectedItemProperty, base.SelectedItem);
        }

        /// <summary>Finds where a dragged item would drop: the item under the mouse and its part of it; none on the dragged item or its descendants.</summary>
        internal void UpdateDropTarget(TreeViewDragDropOptions options, System.Windows.DragEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            var target = source as RadTreeViewItem ?? (source == null ? null : source.ParentOfType<RadTreeViewItem>());
            options.DropTargetItem = target;
            options.DropAction = DropAction.Move;
            options.DropPosition = DropPosition.Inside;
            if (target == null)
                return;
            for (var item = target; item != null; item = ItemsControlFromItemContainer(item) as RadTreeViewItem)
                if (options.DraggedItems.Contains(item.DataContext))
                {
                    options.DropTargetItem = null;
                    options.DropAction = DropAction.None;
                    return;
                }
            var header = target.Template == null ? null : target.Template.FindName("PART_Header", target) as FrameworkElement;
            FrameworkElement part = header ?? target;
            double y = e.GetPosition(part).Y;
            if (y < part.ActualHeight / 4)
                options.DropPosition = DropPosition.Before;
            else if (y > part.ActualHeight * 3 / 4)
                options.DropPosition = DropPosition.After;
        }

        /// <summary>Moves the dropped items from owner's item collection into the drop target's, at the drop position.</summary>
        internal void MoveDropped(TreeViewDragDropOptions options, ItemsControl owner)
        {
            RadTreeViewItem target = options.DropTargetItem;
            bool inside = target == null || options.DropPosition == DropPosition.Inside;
            var to = (IList)(inside ? (ItemsControl)target ?? this : ItemsControlFromItemContainer(target)).ItemsSource;
            foreach (object item in options.DraggedItems)
            {
                ((IList)owner.ItemsSource).Remove(item);
                to.Insert(inside ? to.Count : to.IndexOf(target.DataContext) + (options.DropPosition == DropPosition.After ? 1 : 0), item);
            }
        }

        private string TextOf(object item)
        {
            string path = TextSearch.GetTextPath(this);
            if (string.IsNullOrEmpty(path))
                path = DisplayMemberPath;
            if (string.IsNullOrEmpty(path))
                return Convert.ToString(item);
            var probe = new FrameworkElement { DataContext = item };
            probe.SetBinding(TagProperty, new Binding(path));
            return Convert.ToString(probe.Tag);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (RadTreeView)d;
            object shown = ((System.Windows.Controls.TreeView)tree).SelectedItem;
            if (Equals(e.NewValue, shown))
                return;
            if (e.NewValue != null)
                SelectContainer(tree, e.NewValue, true);
            else if (shown != null)
                SelectContainer(tree, shown, false);
        }

        /// <summary>Searches the generated containers below parent for the item's one and sets its IsSelected.</summary>
        private static bool SelectContainer(ItemsControl parent, object item, bool selected)
        {
            var container = parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (container != null)
            {
                container.IsSelected = selected;
                return true;
            }
            foreach (object child in parent.Items)
            {
                var childContainer = parent.ItemContainerGenerator.ContainerFromItem(child) as ItemsControl;
                if (childContainer != null && SelectContainer(childContainer, item, selected))
                    return true;
            }
            return false;
        }
    }

    public partial class RadTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RadTreeViewItem;
        }
    }
}

namespace Telerik.Windows.Controls.TreeView
{
    public enum DropPosition
    {
        Before,
        After,
        Inside
    }

    /// <summary>
    /// The payload of a drag started in a RadTreeView, stored in the drag data under Key. DraggedItems
    /// is a List&lt;object&gt; of the dragged data items.
    /// </summary>
    public partial class TreeViewDragDropOptions
    {
        public const string Key = "TreeViewDragDropOptions";

        public IEnumerable<object> DraggedItems { get; internal set; }
        public RadTreeViewItem DropTargetItem { get; internal set; }
        public DropPosition DropPosition { get; internal set; }
        public DropAction DropAction { get; set; }
        internal UIElement DragVisual { get; set; }

        /// <summary>Dims the drag visual while the drop is refused.</summary>
        public void UpdateDragVisual()
        {
            if (DragVisual != null)
                DragVisual.Opacity = DropAction == DropAction.None ? 0.4 : 1.0;
        }
    }
}
