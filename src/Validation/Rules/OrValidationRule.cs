/*
 * Combines child rules so that the input is valid as soon as any child accepts it, gathering the
 * messages of the children that failed before that point.
 */
using System.Collections.ObjectModel;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    public class OrValidationRule : ValidationRule
    {
        public OrValidationRule()
        {
            // Each instance gets its own Rules collection, because the property has no default
            // value.
            this.Rules = new ObservableCollection<ValidationRule>();
        }

        public ObservableCollection<ValidationRule> Rules
        {
            get { return (ObservableCollection<ValidationRule>)GetValue(RulesProperty); }
            set { SetValue(RulesProperty, value); }
        }
        public static readonly DependencyProperty RulesProperty = DependencyProperty.Register("Rules", typeof(ObservableCollection<ValidationRule>), typeof(OrValidationRule), null);

        public override bool Validate(object input)
        {
            ValidationMessage = string.Empty;
            bool result = true;
            // With an empty Rules collection, result stays true, so the rule passes.
            foreach (ValidationRule vr in Rules)
            {
                vr.DataContext = DataContext;
                // On the first passing child the method returns at once, leaving any messages from
                // children that failed before it in ValidationMessage.
                if (vr.Validate(input))
                {
                    return true;
                }
                else
                {
                    result = false;
                    // Messages are joined with a single space only when both are non-empty and the
                    // text so far has no leading or trailing space.
                    if (!string.IsNullOrEmpty(ValidationMessage) && !string.IsNullOrEmpty(vr.ValidationMessage)
                        && !ValidationMessage.EndsWith(" ") && !ValidationMessage.StartsWith(" "))
                    {
                        ValidationMessage += " ";
                    }
                    ValidationMessage += vr.ValidationMessage;
                }
            }
            return result;

        }
    }
}
