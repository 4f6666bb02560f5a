using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Ellaza.Framework.Common.Interfaces;
using Ellaza.Framework.Common.Helpers;

namespace Ellaza.Framework.Common.Controls
{
    /// <summary>
    /// Password box control extended with automatic label positions
    /// Label can be placed directly above - so becomes watermark, or can be placed above - to serve as a label
    /// Automatic position is controlled by validity of passwordBox
    /// </summary>
    public class LabeledPasswordBox : Control, ILabeledControl
    {
        private bool m_HasFocus;
        private PasswordBox m_PasswordBox;
        private TextBlock m_TxbLabel;

        public LabeledPasswordBox()
        {
            this.DefaultStyleKey = typeof(LabeledPasswordBox);
        }

        /// <summary>
        /// Name of the <see cref="HideLabelOnFocus"/> property
        /// </summary>
        private const string HIDE_LABEL_ON_FOCUS_PROPERTY_NAME = "HideLabelOnFocus";

        /// <summary>
        /// Name of the <see cref="Label"/> property
        /// </summary>
        private const string LABEL_PROPERTY_NAME = "Label";

        /// <summary>
        /// Name of the <see cref="Password"/> property
        /// </summary>
        private const string PASSWORD_PROPERTY_NAME = "Password";

        /// <summary>
        /// Gets or sets current value of password box
        /// </summary>
        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        private void passwordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            m_HasFocus = true;
            LabeledControlsHelper.SetLabelVisibility(this);
        }

        private void passwordBox_LostFocus(object sender, RoutedEventArgs e)
        {
            m_HasFocus = false;
            LabeledControlsHelper.SetLabelVisibility(this);
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Copies one way, from the inner box to Password. Setting Password from outside does
            // not update the PasswordBox.
            this.Password = m_PasswordBox.Password;
            LabeledControlsHelper.SetLabelVisibility(this);
        }

        /// <summary>
        /// OnApplyTemplate
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The casts throw InvalidCastException if the template parts have other types. If a
            // part is missing, the cast yields null and the subscription below throws
            // NullReferenceException.
            m_PasswordBox = (PasswordBox)GetTemplateChild("passwordBox");
            m_TxbLabel = (TextBlock)GetTemplateChild("txbLabel");

            // The label state is set before the PasswordChanged subscription, so the initial state
            // does not depend on an event firing.
            LabeledControlsHelper.SetLabelVisibility(this);

            // The handlers are added again on every template reapply without removing the old
            // ones.
            this.m_PasswordBox.PasswordChanged += this.passwordBox_PasswordChanged;
            this.m_PasswordBox.GotFocus += this.passwordBox_GotFocus;
            this.m_PasswordBox.LostFocus += this.passwordBox_LostFocus;
        }

        /// <summary>
        /// Gets label for control
        /// </summary>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        TextBlock ILabeledControl.LabelControl
        {
            get { return m_TxbLabel; }
        }

        bool ILabeledControl.HasFocus
        {
            get { return m_HasFocus; }
        }

        string ILabeledControl.InputValue
        {
            get { return this.Password; }
        }

        /// <summary>
        /// Gets or sets HideLabelOnFocus.
        /// </summary>
        public bool HideLabelOnFocus
        {
            get { return (bool)GetValue(HideLabelOnFocusProperty); }
            set { SetValue(HideLabelOnFocusProperty, value); }
        }

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty HideLabelOnFocusProperty =
            DependencyProperty.Register(HIDE_LABEL_ON_FOCUS_PROPERTY_NAME, typeof(bool), typeof(LabeledPasswordBox), new PropertyMetadata(true));

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(LABEL_PROPERTY_NAME, typeof(string), typeof(LabeledPasswordBox), null);

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(PASSWORD_PROPERTY_NAME, typeof(string), typeof(LabeledPasswordBox), null);
    }
}
