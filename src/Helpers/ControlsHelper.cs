using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Ellaza.Framework.Common.Helpers
{
    public static class ControlsHelper
    {
        /// <summary>
        /// The nearest Page ancestor, or null.
        /// </summary>
        public static Page GetParentPage(DependencyObject element)
        {
            return VisualTreeHelperHelper.GetVisualParent<Page>(element);
        }

        /// <summary>
        /// Not an extension method, so element.GetVisualParent&lt;T&gt;() stays VisualTreeHelperHelper's.
        /// </summary>
        public static T GetVisualParent<T>(DependencyObject element) where T : DependencyObject
        {
            return VisualTreeHelperHelper.GetVisualParent<T>(element);
        }
    }
}
