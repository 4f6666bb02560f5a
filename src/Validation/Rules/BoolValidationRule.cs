/*
 * Checks that a boolean input equals the required value, and accepts a null input.
 */
using Windows.UI.Xaml;


namespace Ellaza.Framework.Common.Validation.Rules
{
    public class BoolValidationRule : ValidationRule
    {
        public bool RequiredBoolValue
        {
            get { return (bool)GetValue(RequiredBoolValueProperty); }
            set { SetValue(RequiredBoolValueProperty, value); }
        }
        public static readonly DependencyProperty RequiredBoolValueProperty = DependencyProperty.Register("RequiredBoolValue", typeof(bool), typeof(ValidationRule), null);

        public override bool Validate(object input)
        {
            if (input != null)
            {
                // A non-null input is unboxed as bool, so its runtime type must be bool.
                return (bool)input == RequiredBoolValue;
            }
            else
            {
                // The base Validate returns true, so a null input passes.
                return base.Validate(input);
            }
        }
    }
}
