using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Ellaza.Framework.Common.Helpers
{
    public static class VisualTreeHelperHelper
    {
        /// <summary>
        /// The nearest ancestor that is a T, or null.
        /// </summary>
        public static T GetVisualParent<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(element);

            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return (T)parent;
        }

        /// <summary>
        /// Every descendant that is a T, at any depth, or among the direct children only.
        /// </summary>
        public static IEnumerable<T> GetVisualDescendents<T>(this DependencyObject element, bool directChildrenOnly) where T : DependencyObject
        {
            List<T> descendents = new List<T>();
            int count = VisualTreeHelper.GetChildrenCount(element);

            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);

                if (child is T)
                {
                    descendents.Add((T)child);
                }

                if (!directChildrenOnly)
                {
                    descendents.AddRange(child.GetVisualDescendents<T>(false));
                }
            }

            return descendents;
        }
    }
}
