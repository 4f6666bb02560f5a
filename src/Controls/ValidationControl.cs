/*
 * Checks one dependency property of another control, named by TriggerControl and
 * TriggerPropertyName, against a ValidationRule, and switches between the "Valid" and "Invalid"
 * visual states. A listener on that property, focus changes, OmitValidation changes and template
 * application all call Validate. Validate reads the value by reflection, optionally runs it
 * through the converter's ConvertBack, lets Validating handlers override the rule, and stores
 * IsValid and ValidationMessage. InitialValidation can hold back the first real check until focus
 * is gained or lost. With fireEvent, a check raises ValidationCompleted and asks the enclosing
 * IValidatedPage to validate itself.
 */
namespace Ellaza.Framework.Common.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Windows.ApplicationModel;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Documents;
    using Windows.UI.Xaml.Media;
    using Ellaza.Framework.Common.EventArguments;
    using Ellaza.Framework.Common.Helpers;
    using Ellaza.Framework.Common.Interfaces;
    using Ellaza.Framework.Common.Enums;
    using Ellaza.Framework.Common.Validation;
    using Ellaza.Framework.Common.Validation.Rules;

    public class ValidationControl : ContentControl 
    {
        public static readonly DependencyProperty InitialValidationProperty = DependencyProperty.Register("InitialValidation", typeof(InitialValidationMode), typeof(ValidationControl), new PropertyMetadata(InitialValidationMode.Immediate));

        /// <summary>
        /// Starts valid; each change refreshes the visual state and message text.
        /// </summary>
        public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register("IsValid", typeof(bool), typeof(ValidationControl), new PropertyMetadata(true, OnIsValidPropertyChanged));

        public static readonly DependencyProperty OmitValidationProperty = DependencyProperty.Register("OmitValidation", typeof(bool), typeof(ValidationControl), new PropertyMetadata(false, OnOmitValidationPropertyChanged));

        public static readonly DependencyProperty TriggerControlProperty = DependencyProperty.Register("TriggerControl", typeof(Control), typeof(ValidationControl), new PropertyMetadata(null, OnTriggerControlPropertyChanged));

        public static readonly DependencyProperty TriggerPropertyNameProperty = DependencyProperty.Register("TriggerPropertyName", typeof(string), typeof(ValidationControl), new PropertyMetadata(null, OnTriggerPropertyNamePropertyChanged));

        public static readonly DependencyProperty TriggerPropertyConverterProperty = DependencyProperty.Register("TriggerPropertyConverter", typeof(IValueConverter), typeof(ValidationControl), new PropertyMetadata(null, OnTriggerPropertyConverterPropertyChanged));

        public static readonly DependencyProperty ValidationMessageStyleProperty = DependencyProperty.Register("ValidationMessageStyle", typeof(Style), typeof(ValidationControl), null);

        public static readonly DependencyProperty ValidationRuleProperty = DependencyProperty.Register("ValidationRule", typeof(ValidationRule), typeof(ValidationControl), new PropertyMetadata(null, OnValidationRulePropertyChanged));

        /// <summary>
        /// Null until the first focus event, so "never focused" is told apart from "has focus" and
        /// "lost focus" in the initial-mode rules.
        /// </summary>
        private bool? m_HasFocus;

        /// <summary>
        /// Found in OnApplyTemplate; when the parent is not an IValidatedPage this is null and no
        /// page-wide validation happens.
        /// </summary>
        private IValidatedPage m_ParentPage;

        /// <summary>
        /// Watches the trigger property; replaced each time AttachToTrigger runs.
        /// </summary>
        private DependencyPropertyChangedListener m_TriggerListener;

        /// <summary>
        /// Set when Validate skips for lack of a rule or trigger control, or because validation is
        /// omitted; AttachToTrigger then runs one deferred check.
        /// </summary>
        private bool m_ValidateOnAttach;

        /// <summary>
        /// Becomes true once a check runs to the end, which ends the InitialValidation hold-back.
        /// </summary>
        private bool m_Validated;

        /// <summary>
        /// The template's "ValidationMessage" text; may be null, and then no message is shown.
        /// </summary>
        private TextBlock m_ValidatioMessage;

        private const string INITIAL_VALIDATION_PROPERTY_NAME = "InitialValidation";

        private const string IS_VALID_PROPERTY_NAME = "IsValid";

        private const string OMIT_VALIDATION_PROPERTY_NAME = "OmitValidation";

        private const string TRIGGER_CONTROL_PROPERTY_NAME = "TriggerControl";

        private const string TRIGGER_PROPERTY_NAME_PROPERTY_NAME = "TriggerPropertyName";

        private const string VALIDATION_MESSAGE_STYLE_PROPERTY_NAME = "ValidationMessageStyle";
        
        private const string VALIDATION_RULE_PROPERTY_NAME = "ValidationRule";

        /// <summary>
        /// Stretches the content so the wrapped control fills the validation frame.
        /// </summary>
        public ValidationControl()
        {
            this.DefaultStyleKey = typeof(ValidationControl);
            this.VerticalContentAlignment = VerticalAlignment.Stretch;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;            
        }

        public InitialValidationMode InitialValidation
        {
            get { return (InitialValidationMode)GetValue(InitialValidationProperty); }
            set { SetValue(InitialValidationProperty, value); }
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public bool OmitValidation
        {
            get { return (bool)GetValue(OmitValidationProperty); }
            set { SetValue(OmitValidationProperty, value); }
        }

        public Control TriggerControl
        {
            get { return (Control)GetValue(TriggerControlProperty); }
            set { SetValue(TriggerControlProperty, value); }
        }

        public IValueConverter TriggerPropertyConverter
        {
            get { return (IValueConverter)GetValue(TriggerPropertyConverterProperty); }
            set { SetValue(TriggerPropertyConverterProperty, value); }
        }

        public string TriggerPropertyName
        {
            get { return (string)GetValue(TriggerPropertyNameProperty); }
            set { SetValue(TriggerPropertyNameProperty, value); }
        }

        /// <summary>
        /// Filled by Validate from a Validating handler or from the rule; empty when validation is
        /// skipped.
        /// </summary>
        public string ValidationMessage
        {
            get;
            private set;
        }

        public Style ValidationMessageStyle
        {
            get { return (Style)GetValue(ValidationMessageStyleProperty); }
            set { SetValue(ValidationMessageStyleProperty, value); }
        }

        public ValidationRule ValidationRule
        {
            get { return (ValidationRule)GetValue(ValidationRuleProperty); }
            set { SetValue(ValidationRuleProperty, value); }
        }

        /// <summary>
        /// A handler that sets Handled replaces the rule's verdict and message with its own.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "El evento es estándar y no cumple el estándar .NET.")]
        public event EventHandler<ValidationArgs> Validating;

        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "El evento es estándar y no cumple el estándar .NET.")]
        public event EventHandler ValidationCompleted;

        private static void OnIsValidPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidationControl ctrl = d as ValidationControl;

            if (ctrl != null)
            {
                ctrl.ChangeVisualState(false);
            }
        }

        /// <summary>
        /// Toggling revalidates; turning it on resets the control to valid with an empty message.
        /// </summary>
        private static void OnOmitValidationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidationControl ctrl = d as ValidationControl;

            if (ctrl != null)
            {
                ctrl.Validate(true);
            }
        }

        /// <summary>
        /// Re-attaches the listener; AttachToTrigger waits until both trigger properties are set.
        /// </summary>
        private static void OnTriggerControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidationControl thisControl = (ValidationControl)d;
            thisControl.AttachToTrigger();
        }

        private static void OnTriggerPropertyNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidationControl thisControl = (ValidationControl)d;
            thisControl.AttachToTrigger();
        }

        private static void OnValidationRulePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        
        private static void OnTriggerPropertyConverterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnValidating(ValidationArgs e)
        {
            if (this.Validating != null)
            {
                this.Validating(this, e);
            }
        }

        protected virtual void OnValidationCompleted(EventArgs e)
        {
            if (this.ValidationCompleted != null)
            {
                this.ValidationCompleted(this, e);
            }
        }

        /// <summary>
        /// Every change of the watched property validates and fires the completion events.
        /// </summary>
        private void propertyListener_Changed(object sender, DependencyPropertyValueChangedEventArgs e)
        {
            this.Validate(true);
        }

        /// <summary>
        /// The parent page and message block are resolved here, so page-wide validation and message
        /// display work only after the template is applied. The first check is skipped in the
        /// designer.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            m_ParentPage = ControlsHelper.GetParentPage(this) as IValidatedPage;
            m_ValidatioMessage = this.GetTemplateChild("ValidationMessage") as TextBlock;

            this.AttachToTrigger();

            if (!DesignMode.DesignModeEnabled)
            {
                this.Validate(true);
            }
        }

        /// <summary>
        /// m_HasFocus is set before Validate so the OnFocus hold-back, which needs it null, no
        /// longer applies.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            m_HasFocus = true;

            if (this.InitialValidation == InitialValidationMode.OnFocus && !m_Validated)
            {
                this.Validate(true);
            }

            base.OnGotFocus(e);
        }

        /// <summary>
        /// Setting m_HasFocus to false first releases the OnLostFocus hold-back; every loss of
        /// focus then runs a check.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            m_HasFocus = false;

            this.Validate(true);
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Honours InitialValidation; the internal overload can bypass it.
        /// </summary>
        public void Validate(bool fireEvent)
        {
            this.Validate(fireEvent, false);
        }

        internal void Validate(bool fireEvent, bool ignoreInitialMode)
        {
            // A missing rule or trigger control, or omitted validation, counts as valid. No events
            // fire and m_Validated stays unchanged. TriggerPropertyName is not tested here;
            // without it GetValidatedValue returns null and the rule sees null.
            if (this.ValidationRule == null || this.OmitValidation || this.TriggerControl == null)
            {
                m_ValidateOnAttach = true;
                IsValid = true;
                ValidationMessage = string.Empty;
                return;
            }

            if (!ignoreInitialMode)
            {
                // OnFocus waits until focus has ever been seen. OnLostFocus waits while the
                // control was never focused or still has focus. For example, tabbing in sets focus
                // true and the check is skipped; tabbing out sets it false, the check runs,
                // m_Validated becomes true, and later calls always run.
                if ((this.InitialValidation == InitialValidationMode.OnFocus && !m_Validated && !m_HasFocus.HasValue) ||
                        (this.InitialValidation == InitialValidationMode.OnLostFocus && !m_Validated && ((m_HasFocus.HasValue && m_HasFocus.Value) || !m_HasFocus.HasValue)))
                {
                    return;
                }
            }

            object value = this.GetValidatedValue();

            if (this.TriggerPropertyConverter != null)
            {
                // ConvertBack is called with targetType object and a null parameter and language,
                // turning the displayed value back into the one the rule sees.
                value = this.TriggerPropertyConverter.ConvertBack(value, typeof(object), null, null);
            }

            ValidationArgs eventArgs = new ValidationArgs();

            // Handlers get the first say; the rule runs only when none marks the args handled.
            this.OnValidating(eventArgs);

            if (eventArgs.Handled)
            {
                this.IsValid = eventArgs.IsValid;
                this.ValidationMessage = eventArgs.ValidationMessage;
            }
            else
            {
                this.IsValid = this.ValidationRule.Validate(value);
                this.ValidationMessage = this.ValidationRule.ValidationMessage;
            }

            // Called explicitly because the IsValid callback fires only on a change, while the
            // message can change as IsValid stays false.
            this.ChangeVisualState(false);

            if (fireEvent)
            {
                this.OnValidationCompleted(EventArgs.Empty);

                if (m_ParentPage != null)
                {
                    m_ParentPage.Validate();
                }
            }

            // Set even when fireEvent is false, so a silent check also ends the initial hold-back.
            m_Validated = true;
        }

        /// <summary>
        /// Needs both trigger properties. It unhooks the old listener before creating a new one so
        /// only one stays subscribed. The finally clears the pending flag even if the deferred
        /// check throws.
        /// </summary>
        private void AttachToTrigger()
        {
            if (string.IsNullOrEmpty(this.TriggerPropertyName) || this.TriggerControl == null)
            {
                return;
            }

            if (m_TriggerListener != null)
            {
                m_TriggerListener.ValueChanged -= this.propertyListener_Changed;
            }

            m_TriggerListener = DependencyPropertyChangedListener.Create(this.TriggerControl, this.TriggerPropertyName);
            m_TriggerListener.ValueChanged += this.propertyListener_Changed;

            if (this.m_ValidateOnAttach && !DesignMode.DesignModeEnabled)
            {
                try
                {
                    this.Validate(true);
                }
                finally
                {
                    this.m_ValidateOnAttach = false;
                }
            }
        }

        /// <summary>
        /// Shows the message only in the invalid state and clears it otherwise.
        /// </summary>
        private void ChangeVisualState(bool useTransitions)
        {
            if (!this.IsValid)
            {
                VisualStateManager.GoToState(this, "Invalid", useTransitions);

                if (m_ValidatioMessage != null)
                {
                    m_ValidatioMessage.Text = this.ValidationMessage;
                }
            }
            else
            {
                VisualStateManager.GoToState(this, "Valid", useTransitions);

                if (m_ValidatioMessage != null)
                {
                    m_ValidatioMessage.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Resolves the DependencyProperty by name on the trigger's runtime type through
        /// ReflectionHelper, then reads its current value.
        /// </summary>
        private object GetValidatedValue()
        {
            if (this.TriggerControl == null || string.IsNullOrEmpty(this.TriggerPropertyName))
            {
                return null;
            }

            DependencyProperty triggerProperty = ReflectionHelper.GetDependencyProperty(this.TriggerControl.GetType(), this.TriggerPropertyName);

            return this.TriggerControl.GetValue(triggerProperty);
        }
    }
}
