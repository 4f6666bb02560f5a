/*
 * Checks that the input's string form is matched in full by a regular expression.
 */
using System.Text.RegularExpressions;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    public class RegexValidationRule : ValidationRule
    {
        public string Pattern
        {
            get { return (string)GetValue(PatternProperty); }
            set { SetValue(PatternProperty, value); }
        }
        public static readonly DependencyProperty PatternProperty = DependencyProperty.Register("Pattern", typeof(string), typeof(ValidationRule), null);

        public RegexOptions RegexOptions
        {
            get { return (RegexOptions)GetValue(RegexOptionsProperty); }
            set { SetValue(RegexOptionsProperty, value); }
        }
        public static readonly DependencyProperty RegexOptionsProperty = DependencyProperty.Register("RegexOptions", typeof(RegexOptions), typeof(ValidationRule), new PropertyMetadata(RegexOptions.None));

        public override bool Validate(object input)
        {
            // Null or empty input skips the pattern and falls back to the base result of true.
            if (input != null && !string.IsNullOrEmpty(input.ToString()))
            {
                Match m = Regex.Match(input.ToString(), Pattern, this.RegexOptions);
                // Only the first match is compared with the whole text, so pattern \d+ on "12a"
                // finds "12" and fails, while "123" passes.
                return m.Value == input.ToString();
            }
            return base.Validate(input);
        }
    }
}
