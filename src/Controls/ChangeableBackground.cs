/*
 * Cross-fades between two images from the control template whenever ImageSourceUri changes. The
 * template must supply images named backgroundImage1 and backgroundImage2, plus a Root element
 * whose resources hold the storyboards stbFadeIn and stbFadeOut. OnApplyTemplate caches these
 * parts. On each change m_FirstImageActive is flipped, and the newly active image receives the new
 * bitmap and fades in while the other image fades out over TransitionDuration. When the fade-in
 * completes, the outgoing image's opacity is set to 0. Setting the URI to null clears both images
 * without animating.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;

namespace Ellaza.Framework.Common.Controls
{
    public class ChangeableBackground : Control
    {
        #region Fields

        /// <summary>
        /// Changes made before the template is applied do nothing, because m_BackgroundImage1 is
        /// still null. OnApplyTemplate then replays the current value.
        /// </summary>
        public static readonly DependencyProperty ImageSourceUriProperty = DependencyProperty.Register(IMAGE_SOURCE_URI_PROPERTY_NAME, typeof(Uri), typeof(ChangeableBackground), new PropertyMetadata(null, new PropertyChangedCallback(OnImageSourceUriPropertyChanged)));
        /// <summary>
        /// Defaults to one second. It becomes the KeyTime of the second key frame in both
        /// storyboards and is read at the start of each transition.
        /// </summary>
        public static readonly DependencyProperty TransitionDurationProperty = DependencyProperty.Register(TRANSITION_DURATION_PROPERTY_NAME, typeof(TimeSpan), typeof(ChangeableBackground), new PropertyMetadata(TimeSpan.FromSeconds(DEFAULT_TRANSITION_DURATION)));

        private const string IMAGE_SOURCE_URI_PROPERTY_NAME = "ImageSourceUri";
        private const string TRANSITION_DURATION_PROPERTY_NAME = "TransitionDuration";
        private const double DEFAULT_TRANSITION_DURATION = 1;

        private Image m_BackgroundImage1;
        private Image m_BackgroundImage2;
        /// <summary>
        /// Starts false, so the first transition flips it to true and loads the first picture into
        /// backgroundImage1.
        /// </summary>
        private bool m_FirstImageActive;
        private Storyboard m_StbFadeIn;
        private Storyboard m_StbFadeOut;

        #endregion Fields

        #region Properties

        public Uri ImageSourceUri
        {
            get
            {
                return (Uri)GetValue(ImageSourceUriProperty);
            }
            set
            {
                SetValue(ImageSourceUriProperty, value);
            }
        }

        public TimeSpan TransitionDuration
        {
            get
            {
                return (TimeSpan)GetValue(TransitionDurationProperty);
            }
            set
            {
                SetValue(TransitionDurationProperty, value);
            }
        }

        #endregion Properties

        #region Constructors

        public ChangeableBackground()
        {
            DefaultStyleKey = typeof(ChangeableBackground);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// object.Equals compares Uri values. If this callback runs for a new Uri instance with the
        /// same address as the old one, hasChanged is false and no fade starts.
        /// </summary>
        private static void OnImageSourceUriPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChangeableBackground imageBackground = (ChangeableBackground)d;
            imageBackground.OnImageSourceUriPropertyChanged(!object.Equals(e.NewValue, e.OldValue));
        }

        /// <summary>
        /// The default of true lets the call from OnApplyTemplate animate whatever URI is already
        /// set.
        /// </summary>
        private void OnImageSourceUriPropertyChanged(bool hasChanged = true)
        {
            if (this.m_BackgroundImage1 == null)
            {
                return;
            }

            // A null URI clears both sources but leaves the images' opacities and the flag
            // unchanged.
            if (this.ImageSourceUri == null)
            {
                this.m_BackgroundImage1.Source = null;
                this.m_BackgroundImage2.Source = null;
            }
            else if (hasChanged)
            {
                this.StartAnimation();
            }
        }

        /// <summary>
        /// The flag still names the image that just faded in, so the other image is the outgoing
        /// one. Setting it to 0 leaves only the new picture visible.
        /// </summary>
        private void StbFadeIn_Completed(object sender, object e)
        {
            Image masterImage = m_FirstImageActive ? m_BackgroundImage2 : m_BackgroundImage1;
            masterImage.Opacity = 0;
        }

        /// <summary>
        /// The casts and resource lookups require the named template parts and storyboards, so a
        /// template without them fails here.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.m_BackgroundImage1 = (Image)GetTemplateChild("backgroundImage1");
            this.m_BackgroundImage2 = (Image)GetTemplateChild("backgroundImage2");
            FrameworkElement frameworkElement = (FrameworkElement)GetTemplateChild("Root");
            this.m_StbFadeIn = (Storyboard)frameworkElement.Resources["stbFadeIn"];
            this.m_StbFadeOut = (Storyboard)frameworkElement.Resources["stbFadeOut"];

            this.m_StbFadeIn.Completed += StbFadeIn_Completed;

            // Replays the current URI so that a value set before the template existed is shown.
            this.OnImageSourceUriPropertyChanged();
        }

        /// <summary>
        /// The animation at Children[0], with its end key frame at KeyFrames[1], targets the newly
        /// active image. The stbFadeIn resource must have at least that shape.
        /// </summary>
        private void PrepareFadeInTransition()
        {
            DoubleAnimationUsingKeyFrames doubleAnimationUsingKeyFrames = (DoubleAnimationUsingKeyFrames)m_StbFadeIn.Children[0];
            DoubleKeyFrame doubleKeyFrame = doubleAnimationUsingKeyFrames.KeyFrames[1];
            doubleKeyFrame.KeyTime = KeyTime.FromTimeSpan(this.TransitionDuration);
            if (m_FirstImageActive)
            {
                Storyboard.SetTarget(doubleAnimationUsingKeyFrames, m_BackgroundImage1);
            }
            else
            {
                Storyboard.SetTarget(doubleAnimationUsingKeyFrames, m_BackgroundImage2);
            }
        }

        /// <summary>
        /// Targets the outgoing image. When both images already have sources, the outgoing image
        /// receives the source of the more opaque image, and its fade-out starts from that opacity.
        /// Example: with opacity1 0.7, opacity2 0.3 and the flag now true, image2 takes image1's
        /// source and fades out from 0.7.
        /// </summary>
        private void PrepareFadeOutTransition(double opacity1, double opacity2)
        {
            Image currentVisibleImage;
            DoubleAnimationUsingKeyFrames doubleAnimationUsingKeyFrames = (DoubleAnimationUsingKeyFrames)m_StbFadeOut.Children[0];
            DoubleKeyFrame doubleKeyFrame = doubleAnimationUsingKeyFrames.KeyFrames[1];

            doubleKeyFrame.KeyTime = KeyTime.FromTimeSpan(this.TransitionDuration);
            if (m_FirstImageActive)
            {
                currentVisibleImage = m_BackgroundImage2;
                Storyboard.SetTarget(doubleAnimationUsingKeyFrames, currentVisibleImage);
            }
            else
            {
                currentVisibleImage = m_BackgroundImage1;
                Storyboard.SetTarget(doubleAnimationUsingKeyFrames, currentVisibleImage);
            }
            if (m_BackgroundImage1.Source != null && m_BackgroundImage2.Source != null)
            {
                if (opacity1 > opacity2)
                {
                    currentVisibleImage.Source = m_BackgroundImage1.Source;
                    DoubleKeyFrame doubleKeyFrame2 = doubleAnimationUsingKeyFrames.KeyFrames[0];
                    doubleKeyFrame2.Value = opacity1;
                }
                else
                {
                    currentVisibleImage.Source = m_BackgroundImage2.Source;
                    DoubleKeyFrame doubleKeyFrame2 = doubleAnimationUsingKeyFrames.KeyFrames[0];
                    doubleKeyFrame2.Value = opacity2;
                }
            }
        }

        /// <summary>
        /// The flag is flipped first so that both Prepare methods see the new active image.
        /// Opacities are read before the storyboards are stopped, so an interrupted fade resumes
        /// from the values shown at that moment.
        /// </summary>
        private void StartAnimation()
        {
            // Returns while the template has not been applied.
            if (this.m_StbFadeIn == null || this.m_StbFadeOut == null)
            {
                return;
            }
            m_FirstImageActive = !m_FirstImageActive;
            double opacity1 = this.m_BackgroundImage1.Opacity;
            double opacity2 = this.m_BackgroundImage2.Opacity;
            this.m_StbFadeIn.Stop();
            this.m_StbFadeOut.Stop();
            this.PrepareFadeOutTransition(opacity1, opacity2);
            this.PrepareFadeInTransition();
            if (m_FirstImageActive)
            {
                // The new bitmap is set only after PrepareFadeOutTransition. Otherwise, copying
                // image1's source into image2 would copy the new picture instead of the old one.
                this.m_BackgroundImage1.Source = new BitmapImage(this.ImageSourceUri);
            }
            else
            {
                this.m_BackgroundImage2.Source = new BitmapImage(this.ImageSourceUri);
            }
            this.m_StbFadeIn.Begin();
            this.m_StbFadeOut.Begin();
        }

        #endregion Methods
    }
}
