// Stand-in for the drag-and-drop event arguments of the Telerik.Windows.Controls library for
// Silverlight, which no registry here serves: only what ListBoxDragDrop calls.

using System;

namespace Telerik.Windows.Controls.DragDrop
{
    /// <summary>
    /// The arguments of DragInfo and DropInfo: the drag's options at its present status.
    /// </summary>
    public class DragDropEventArgs : EventArgs
    {
        internal DragDropEventArgs(DragDropOptions options)
        {
            this.Options = options;
        }

        public DragDropOptions Options { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// The arguments of DragQuery and DropQuery: a handler sets QueryResult to let the drag start
    /// or the drop happen.
    /// </summary>
    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        internal DragDropQueryEventArgs(DragDropOptions options)
            : base(options)
        {
        }

        public bool QueryResult { get; set; }
    }
}
