using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Validation.Rules
{
    /// <summary>
    /// Serves as the base for the declarative rules. Deriving from FrameworkElement gives each rule
    /// dependency properties and a DataContext.
    /// </summary>
    public abstract class ValidationRule : FrameworkElement
    {
        public string ValidationMessage
        {
            get { return (string)GetValue(ValidationMessageProperty); }
            set { SetValue(ValidationMessageProperty, value); }
        }
        public static readonly DependencyProperty ValidationMessageProperty = DependencyProperty.Register("ValidationMessage", typeof(string), typeof(ValidationRule), null);

        public virtual bool Validate(object input)
        {
            // The default accepts any input, and subclasses return it as their fallback for null
            // or empty input.
            return true;
        }
    }
}
