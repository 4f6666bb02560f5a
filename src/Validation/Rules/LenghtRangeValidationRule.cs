/*
 * Checks the length of the input's string form against inclusive bounds.
 */
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    /// <summary>
    /// Validate wether input string is char count is in range
    /// </summary>
    public class LenghtRangeValidationRule : ValidationRule
    {
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }
        /// <summary>
        /// The defaults of int.MaxValue and int.MinValue leave both bounds open until they are set.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(ValidationRule), new PropertyMetadata(int.MaxValue));

        public int MinLength
        {
            get { return (int)GetValue(MinLengthProperty); }
            set { SetValue(MinLengthProperty, value); }
        }
        public static readonly DependencyProperty MinLengthProperty = DependencyProperty.Register("MinLength", typeof(int), typeof(ValidationRule), new PropertyMetadata(int.MinValue));

        public override bool Validate(object input)
        {
            // A null input counts as length 0, and non-string inputs are measured by their
            // ToString() text.
            int inputLength = input != null ? input.ToString().Length : 0;
            // For example, with MinLength 2 and MaxLength 5, "abc" has length 3 and passes, while
            // "a" fails.
            return inputLength <= MaxLength && inputLength >= MinLength;
        }
    }
}
