/*
 * Keeps each element's behaviors in an attached collection and keeps every behavior's
 * AssociatedObject in step with membership. GetBehaviors creates the collection on first use and
 * subscribes to its changes. The handler then clears AssociatedObject for removed items and sets
 * it to the element for added ones. Clear is turned into single removals because
 * ObservableCollection's Reset notification carries no old items, so the cleared behaviors would
 * otherwise stay attached.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Ellaza.Framework.Common.Behaviors.Base;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Behaviors
{
    public static class Interaction
    {
        private const string BEHAVIORS_PROPERTY_NAME = "Behaviors";

        /// <summary>
        /// There is no default metadata, so the value stays null until GetBehaviors stores a
        /// collection.
        /// </summary>
        public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(BEHAVIORS_PROPERTY_NAME, typeof(ObservableCollection<Behavior>), typeof(Interaction), null);

        /// <summary>
        /// The element's behaviors, created on first use. Adding a behavior attaches it to the
        /// element; removing it detaches it.
        /// </summary>
        public static ObservableCollection<Behavior> GetBehaviors(DependencyObject obj)
        {
            var behaviors = (ObservableCollection<Behavior>)obj.GetValue(BehaviorsProperty);

            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                // The cast runs when the collection changes, so on an element that is not a
                // FrameworkElement the first add throws InvalidCastException.
                behaviors.CollectionChanged += (sender, e) => Behaviors_CollectionChanged((FrameworkElement)obj, e);
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }

        private static void Behaviors_CollectionChanged(FrameworkElement element, NotifyCollectionChangedEventArgs e)
        {
            // A Replace carries both old and new items, so the old behavior is detached before the
            // new one is attached.
            if (e.OldItems != null)
            {
                foreach (Behavior behavior in e.OldItems)
                {
                    behavior.AssociatedObject = null;
                }
            }

            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.AssociatedObject = element;
                }
            }
        }

        /// <summary>
        /// Clear removes the behaviors one by one, so each is detached as on Remove.
        /// </summary>
        private sealed class BehaviorCollection : ObservableCollection<Behavior>
        {
            protected override void ClearItems()
            {
                while (Count > 0)
                {
                    // Each RemoveAt raises a Remove event whose OldItems detach that one behavior.
                    RemoveAt(Count - 1);
                }
            }
        }
    }
}
