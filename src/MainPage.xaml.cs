/*
 * Builds the main page's list of 150 checked entries and opens a new child window on each button
 * click; it also defines the object that carries a dragged item and its drop position.
 */
#region Using

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

#endregion

namespace ListBoxDragDrop
{
    public partial class MainPage
    {
        public MainPage()
        {
            
            this.InitializeComponent();
            ObservableCollection<CheckableItemsViewModel> itemsSource = new ObservableCollection<CheckableItemsViewModel>();
            for (int i = 0; i < 150; i++)
            {
                itemsSource.Add(new CheckableItemsViewModel { IsChecked = true, Name = "Column " + i });
            }
            this.listBox.ItemsSource = itemsSource;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            new ChildWindow1().Show();
        }

    }
    /// <summary>
    /// The drop position is set while hovering over an item and read when the drop completes to
    /// pick the insert index.
    /// </summary>
    public class DragDropOperation
    {
        public DropPositionEnum DropPosition { get; set; }

        public object Payload { get; set; }
    }
}
