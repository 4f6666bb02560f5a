/*
 * Checks or triggers validation on the ValidationControl elements found among a root element's
 * visual descendants; a root with none of them counts as valid.
 */
using Ellaza.Framework.Common.Controls;
using System.Linq;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Helpers
{
    public static class ValidationHelper
    {
        public static bool AreChildControlsValid(this FrameworkElement rootElement)
        {
            var children = rootElement.GetVisualDescendents<ValidationControl>(false);

            if (children.Any())
            {
                var element = children.FirstOrDefault(item => !item.IsValid);
                return element == null;                
            }

            return true;
        }


        public static bool AreChildVisibleControlsValid(this FrameworkElement rootElement)
        {
            var children = rootElement.GetVisualDescendents<ValidationControl>(false);

            if (children.Any())
            {
                // Invalid controls that are not Visible, such as collapsed ones, are ignored, so
                // hidden fields cannot block the result.
                var element = children.FirstOrDefault(item => !item.IsValid && item.Visibility == Visibility.Visible);
                return element == null;             
            }

            return true;
        }

        public static void ValidateChildControls(this FrameworkElement rootElement)
        {
            var children = rootElement.GetVisualDescendents<ValidationControl>(false);

            // Nothing is returned here; the outcome can be read afterwards through the two checks
            // above.
            foreach (var control in children)
            {
                control.Validate(true, true);                
            }
        }
    }
}
