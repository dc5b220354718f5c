/*
 * Walks up from an element to the items control that owns it, searches the visual tree for an
 * ancestor of a given type, and looks up a named part inside a control's applied template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace ListBoxDragDrop
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Tries the logical parent first, then the container-to-owner mapping, then a visual-tree
        /// walk, and returns null if none match.
        /// </summary>
        public static ItemsControl FindItemsControlParent(this FrameworkElement target)
        {
            ItemsControl itemsControl = target.Parent as ItemsControl;
            if (itemsControl != null) return itemsControl;

            itemsControl = ItemsControl.ItemsControlFromItemContainer(target);
            if (itemsControl != null) return itemsControl;

            return FindVisualParent<ItemsControl>(target);
        }

        public static T FindVisualParent<T>(this FrameworkElement target) where T : FrameworkElement
        {
            // Recursion ends here with null once the walk passes the visual root or meets a parent
            // that is not a FrameworkElement.
            if (target == null) return default(T);

            var parent = VisualTreeHelper.GetParent(target);
            var matchingParent = parent as T;
            if (matchingParent != null)
            {
                return matchingParent;
            }

            return FindVisualParent<T>(parent as FrameworkElement);
        }
    
        public static T GetTemplateChild<T>(this Control target, string templatePartName) where T : FrameworkElement
        {
            if (target == null)
                throw new ArgumentNullException("target", "Cannot get the templated child of a null object");

            // A control whose template is not yet applied has no visual children, so this returns
            // null instead of throwing.
            if (VisualTreeHelper.GetChildrenCount(target) == 0) return null;

            var templateRoot = VisualTreeHelper.GetChild(target, 0) as FrameworkElement;
            return templateRoot.FindName(templatePartName) as T;
        }
    }
}
