// Stand-in for Telerik UI for WPF (not served by any registry): the drag and drop manager over the
// stock WPF drag and drop. An element that gets a handler through DragDropManager becomes a drag
// source and drop target: a drag past the system distance raises DragInitialize on the element
// under the mouse, runs DragDrop.DoDragDrop with the payload, raises DragOver while over the element
// and DragDropCompleted on the source once dropped. A drag in a RadTreeView carries
// TreeViewDragDropOptions, and a drop it completes moves the dragged item in the tree's bound
// collections first; the drag visual follows the mouse in a popup over the element.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;

namespace Telerik.Windows.DragDrop
{
    /// <summary>
    /// Keeps each element's drag state in two private attached properties. IsTracked makes sure the
    /// hooks are added only once, and DragStart is set on left button down and cleared when the
    /// button is found released or when the drag begins. One static popup and one offset serve
    /// every element, so only one drag visual exists at a time, and it is placed at the mouse
    /// whenever a tracked element handles DragOver or Drop. Over a RadTreeView, the tree updates
    /// its drop target before DragOver is raised, and a DropAction of None overrides whatever
    /// effect the handlers set.
    /// </summary>
    public enum DropAction
    {
        None,
        Move
    }

    public delegate void DragInitializeEventHandler(object sender, DragInitializeEventArgs e);
    public delegate void DragEventHandler(object sender, DragEventArgs e);
    public delegate void DragDropCompletedEventHandler(object sender, DragDropCompletedEventArgs e);

    public partial class DragInitializeEventArgs : RoutedEventArgs
    {
        public DragInitializeEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public bool Cancel { get; set; }
        public object Data { get; set; }
        public object DragVisual { get; set; }
        public Point DragVisualOffset { get; set; }
        /// <summary>Where the drag started, relative to the element it started on.</summary>
        public Point RelativeStartPoint { get; set; }
        public DragDropEffects AllowedEffects { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((DragInitializeEventHandler)genericHandler)(genericTarget, this);
        }
    }

    public partial class DragEventArgs : RoutedEventArgs
    {
        public DragEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public object Data { get; set; }
        public DragDropEffects Effects { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((DragEventHandler)genericHandler)(genericTarget, this);
        }
    }

    public partial class DragDropCompletedEventArgs : RoutedEventArgs
    {
        public DragDropCompletedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public object Data { get; set; }
        public DragDropEffects Effects { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((DragDropCompletedEventHandler)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>The picture that follows the mouse during a drag.</summary>
    public partial class DragVisual : ContentControl
    {
    }

    public static partial class DragDropPayloadManager
    {
        /// <summary>The payload stored under format in the drag data, or null.</summary>
        public static object GetDataFromObject(object draggedData, string format)
        {
            var data = draggedData as IDataObject;
            return data != null && data.GetDataPresent(format) ? data.GetData(format) : null;
        }
    }

    public static partial class DragDropManager
    {
        public static readonly RoutedEvent DragInitializeEvent = EventManager.RegisterRoutedEvent(
            "DragInitialize", RoutingStrategy.Bubble, typeof(DragInitializeEventHandler), typeof(DragDropManager));
        public static readonly RoutedEvent DragOverEvent = EventManager.RegisterRoutedEvent(
            "DragOver", RoutingStrategy.Bubble, typeof(DragEventHandler), typeof(DragDropManager));
        public static readonly RoutedEvent DragDropCompletedEvent = EventManager.RegisterRoutedEvent(
            "DragDropCompleted", RoutingStrategy.Bubble, typeof(DragDropCompletedEventHandler), typeof(DragDropManager));

        private static readonly DependencyProperty IsTrackedProperty = DependencyProperty.RegisterAttached(
            "IsTracked", typeof(bool), typeof(DragDropManager), new PropertyMetadata(false));
        private static readonly DependencyProperty DragStartProperty = DependencyProperty.RegisterAttached(
            "DragStart", typeof(DragStart), typeof(DragDropManager), new PropertyMetadata(null));

        private static Popup visualPopup;
        private static Point visualOffset;

        public static void AddDragInitializeHandler(DependencyObject element, DragInitializeEventHandler handler, bool handledEventsToo)
        {
            Track(element).AddHandler(DragInitializeEvent, handler, handledEventsToo);
        }

        public static void AddDragOverHandler(DependencyObject element, DragEventHandler handler, bool handledEventsToo)
        {
            Track(element).AddHandler(DragOverEvent, handler, handledEventsToo);
        }

        public static void AddDragDropCompletedHandler(DependencyObject element, DragDropCompletedEventHandler handler, bool handledEventsToo)
        {
            Track(element).AddHandler(DragDropCompletedEvent, handler, handledEventsToo);
        }

        private sealed class DragStart
        {
            public Point Point;
            public DependencyObject Source;
        }

        /// <summary>
        /// In this stub, adding any handler makes the element both a drag source and a drop target,
        /// and sets AllowDrop itself. Telerik instead starts drags only from elements whose
        /// DragDropManager.AllowDrag attached property is set.
        /// </summary>
        private static UIElement Track(DependencyObject element)
        {
            var ui = (UIElement)element;
            if (!(bool)ui.GetValue(IsTrackedProperty))
            {
                ui.SetValue(IsTrackedProperty, true);
                ui.AllowDrop = true;
                ui.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
                ui.AddHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(OnMouseMove), true);
                ui.AddHandler(UIElement.DragOverEvent, new System.Windows.DragEventHandler(OnNativeDragOver), true);
                ui.AddHandler(UIElement.DropEvent, new System.Windows.DragEventHandler(OnNativeDragOver), true);
            }
            return ui;
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            element.SetValue(DragStartProperty, new DragStart { Point = e.GetPosition(element), Source = e.OriginalSource as DependencyObject });
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var start = element.GetValue(DragStartProperty) as DragStart;
            if (start == null)
                return;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                element.ClearValue(DragStartProperty);
                return;
            }
            Vector moved = e.GetPosition(element) - start.Point;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            element.ClearValue(DragStartProperty);
            DoDrag(element, start);
        }

        private static void DoDrag(UIElement element, DragStart start)
        {
            UIElement source = start.Source as UIElement ?? (start.Source == null ? null : start.Source.ParentOfType<UIElement>()) ?? element;
            var data = new DataObject();
            TreeViewDragDropOptions options = null;
            ItemsControl owner = null;
            if (element is RadTreeView)
            {
                // A tree drags items only, not its scroll bars or empty space.
                var item = source as RadTreeViewItem ?? source.ParentOfType<RadTreeViewItem>();
                if (item == null)
                    return;
                options = new TreeViewDragDropOptions { DraggedItems = new List<object> { item.DataContext } };
                owner = ItemsControl.ItemsControlFromItemContainer(item);
                data.SetData(TreeViewDragDropOptions.Key, options);
            }

            var init = new DragInitializeEventArgs(DragInitializeEvent, source)
            {
                Data = data,
                AllowedEffects = DragDropEffects.All,
                RelativeStartPoint = element.TranslatePoint(start.Point, source)
            };
            source.RaiseEvent(init);
            if (init.Cancel)
                return;

            IDataObject payload = init.Data as IDataObject ?? new DataObject(init.Data);
            var visual = init.DragVisual as UIElement;
            if (options != null)
                options.DragVisual = visual;
            if (visual != null)
            {
                visualOffset = init.DragVisualOffset;
                visualPopup = new Popup { Child = visual, PlacementTarget = element, Placement = PlacementMode.Relative, AllowsTransparency = true, IsHitTestVisible = false };
            }
            DragDropEffects result;
            try
            {
                result = System.Windows.DragDrop.DoDragDrop(element, payload, init.AllowedEffects);
            }
            finally
            {
                if (visualPopup != null)
                {
                    visualPopup.IsOpen = false;
                    visualPopup.Child = null;
                    visualPopup = null;
                }
            }
            // A drag that was given up, or refused where it ended, completes nothing.
            if (options != null && result != DragDropEffects.None)
                ((RadTreeView)element).MoveDropped(options, owner);
            if (result != DragDropEffects.None)
                element.RaiseEvent(new DragDropCompletedEventArgs(DragDropCompletedEvent, element) { Data = payload, Effects = result });
        }

        /// <summary>Serves both DragOver and Drop of the stock drag: both decide the effect the same way.</summary>
        private static void OnNativeDragOver(object sender, System.Windows.DragEventArgs e)
        {
            var element = (UIElement)sender;
            var options = DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) as TreeViewDragDropOptions;
            var tree = element as RadTreeView;
            if (options != null && tree != null)
                tree.UpdateDropTarget(options, e);

            var hit = e.OriginalSource as DependencyObject;
            UIElement target = hit as UIElement ?? (hit == null ? null : hit.ParentOfType<UIElement>()) ?? element;
            var over = new DragEventArgs(DragOverEvent, target) { Data = e.Data, Effects = e.AllowedEffects & (DragDropEffects.Move | DragDropEffects.Copy) };
            target.RaiseEvent(over);
            e.Effects = options != null && options.DropAction == DropAction.None ? DragDropEffects.None : over.Effects;
            e.Handled = true;

            if (visualPopup != null)
            {
                Point at = e.GetPosition(element);
                visualPopup.HorizontalOffset = at.X - visualOffset.X;
                visualPopup.VerticalOffset = at.Y - visualOffset.Y;
                visualPopup.IsOpen = true;
            }
        }
    }
}
