using Ellaza.Framework.Common.Helpers;
using Ellaza.Framework.Common.Interfaces;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Ellaza.Framework.Common.Controls
{
    /// <summary>
    /// Summary description for LabeledTextBox
    /// </summary>
    public class LabeledTextBox : TextBox, ILabeledControl
    {
        //--------------------------------------------------------------------
        // Fields (private)
        //--------------------------------------------------------------------
        private const string HIDE_LABEL_ON_FOCUS_PROPERTY_NAME = "HideLabelOnFocus";
        private const string LABEL_PROPERTY_NAME = "Label";

        //--------------------------------------------------------------------
        // Fields (private)
        //--------------------------------------------------------------------                
        private bool m_HasFocus;
        private TextBlock m_TxbLabel;

        public LabeledTextBox()
        {
            this.DefaultStyleKey = typeof(LabeledTextBox);
            this.GotFocus += labeledTextBox_GotFocus;
            this.LostFocus += labeledTextBox_LostFocus;
            this.TextChanged += labeledTextBox_TextChanged;
        }

        //--------------------------------------------------------------------
        // Properties (public)
        //--------------------------------------------------------------------        
        /// <summary>
        /// Gets or sets the label.
        /// </summary>        
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Gives the helper access to the template's label part. It is null until OnApplyTemplate
        /// has run.
        /// </summary>
        TextBlock ILabeledControl.LabelControl
        {
            get { return this.m_TxbLabel; }
        }

        bool ILabeledControl.HasFocus
        {
            get { return this.m_HasFocus; }
        }

        string ILabeledControl.InputValue
        {
            get { return this.Text; }
        }

        //--------------------------------------------------------------------
        // Properties (public)
        //--------------------------------------------------------------------                
        /// <summary>
        /// HideLabelOnFocusProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty HideLabelOnFocusProperty =
            DependencyProperty.Register(HIDE_LABEL_ON_FOCUS_PROPERTY_NAME, typeof(bool), typeof(LabeledTextBox),
                new PropertyMetadata(true));        
    
        /// <summary>
        /// LabelProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(LABEL_PROPERTY_NAME, typeof(string), typeof(LabeledTextBox), null);

        /// <summary>
        /// Gets or sets the hide label on focus.
        /// </summary>        
        public bool HideLabelOnFocus
        {
            get { return (bool)GetValue(HideLabelOnFocusProperty); }
            set { SetValue(HideLabelOnFocusProperty, value); }
        }

        //--------------------------------------------------------------------
        // Methods (private)
        //--------------------------------------------------------------------                
        /// <summary>
        /// Handles the GotFocus event of the labeledTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void labeledTextBox_GotFocus(object sender, RoutedEventArgs e)
        {            
            // Set before the helper call, since the helper reads HasFocus through ILabeledControl
            // to decide whether the label shows.
            this.m_HasFocus = true;

            LabeledControlsHelper.SetLabelVisibility(this);
        }

        /// <summary>
        /// Handles the LostFocus event of the labeledTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void labeledTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Cleared before the helper call so the label can show again when focus leaves with
            // empty input.
            this.m_HasFocus = false;

            LabeledControlsHelper.SetLabelVisibility(this);
        }

        /// <summary>
        /// Handles the TextChanged event of the labeledTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TextChangedEventArgs"/> instance containing the event data.</param>
        private void labeledTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Re-run on every text change, because the label depends on both focus and whether
            // there is input.
            LabeledControlsHelper.SetLabelVisibility(this);
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Stays null if the template has no "txbLabel" part, and the cast throws if that part
            // is not a TextBlock. LabelControl then returns null.
            m_TxbLabel = (TextBlock)GetTemplateChild("txbLabel");

            // Runs once the template part exists, so the first state is right before any focus or
            // text event arrives.
            LabeledControlsHelper.SetLabelVisibility(this);
        }
    }
}
