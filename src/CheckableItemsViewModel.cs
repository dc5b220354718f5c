/*
 * Holds one list entry's name and its checked and visible flags, with no change notification.
 */
#region Using


  #endregion

  namespace ListBoxDragDrop
  {
      public class CheckableItemsViewModel
      {
          public bool IsChecked { get; set; }

          public string Name { get; set; }

          public bool IsVisible { get; set; }
      }
  }
