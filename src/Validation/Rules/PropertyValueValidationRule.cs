/*
 * Checks that a non-null input equals a configured value, and accepts a null input.
 */
using System;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    public class PropertyValueValidationRule : ValidationRule
    {
        public object PropertyValue
        {
            get { return GetValue(PropertyValueProperty); }
            set { SetValue(PropertyValueProperty, value); }
        }
        public static readonly DependencyProperty PropertyValueProperty = DependencyProperty.Register("PropertyValue", typeof(object), typeof(ValidationRule), null);

        public override bool Validate(object input)
        {
            if (input != null)
            {
                // Equals compares by the input's own type, so a boxed int 1 does not equal the
                // string "1".
                return input.Equals(PropertyValue);
            }
            return base.Validate(input);
        }
    }
}
