/*
 * Checks whether the input is empty, where null and an empty ToString() both count as empty.
 */
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    public class EmptyValueValidationRule : ValidationRule
    {
        public bool ValueRequired
        {
            get { return (bool)GetValue(ValueRequiredProperty); }
            set { SetValue(ValueRequiredProperty, value); }
        }
        /// <summary>
        /// The default of true makes the rule require a value unless set otherwise.
        /// </summary>
        public static readonly DependencyProperty ValueRequiredProperty = DependencyProperty.Register("ValueRequired", typeof(bool), typeof(ValidationRule), new PropertyMetadata(true));

        public override bool Validate(object input)
        {
            if (ValueRequired)
            {
                return (input != null && !string.IsNullOrEmpty(input.ToString()));
            }
            // When ValueRequired is false, the check is inverted and only empty input passes.
            return (input == null || string.IsNullOrEmpty(input.ToString()));
        }
    }
}
