/*
 * Checks that the input, parsed as a double from its string form, lies within inclusive numeric
 * bounds.
 */
using System;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    public class ValueRangeValidationRule : ValidationRule
    {
        public object MaxValue
        {
            get { return GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(object), typeof(ValidationRule), new PropertyMetadata(double.MaxValue));

        public object MinValue
        {
            get { return GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        /// <summary>
        /// double.MinValue is the most negative double, so by default the range has no lower limit.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(object), typeof(ValidationRule), new PropertyMetadata(double.MinValue));

        public override bool Validate(object input)
        {
            if (input != null)
            {
                double value = 0;
                // For example, "7.5" with MinValue 0 and MaxValue 10 parses to 7.5 and passes.
                if (Double.TryParse(input.ToString(), out value))
                {
                    return value <= Convert.ToDouble(MaxValue) && value >= Convert.ToDouble(MinValue);
                }
            }
            // Null input and text that does not parse as a double both fail.
            return false;
        }
    }
}
