using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Windows.Markup;
using Telerik.Windows.Controls.DragDrop;
using System.Windows.Interactivity;

namespace ListBoxDragDrop.Behaviors
{
    /// <summary>
    /// Lets a ListBox reorder its items by dragging and move them into another list that carries
    /// the same behavior.
    /// </summary>
    public class ListBoxDraggableReorderBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // The style must be applied before the drop cue is looked up, because the drop cue and
            // the items presenter come from its template.
            this.LoadStyle();
            RadDragAndDropManager.AddDropQueryHandler(AssociatedObject, this.OnDropQuery);
            RadDragAndDropManager.AddDragQueryHandler(AssociatedObject, this.OnDragQuery);
            RadDragAndDropManager.AddDropInfoHandler(AssociatedObject, this.OnDropInfo);
            RadDragAndDropManager.AddDragInfoHandler(AssociatedObject, this.OnDragInfo);
        }

        private void LoadStyle()
        {
            string stylePath = "/ListBoxDragDrop;component/Styles/ListBoxDraggableReorderStyle.xaml";
            Uri uri = new Uri(stylePath, UriKind.Relative);
            // The resource stream is null if the style file is not packaged at this path, and the
            // next step then throws.
            using (Stream stream = Application.GetResourceStream(uri).Stream)
            {
                StreamReader reader = new StreamReader(stream);
                string xaml = reader.ReadToEnd();
                ResourceDictionary styleResourceDictionary = (ResourceDictionary)XamlReader.Load(xaml);
                AssociatedObject.Style = (Style)styleResourceDictionary["ListBoxDraggableReorderStyle"];
                reader.Close();
                stream.Close();
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Removes the same four handlers added in OnAttached, so a detached list no longer
            // takes part in drags.
            RadDragAndDropManager.RemoveDropQueryHandler(AssociatedObject, this.OnDropQuery);
            RadDragAndDropManager.RemoveDragQueryHandler(AssociatedObject, this.OnDragQuery);
            RadDragAndDropManager.RemoveDropInfoHandler(AssociatedObject, this.OnDropInfo);
            RadDragAndDropManager.RemoveDragInfoHandler(AssociatedObject, this.OnDragInfo);
        }

        private void OnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            var itemContainer = e.Options.Source as ContentControl;
            // Only item containers start a drag with a cue. QueryResult is set to true for every
            // query regardless.
            if (e.Options.Status == DragStatus.DragQuery && itemContainer != null)
            {
                var sourceElement = e.Options.Source;
                var dragCue = RadDragAndDropManager.GenerateVisualCue(sourceElement);
                dragCue.HorizontalAlignment = HorizontalAlignment.Left;
                dragCue.Content = sourceElement.DataContext;
                dragCue.ContentTemplate = itemContainer.ContentTemplate;
                dragCue.Opacity = .5;
                e.Options.DragCue = dragCue;
                // The payload is wrapped so the drop handlers can record a before or after
                // position on it.
                e.Options.Payload = new DragDropOperation { Payload = sourceElement.DataContext };
            }

            e.QueryResult = true;
            e.Handled = true;
        }

        private void OnDragInfo(object sender, DragDropEventArgs e)
        {
            // The item is removed from the source list only once the drop has completed. The entry
            // removed is the one of the source container, so if the item was dropped back into its
            // own list, the original goes and the new copy stays.
            if (e.Options.Status == DragStatus.DragComplete)
            {
                ItemsControl listBoxSource = e.Options.Source.FindItemsControlParent();
                IList sourceItemSource = listBoxSource.ItemsSource as IList;
                sourceItemSource.RemoveAt(listBoxSource.ItemContainerGenerator.IndexFromContainer(e.Options.Source));
            }
        }

        private void OnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            FrameworkElement dropDestination = e.Options.Destination;
            DragDropOperation dragPayload = e.Options.Payload as DragDropOperation;
            ListBox destinationListBox = GetListBox(dropDestination);

            // An item hover sets the drop position. A hover over the bare list is handled in the
            // next block.
            if (e.Options.Status == DragStatus.DropDestinationQuery && dropDestination is ListBoxItem && dragPayload != null)
            {
                
                // items may not be dropped on themselves
                if (e.Options.Source == e.Options.Destination)
                {
                    return;
                }

                // determine drop position by pointer position relative to item being hovered over.
                Point topOfItem = dropDestination.TransformToVisual(null).Transform(new Point());
                var isInUpperHalf = e.Options.CurrentDragPoint.Y - topOfItem.Y < dropDestination.ActualHeight / 2;
                dragPayload.DropPosition = isInUpperHalf ? DropPositionEnum.Before : DropPositionEnum.After;
                e.QueryResult = true;
                e.Handled = true;
            }


            if (e.Options.Status == DragStatus.DropDestinationQuery && dropDestination is ListBox && dragPayload != null)
            {
                IEnumerable<object> itemsSource = destinationListBox.ItemsSource != null ? destinationListBox.ItemsSource.Cast<object>() : null;
                // Dropping on empty list space appends, so it is refused when the dragged item is
                // already last, because that drop would change nothing.
                if (destinationListBox.ItemsSource != null && (!itemsSource.Any() || itemsSource.Last() != dragPayload.Payload))
                {
                    e.QueryResult = true;
                    e.Handled = true;
                } 
                else
                {
                    e.QueryResult = false;
                    e.Handled = true;
                }
            }

        }

        private void OnDropInfo(object sender, DragDropEventArgs e)
        {
            FrameworkElement dropDestination = e.Options.Destination;
            ListBox destinationListBox = GetListBox(dropDestination);

            // Update the drop cue markers (before/after) via the VSM Visual States
            if (e.Options.Status == DragStatus.DropPossible && dropDestination is ListBoxItem)
            {
                // The states are named after the drag statuses, so the list template must define
                // DropPossible and DropImpossible states.
                VisualStateManager.GoToState(destinationListBox, DragStatus.DropPossible.ToString(), false);

                // display the drop cue element and position it based on whether the drop
                // position is being hovered above (before), or below (after)
                FrameworkElement dropCueElement = this.GetDropCueElement(destinationListBox);
                DragDropOperation dragPayload = e.Options.Payload as DragDropOperation;

                UIElement parent = VisualTreeHelper.GetParent(dropDestination) as UIElement;
                double topOfItem = dropDestination.TransformToVisual(parent).Transform(new Point()).Y;
                // The cue goes at the item's top edge for Before and at its bottom edge for After,
                // measured in the panel's coordinates.
                double topOfDropCue = dragPayload.DropPosition == DropPositionEnum.Before ? topOfItem : topOfItem + dropDestination.ActualHeight;

                dropCueElement.RenderTransform = new TranslateTransform { Y = topOfDropCue };
                var itemsPresenter = destinationListBox.GetTemplateChild<FrameworkElement>("ItemsPresenterElement");
                var itemsPanel = VisualTreeHelper.GetChild(itemsPresenter, 0) as Panel;
                // The extra 5px makes the cue slightly wider than the items panel.
                dropCueElement.Width = itemsPanel.ActualWidth + 5;

                e.Handled = true;
            }
            
            // Update the drop cue markers (before/after) via the VSM Visual States
            // For items dropping on the parent list box.  Because we change the ItemsSource in the DropComplete
            // status, we must display the cue regardless, so just hardcode the position to after.
            if (e.Options.Status == DragStatus.DropPossible && dropDestination is ListBox)
            {
                VisualStateManager.GoToState(destinationListBox, DragStatus.DropPossible.ToString(), false);

                FrameworkElement dropCueElement = this.GetDropCueElement(destinationListBox);

                var itemsPresenter = destinationListBox.GetTemplateChild<FrameworkElement>("ItemsPresenterElement");
                var itemsPanel = VisualTreeHelper.GetChild(itemsPresenter, 0) as Panel;
                if (itemsPanel != null)
                {
                    // The panel's height is the bottom edge of the last item, where an appended
                    // item will appear.
                    double topOfDropCue = itemsPanel.ActualHeight;

                    dropCueElement.RenderTransform = new TranslateTransform { Y = topOfDropCue };
                    dropCueElement.Width = itemsPanel.ActualWidth + 5;
                }
            }

            // handles drop cue display in the DropImpossible, DropCancel and DropComplete status cases
            // Resets the list back to its unhovered display state.
            if (e.Options.Status == DragStatus.DropImpossible ||
                e.Options.Status == DragStatus.DropCancel ||
                e.Options.Status == DragStatus.DropComplete)
            {
                // Every ending status resets the cue, including DropComplete, so the marker never
                // stays after a drop.
                VisualStateManager.GoToState(destinationListBox, DragStatus.DropImpossible.ToString(), false);
            }


            // targetting ListBoxItems type - subentities
            // updates the itemssource on a drop target on a listboxitem
            if (e.Options.Status == DragStatus.DropComplete && dropDestination is ListBoxItem)
            {
                IList itemsSource = destinationListBox.ItemsSource as IList;
                // The index is taken before the insert. The source item is only removed later, on
                // DragComplete, so within one list the new copy and the old entry briefly coexist.
                int destinationIndex = itemsSource.IndexOf(e.Options.Destination.DataContext);
                DragDropOperation dragPayload = e.Options.Payload as DragDropOperation;
                int insertIndex = (dragPayload.DropPosition == DropPositionEnum.Before) ? destinationIndex : destinationIndex + 1;
                itemsSource.Insert(insertIndex, dragPayload.Payload);

                // select the dragged item at the drop position
                // (by item: within one list the original entry is removed before this runs)
                destinationListBox.Dispatcher.BeginInvoke(() =>
                {
                    destinationListBox.SelectedItem = dragPayload.Payload;
                });
                
            }

            // targetting ListBox type - top level entities (e.g. no parent)
            // updates the itemssource on a drop target on the listbox
            if (e.Options.Status == DragStatus.DropComplete && dropDestination is ListBox)
            {
                IList itemsSource = destinationListBox.ItemsSource as IList;
                DragDropOperation dragPayload = e.Options.Payload as DragDropOperation;
                itemsSource.Add(dragPayload.Payload);

                // select the dragged item at the drop position
                destinationListBox.Dispatcher.BeginInvoke(() =>
                {
                    // Count is read when the deferred call runs, so it targets the last item at
                    // that moment.
                    destinationListBox.SelectedIndex = itemsSource.Count - 1;
                });
            }
        }

        private FrameworkElement GetDropCueElement(ListBox listBox)
        {
            // Assumes the template has been applied, because the first visual child is its root.
            return (VisualTreeHelper.GetChild(listBox, 0) as FrameworkElement).FindName("DropCueElement") as FrameworkElement;
        }

        // destination can be sublist or root list
        private ListBox GetListBox(FrameworkElement dropDestination)
        {
            if (dropDestination is ListBox)
                return dropDestination as ListBox;

            return dropDestination.FindItemsControlParent() as ListBox;
        }
    }
}
