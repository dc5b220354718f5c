// Stand-in for RadDragAndDropManager of the Telerik.Windows.Controls library for Silverlight, which
// no registry here serves: only what ListBoxDragDrop calls, and the AllowDrag and AllowDrop attached
// properties that its list style sets.

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls.DragDrop
{
    /// <summary>
    /// Starts a drag when an element that allows drag is pressed and moved a few pixels, shows the
    /// drag cue beside the pointer, asks the topmost element that allows drop under the pointer
    /// whether it takes the drop, and completes or cancels the drop on release.
    /// </summary>
    public static class RadDragAndDropManager
    {
        public static readonly RoutedEvent DragQueryEvent = new RoutedEvent();

        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached(
            "AllowDrag", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false, OnAllowDragChanged));

        public static readonly DependencyProperty AllowDropProperty = DependencyProperty.RegisterAttached(
            "AllowDrop", typeof(bool), typeof(RadDragAndDropManager), new PropertyMetadata(false));

        // How far the pointer moves on either axis, with the button down, before a drag starts.
        private const double DragStartDistance = 4;

        // How far the cue stands to the right of and below the pointer.
        private const double CueOffset = 10;

        private static readonly RoutedEvent DropQueryEvent = new RoutedEvent();

        private static readonly RoutedEvent DragInfoEvent = new RoutedEvent();

        private static readonly RoutedEvent DropInfoEvent = new RoutedEvent();

        private static FrameworkElement pressedElement;

        private static Point pressPoint;

        // Set from the start of a drag to its drop.
        private static DragDropOptions options;

        private static Popup cuePopup;

        private static bool dropPossible;

        public static bool GetAllowDrag(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDragProperty);
        }

        public static void SetAllowDrag(DependencyObject element, bool value)
        {
            element.SetValue(AllowDragProperty, value);
        }

        public static bool GetAllowDrop(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDropProperty);
        }

        public static void SetAllowDrop(DependencyObject element, bool value)
        {
            element.SetValue(AllowDropProperty, value);
        }

        public static void AddDragQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
        {
            element.AddHandler(DragQueryEvent, handler, false);
        }

        public static void RemoveDragQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
        {
            element.RemoveHandler(DragQueryEvent, handler);
        }

        public static void AddDropQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
        {
            element.AddHandler(DropQueryEvent, handler, false);
        }

        public static void RemoveDropQueryHandler(UIElement element, EventHandler<DragDropQueryEventArgs> handler)
        {
            element.RemoveHandler(DropQueryEvent, handler);
        }

        public static void AddDragInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
        {
            element.AddHandler(DragInfoEvent, handler, false);
        }

        public static void RemoveDragInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
        {
            element.RemoveHandler(DragInfoEvent, handler);
        }

        public static void AddDropInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
        {
            element.AddHandler(DropInfoEvent, handler, false);
        }

        public static void RemoveDropInfoHandler(UIElement element, EventHandler<DragDropEventArgs> handler)
        {
            element.RemoveHandler(DropInfoEvent, handler);
        }

        /// <summary>
        /// An empty cue for the source, which the caller fills; it follows the pointer in a popup.
        /// </summary>
        public static ContentControl GenerateVisualCue(FrameworkElement source)
        {
            return new ContentControl { IsHitTestVisible = false };
        }

        private static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            // Handled events too, since a ListBoxItem or its CheckBox handles the button itself.
            if ((bool)e.NewValue)
            {
                element.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown), true);
                element.MouseMove += OnMouseMove;
                element.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp), true);
            }
            else
            {
                element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseLeftButtonDown));
                element.MouseMove -= OnMouseMove;
                element.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseLeftButtonUp));
            }
        }

        private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            pressedElement = (FrameworkElement)sender;
            pressPoint = e.GetPosition(null);
            // Fails while a pressed CheckBox holds the capture; its mouse events still bubble
            // through the pressed element, the release included.
            pressedElement.CaptureMouse();
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (sender != pressedElement)
            {
                return;
            }

            Point point = e.GetPosition(null);
            if (options == null)
            {
                if (Math.Abs(point.X - pressPoint.X) < DragStartDistance && Math.Abs(point.Y - pressPoint.Y) < DragStartDistance)
                {
                    return;
                }

                DragDropOptions dragOptions = new DragDropOptions { Source = pressedElement, Status = DragStatus.DragQuery, CurrentDragPoint = point };
                DragDropQueryEventArgs query = new DragDropQueryEventArgs(dragOptions);
                Raise(pressedElement, DragQueryEvent, query);
                if (!query.QueryResult)
                {
                    pressedElement.ReleaseMouseCapture();
                    pressedElement = null;
                    return;
                }

                options = dragOptions;
                cuePopup = new Popup { Child = options.DragCue as UIElement, IsOpen = true };
            }

            DragOver(point);
        }

        private static void DragOver(Point point)
        {
            options.CurrentDragPoint = point;
            cuePopup.HorizontalOffset = point.X + CueOffset;
            cuePopup.VerticalOffset = point.Y + CueOffset;

            FrameworkElement destination = FindDestination(point);
            if (options.Destination != null && options.Destination != destination)
            {
                RaiseDropInfo(options, DragStatus.DropImpossible);
            }

            options.Destination = destination;
            dropPossible = false;
            if (destination != null)
            {
                // Asked on every move, since the answer may depend on where over the destination
                // the pointer is.
                options.Status = DragStatus.DropDestinationQuery;
                DragDropQueryEventArgs query = new DragDropQueryEventArgs(options);
                Raise(destination, DropQueryEvent, query);
                dropPossible = query.QueryResult;
                RaiseDropInfo(options, dropPossible ? DragStatus.DropPossible : DragStatus.DropImpossible);
            }
        }

        private static void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender != pressedElement)
            {
                return;
            }

            pressedElement.ReleaseMouseCapture();
            pressedElement = null;
            if (options == null)
            {
                return;
            }

            DragDropOptions finished = options;
            options = null;
            cuePopup.IsOpen = false;
            cuePopup = null;
            if (dropPossible)
            {
                // The destination takes the item before the source lets it go.
                RaiseDropInfo(finished, DragStatus.DropComplete);
                finished.Status = DragStatus.DragComplete;
                Raise(finished.Source, DragInfoEvent, new DragDropEventArgs(finished));
            }
            else if (finished.Destination != null)
            {
                RaiseDropInfo(finished, DragStatus.DropCancel);
            }
        }

        // The topmost element that allows drop under the pointer, looked for in each participating
        // root and then in the RootVisual, since a ChildWindow or a Popup lies outside it.
        private static FrameworkElement FindDestination(Point point)
        {
            List<UIElement> roots = new List<UIElement>(options.ParticipatingVisualRoots);
            roots.Add(Application.Current.RootVisual);
            foreach (UIElement root in roots)
            {
                foreach (UIElement element in VisualTreeHelper.FindElementsInHostCoordinates(point, root))
                {
                    if (GetAllowDrop(element))
                    {
                        return element as FrameworkElement;
                    }
                }
            }

            return null;
        }

        private static void RaiseDropInfo(DragDropOptions dragOptions, DragStatus status)
        {
            dragOptions.Status = status;
            Raise(dragOptions.Destination, DropInfoEvent, new DragDropEventArgs(dragOptions));
        }

        // Runs the handlers added on the element and on each of its visual ancestors, in that order.
        private static void Raise<T>(UIElement source, RoutedEvent routedEvent, T args) where T : DragDropEventArgs
        {
            for (UIElement element = source; element != null; element = VisualTreeHelper.GetParent(element) as UIElement)
            {
                foreach (RoutedEventHandlerInfo info in RoutedEventExtensions.GetHandlers(element, routedEvent))
                {
                    if (!args.Handled || info.HandledEventsToo)
                    {
                        ((EventHandler<T>)info.Handler)(element, args);
                    }
                }
            }
        }
    }
}
