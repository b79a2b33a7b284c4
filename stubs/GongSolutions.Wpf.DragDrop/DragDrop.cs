// Stand-in for gong-wpf-dragdrop: attached properties that wire WPF drag and drop on an element to an IDropTarget.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        private static readonly string Format = typeof(DragInfo).FullName;
        private static Point _start;
        private static DragInfo _pending;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached("IsDragSource",
            typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached("IsDropTarget",
            typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached("DropHandler",
            typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement element) => (bool)element.GetValue(IsDragSourceProperty);
        public static void SetIsDragSource(UIElement element, bool value) => element.SetValue(IsDragSourceProperty, value);
        public static bool GetIsDropTarget(UIElement element) => (bool)element.GetValue(IsDropTargetProperty);
        public static void SetIsDropTarget(UIElement element, bool value) => element.SetValue(IsDropTargetProperty, value);
        public static IDropTarget GetDropHandler(UIElement element) => (IDropTarget)element.GetValue(DropHandlerProperty);
        public static void SetDropHandler(UIElement element, IDropTarget value) => element.SetValue(DropHandlerProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement element) return;
            element.PreviewMouseLeftButtonDown -= OnMouseDown;
            element.PreviewMouseMove -= OnMouseMove;
            element.PreviewMouseLeftButtonUp -= OnMouseUp;
            if (!(bool)e.NewValue) return;
            element.PreviewMouseLeftButtonDown += OnMouseDown;
            element.PreviewMouseMove += OnMouseMove;
            element.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not UIElement element) return;
            element.DragEnter -= OnDragEnter;
            element.DragOver -= OnDragOver;
            element.DragLeave -= OnDragLeave;
            element.Drop -= OnDrop;
            element.AllowDrop = (bool)e.NewValue;
            if (!element.AllowDrop) return;
            element.DragEnter += OnDragEnter;
            element.DragOver += OnDragOver;
            element.DragLeave += OnDragLeave;
            element.Drop += OnDrop;
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _pending = null;
            if (sender is not ItemsControl root || !HitTestUtilities.TryGetItem(root, e.OriginalSource as DependencyObject, out var owner, out var container)) return;
            _start = e.GetPosition((IInputElement)sender);
            // No IDragSource is consulted here, and the dragged data is the item under the mouse,
            // whereas the package lets a DragHandler decide what to drag and whether to drag at
            // all.
            _pending = new DragInfo { Data = owner.ItemContainerGenerator.ItemFromContainer(container), SourceCollection = owner.ItemsSource ?? owner.Items };
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_pending == null || e.LeftButton != MouseButtonState.Pressed) return;
            var delta = e.GetPosition((IInputElement)sender) - _start;
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            var info = _pending;
            _pending = null;
            System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(Format, info), DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e) => _pending = null;

        private static void OnDragEnter(object sender, DragEventArgs e)
        {
            Handle(sender, e, (h, i) => h.DragEnter(i));
            OnDragOver(sender, e);
        }

        private static void OnDragOver(object sender, DragEventArgs e) => Handle(sender, e, (h, i) => h.DragOver(i));

        private static void OnDragLeave(object sender, DragEventArgs e) => Handle(sender, e, (h, i) => h.DragLeave(i));

        private static void OnDrop(object sender, DragEventArgs e) => Handle(sender, e, (h, i) =>
        {
            h.DragOver(i);
            if (i.Effects != DragDropEffects.None) h.Drop(i);
        });

        private static void Handle(object sender, DragEventArgs e, Action<IDropTarget, DropInfo> call)
        {
            var element = (UIElement)sender;
            // With no DropHandler and no IDropTarget DataContext, the drag events are left
            // unhandled here, whereas the package falls back to its default drop handler.
            if ((GetDropHandler(element) ?? (element as FrameworkElement)?.DataContext as IDropTarget) is not { } handler) return;
            var dragInfo = e.Data.GetData(Format) as DragInfo;
            var info = new DropInfo { DragInfo = dragInfo, Data = dragInfo != null ? dragInfo.Data : e.Data };
            if (sender is ItemsControl root)
            {
                info.InsertIndex = root.Items.Count;
                if (HitTestUtilities.TryGetItem(root, e.OriginalSource as DependencyObject, out var owner, out var container))
                {
                    var index = owner.ItemContainerGenerator.IndexFromContainer(container);
                    info.TargetItem = owner.ItemContainerGenerator.ItemFromContainer(container);
                    // Only the vertical half of the container decides before or after here; the
                    // package also handles horizontal item panels by using X.
                    info.InsertIndex = e.GetPosition(container).Y > container.ActualHeight / 2 ? index + 1 : index;
                }
            }
            call(handler, info);
            e.Effects = info.Effects & e.AllowedEffects;
            e.Handled = true;
        }
    }
}
