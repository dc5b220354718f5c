// Stand-in for the routed events of the Telerik.Windows.Controls library for Silverlight, which no
// registry here serves: only what ListBoxDragDrop calls. Silverlight has no custom routed events of
// its own, so RadDragAndDropManager raises these itself and bubbles them up the visual tree.

using System;
using System.Collections.Generic;
using System.Windows;

namespace Telerik.Windows
{
    /// <summary>
    /// Identifies an event that RadDragAndDropManager raises on an element and bubbles up the visual
    /// tree.
    /// </summary>
    public sealed class RoutedEvent
    {
        internal RoutedEvent()
        {
        }
    }

    /// <summary>
    /// Adds and removes an element's handlers of these events.
    /// </summary>
    public static class RoutedEventExtensions
    {
        private static readonly DependencyProperty HandlersProperty = DependencyProperty.RegisterAttached(
            "Handlers", typeof(List<RoutedEventHandlerInfo>), typeof(RoutedEventExtensions), new PropertyMetadata(null));

        /// <summary>
        /// Runs the handler when the event reaches the element; once a handler has set Handled,
        /// only handlers added with handledEventsToo still run.
        /// </summary>
        public static void AddHandler(this UIElement element, RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            List<RoutedEventHandlerInfo> handlers = (List<RoutedEventHandlerInfo>)element.GetValue(HandlersProperty);
            if (handlers == null)
            {
                handlers = new List<RoutedEventHandlerInfo>();
                element.SetValue(HandlersProperty, handlers);
            }

            handlers.Add(new RoutedEventHandlerInfo(routedEvent, handler, handledEventsToo));
        }

        public static void RemoveHandler(this UIElement element, RoutedEvent routedEvent, Delegate handler)
        {
            List<RoutedEventHandlerInfo> handlers = (List<RoutedEventHandlerInfo>)element.GetValue(HandlersProperty);
            if (handlers != null)
            {
                handlers.RemoveAll(info => info.RoutedEvent == routedEvent && info.Handler.Equals(handler));
            }
        }

        // A copy, so that a handler may add or remove handlers while the event is raised.
        internal static List<RoutedEventHandlerInfo> GetHandlers(UIElement element, RoutedEvent routedEvent)
        {
            List<RoutedEventHandlerInfo> handlers = (List<RoutedEventHandlerInfo>)element.GetValue(HandlersProperty);
            return handlers == null ? new List<RoutedEventHandlerInfo>() : handlers.FindAll(info => info.RoutedEvent == routedEvent);
        }
    }

    /// <summary>
    /// One handler added on an element.
    /// </summary>
    internal sealed class RoutedEventHandlerInfo
    {
        public RoutedEventHandlerInfo(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            this.RoutedEvent = routedEvent;
            this.Handler = handler;
            this.HandledEventsToo = handledEventsToo;
        }

        public RoutedEvent RoutedEvent { get; private set; }

        public Delegate Handler { get; private set; }

        public bool HandledEventsToo { get; private set; }
    }
}
