// Stand-in for the Blend SDK's behaviors (System.Windows.Interactivity for Silverlight), which no
// registry here serves: only what ListBoxDragDrop calls.

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the attached collection that XAML fills as i:Interaction.Behaviors.
    /// </summary>
    public static class Interaction
    {
        // Private, so that the XAML parser reaches the collection through GetBehaviors, which
        // creates it on first use.
        private static readonly DependencyProperty BehaviorCollectionProperty = DependencyProperty.RegisterAttached(
            "BehaviorCollection", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            BehaviorCollection behaviors = (BehaviorCollection)element.GetValue(BehaviorCollectionProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(element);
                element.SetValue(BehaviorCollectionProperty, behaviors);
            }

            return behaviors;
        }
    }
}
