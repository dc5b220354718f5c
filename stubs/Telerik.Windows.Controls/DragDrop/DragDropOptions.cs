// Stand-in for the drag-and-drop options of the Telerik.Windows.Controls library for Silverlight,
// which no registry here serves: only what ListBoxDragDrop calls.

using System.Collections.Generic;
using System.Windows;

namespace Telerik.Windows.Controls.DragDrop
{
    /// <summary>
    /// Where a drag stands; RadDragAndDropManager sets Status before it raises each event.
    /// </summary>
    public enum DragStatus
    {
        DragQuery,
        DropDestinationQuery,
        DropPossible,
        DropImpossible,
        DropCancel,
        DropComplete,
        DragComplete
    }

    /// <summary>
    /// One drag, from its start to its drop: the element dragged, the element that allows drop under
    /// the pointer, and what the handlers put on it.
    /// </summary>
    public class DragDropOptions
    {
        internal DragDropOptions()
        {
            this.ParticipatingVisualRoots = new List<UIElement>();
        }

        public FrameworkElement Source { get; internal set; }

        public FrameworkElement Destination { get; internal set; }

        public DragStatus Status { get; internal set; }

        public object Payload { get; set; }

        public object DragCue { get; set; }

        /// <summary>
        /// The pointer in the plug-in's coordinates, as MouseEventArgs.GetPosition(null) gives it.
        /// </summary>
        public Point CurrentDragPoint { get; internal set; }

        /// <summary>
        /// Roots outside Application.Current.RootVisual, such as a ChildWindow, whose elements are
        /// searched for a destination before the RootVisual's; empty at the start of each drag.
        /// </summary>
        public IList<UIElement> ParticipatingVisualRoots { get; private set; }
    }
}
