/*
 * Combines child rules so that the input is valid only if every child accepts it. Each child runs
 * against the same input and data context, and the messages of the failing children are joined
 * into this rule's ValidationMessage.
 */
using System;
using System.Collections.ObjectModel;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    public class AndValidationRule : ValidationRule
    {
        /// <summary>
        /// The Rules property is registered with no default value, so each instance gets its own
        /// collection here.
        /// </summary>
        public AndValidationRule()
        {
            this.Rules = new ObservableCollection<ValidationRule>();
        }

        /// <summary>
        /// When true, Validate stops at the first failing child, and only that child's message is
        /// kept.
        /// </summary>
        public bool ReturnAfterFirstError
        {
            get { return (bool)GetValue(ReturnAfterFirstErrorProperty); }
            set { SetValue(ReturnAfterFirstErrorProperty, value); }
        }
        public static readonly DependencyProperty ReturnAfterFirstErrorProperty = DependencyProperty.Register("ReturnAfterFirstError", typeof(bool), typeof(AndValidationRule), null);

        public ObservableCollection<ValidationRule> Rules
        {
            get { return (ObservableCollection<ValidationRule>)GetValue(RulesProperty); }
            set { SetValue(RulesProperty, value); }
        }
        public static readonly DependencyProperty RulesProperty = DependencyProperty.Register("Rules", typeof(ObservableCollection<ValidationRule>), typeof(AndValidationRule), null);
        
        public override bool Validate(object input)
        {
            // The message is cleared first so that text from an earlier call is not appended to.
            ValidationMessage = string.Empty;
            bool result = true;
            // With an empty Rules collection the loop does nothing and the result is true.
            foreach (ValidationRule vr in Rules)
            {
                // Copying DataContext lets a child's bindings resolve against the same context as
                // this rule.
                vr.DataContext = DataContext;
                if (!vr.Validate(input))
                {
                    result = false;
                    // A space is added only between two non-empty messages, and only if the text
                    // so far does not already start or end with one; for example "A" and "B"
                    // become "A B".
                    if (!string.IsNullOrEmpty(ValidationMessage) && !string.IsNullOrEmpty(vr.ValidationMessage)
                        && !ValidationMessage.EndsWith(" ") && !ValidationMessage.StartsWith(" "))
                    { 
                        ValidationMessage += " ";
                    }

                    ValidationMessage += vr.ValidationMessage;

                    if (ReturnAfterFirstError) return false;
                }
            }
            return result;
        }
    }
}
