using Ellaza.Framework.Common.Interfaces;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Helpers
{
    public static class LabeledControlsHelper
    {
        /// <summary>
        /// The label shows while the input is empty, unless the control has focus and hides its
        /// label on focus. Nothing happens until the template's label exists.
        /// </summary>
        public static void SetLabelVisibility(ILabeledControl control)
        {
            if (control.LabelControl == null)
            {
                return;
            }

            bool isVisible = string.IsNullOrEmpty(control.InputValue) && !(control.HasFocus && control.HideLabelOnFocus);
            control.LabelControl.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
