/*
 * Shows its content normally, or a progress ring with a label in its place while IsInProgress is
 * true. Both the property-changed callback and OnApplyTemplate go through one instance method,
 * which toggles the content presenter and the progress grid and starts or stops the ring. That
 * method does nothing until the template parts exist, and OnApplyTemplate calls it again so that a
 * value set earlier still takes effect. In design mode the content is always shown.
 */
using Ellaza.Framework.Common.Localization;
using Windows.ApplicationModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Ellaza.Framework.Common.Controls
{
    public class ProgressContainer : ContentControl
    {
        //--------------------------------------------------------------------
        // Fields (private)
        //--------------------------------------------------------------------
        private const string IS_IN_PROGRESS_PROPERTY_NAME = "IsInProgress";
        private const string LABEL_PROPERTY_NAME = "Label";
        private FrameworkElement m_ContentPresenter;
        private FrameworkElement m_GrdProgress;
        private ProgressRing m_ProgressRing;

        //--------------------------------------------------------------------
        // Constructors
        //--------------------------------------------------------------------        
        static ProgressContainer()
        {
            // Registered in the static constructor together with its change callback; the default
            // is false.
            ProgressContainer.IsInProgressProperty =
                DependencyProperty.Register(IS_IN_PROGRESS_PROPERTY_NAME, typeof(bool), typeof(ProgressContainer),
                new PropertyMetadata(false, new PropertyChangedCallback(ProgressContainer.OnIsInProgressPropertyChanged)));

            // Registered without metadata, so the default is null; the instance constructor then
            // sets a localized label.
            ProgressContainer.LabelProperty =
                DependencyProperty.Register(LABEL_PROPERTY_NAME, typeof(string), typeof(ProgressContainer), null);
        }

        public ProgressContainer()
        {
            // Any callback this triggers returns at once, because the template parts are not yet
            // assigned.
            this.IsInProgress = false;

            this.DefaultStyleKey = typeof(ProgressContainer);

            //Set default label.
            this.Label = CmnLocalizedResources.Instance.GetString("ProgressContainer_DefaultLabel");

            this.HorizontalContentAlignment = Windows.UI.Xaml.HorizontalAlignment.Stretch;
            this.VerticalContentAlignment = Windows.UI.Xaml.VerticalAlignment.Stretch;
        }

        //--------------------------------------------------------------------
        // Properties (public)
        //--------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the is in progress.
        /// </summary>        
        public bool IsInProgress
        {
            get { return (bool)GetValue(IsInProgressProperty); }
            set { SetValue(IsInProgressProperty, value); }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        /// <summary>
        /// IsInProgressProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsInProgressProperty;

        /// <summary>
        /// LabelProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty LabelProperty;
        //--------------------------------------------------------------------
        // Methods (private)
        //--------------------------------------------------------------------                
        private static void OnIsInProgressPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this type, so the cast holds.
            ProgressContainer progressContainer = (ProgressContainer)d;

            progressContainer.OnIsInProgressPropertyChanged();
        }

        private void OnIsInProgressPropertyChanged()
        {
            // Null until OnApplyTemplate has run; only the presenter is checked, and the ring and
            // grid are assumed to be found along with it.
            if (m_ContentPresenter == null)
            {
                return;
            }

            // In the designer, the else branch always runs, so the content stays visible while it
            // is being laid out.
            if (this.IsInProgress && !DesignMode.DesignModeEnabled)
            {
                this.m_ContentPresenter.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                this.m_GrdProgress.Visibility = Windows.UI.Xaml.Visibility.Visible;
                // IsActive runs the ring's animation only while the progress grid is shown; it is
                // switched off again below.
                this.m_ProgressRing.IsActive = true;
            }
            else
            {
                this.m_ContentPresenter.Visibility = Windows.UI.Xaml.Visibility.Visible;
                this.m_GrdProgress.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                this.m_ProgressRing.IsActive = false;
            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.m_ContentPresenter = (FrameworkElement)GetTemplateChild("contentPresenter");

            this.m_ProgressRing = (ProgressRing)GetTemplateChild("progressRing");
            this.m_GrdProgress = (FrameworkElement)GetTemplateChild("grdProgress");

            // Applies the current value, which may have been set before any template parts
            // existed.
            this.OnIsInProgressPropertyChanged();
        }
    }
}
