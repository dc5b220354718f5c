/*
 * Fills a child window's list with 150 checked entries named "Column 0" through "Column 149" and
 * registers the window as a drag-and-drop visual root, so drags started in it or in the main page
 * can reach it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls.DragDrop;

namespace ListBoxDragDrop
{
    public partial class ChildWindow1
    {
        public ChildWindow1()
        {
            this.InitializeComponent();
            ObservableCollection<CheckableItemsViewModel> itemsSource = new ObservableCollection<CheckableItemsViewModel>();
            for (int i = 0; i < 150; i++)
            {
                itemsSource.Add(new CheckableItemsViewModel { IsChecked = true, Name = "Column " + i });
            }
            
            this.listBox.ItemsSource = itemsSource;
            //Add the DragQuery handler, so a link to each newly opened window will be added to the ParticipatingVisualRoots
            this.AddHandler(RadDragAndDropManager.DragQueryEvent, new EventHandler<DragDropQueryEventArgs>(OnDragQuery), true);
        }
        /// <summary>
        /// Registered with handledEventsToo set to true, so it still runs after another handler
        /// marks the query handled.
        /// </summary>
        public void OnDragQuery(object sender, DragDropQueryEventArgs args)
        {
            // The check stops the window from being added again when later drag queries pass
            // through it.
            if (!args.Options.ParticipatingVisualRoots.Contains(this))
            {
                args.Options.ParticipatingVisualRoots.Add(this);
            }
        }
    }
}
