// Stand-in for the Blend SDK's behaviors (System.Windows.Interactivity for Silverlight), which no
// registry here serves: only what ListBoxDragDrop calls.

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A behavior that an element's BehaviorCollection attaches to the element and detaches from it.
    /// </summary>
    public abstract class Behavior : DependencyObject
    {
        internal abstract void Attach(DependencyObject associatedObject);

        internal abstract void Detach();
    }

    /// <summary>
    /// A behavior of elements of type T: OnAttached runs once AssociatedObject is set, and
    /// OnDetaching while it is still set.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        internal override void Attach(DependencyObject associatedObject)
        {
            this.AssociatedObject = (T)associatedObject;
            this.OnAttached();
        }

        internal override void Detach()
        {
            this.OnDetaching();
            this.AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
