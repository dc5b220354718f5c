// Stand-in for the Blend SDK's behaviors (System.Windows.Interactivity for Silverlight), which no
// registry here serves: only what ListBoxDragDrop calls.

using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// The behaviors of one element: each one added is attached to the element, each one removed
    /// is detached from it.
    /// </summary>
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject associatedObject;

        internal BehaviorCollection(DependencyObject associatedObject)
        {
            this.associatedObject = associatedObject;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(this.associatedObject);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(this.associatedObject);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (Behavior behavior in this)
            {
                behavior.Detach();
            }

            base.ClearItems();
        }
    }
}
