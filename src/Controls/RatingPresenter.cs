/*
 * Shows a score as five star images scaled against MaxRate, plus a template button that raises
 * Rate. Every property change ends in the three-argument FillStars, which shows MyRate when it is
 * above zero and Rating otherwise. A negative score hides the stars and shows a localized
 * no-rating text. The template parts are looked up in OnApplyTemplate, and until then FillStars
 * does nothing because m_Images is still null. Setting MyRate turns CanRate off, and the Rated*
 * images replace the plain ones whenever MyRate is zero or more.
 */
namespace Ellaza.Framework.Common.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Imaging;
    using Ellaza.Framework.Common.Localization;

    public class RatingPresenter : Control
    {
        private const string CAN_RATE_PROPERTY_NAME = "CanRate";

        private const string EMPTY_STAR_URI_PROPERTY_NAME = "EmptyStarUri";

        private const string FILLED_STAR_URI_PROPERTY_NAME = "FilledStarUri";

        private const string HALF_FILLED_STAR_URI_PROPERTY_NAME = "HalfFilledStarUri";

        /// <summary>
        /// Denominator of the star scale: with this default a score of 10 or more fills all five
        /// stars.
        /// </summary>
        private const double MAX_RATE_DEFAULT_VALUE = 10;

        private const string MAX_RATE_PROPERTY_NAME = "MaxRate";

        private const string MY_RATE_PROPERTY_NAME = "MyRate";

        private const string RATED_FILLED_STAR_URI_PROPERTY_NAME = "RatedFilledStarUri";

        private const string RATED_HALF_FILLED_STAR_URI_PROPERTY_NAME = "RatedHalfFilledStarUri";

        private const string RATING_PROPERTY_NAME = "Rating";

        /// <summary>
        /// FillStars indexes all five positions of m_Images, so the template is expected to supply
        /// every part from image1 to image5.
        /// </summary>
        private const int STARS_COUNT = 5;

        /// <summary>
        /// Star images in template order; null until OnApplyTemplate, which FillStars treats as
        /// "not ready yet".
        /// </summary>
        private List<Image> m_Images;

        /// <summary>
        /// The template's "btnRate" button; may be null, and then CanRate changes only redraw the
        /// stars.
        /// </summary>
        private Button m_Rate;

        /// <summary>
        /// Holds the no-rating text; FillStars writes to it without a null check once the images
        /// exist.
        /// </summary>
        private TextBlock m_TxtNull;

        public static readonly DependencyProperty CanRateProperty;

        public static readonly DependencyProperty EmptyStarUriProperty;

        public static readonly DependencyProperty FilledStarUriProperty;

        public static readonly DependencyProperty HalfFilledStarUriProperty;

        public static readonly DependencyProperty MaxRateProperty;

        public static readonly DependencyProperty MyRateProperty;

        public static readonly DependencyProperty RatedFilledStarUriProperty;

        public static readonly DependencyProperty RatedHalfFilledStarUriProperty;

        public static readonly DependencyProperty RatingProperty;

        /// <summary>
        /// The Rated* URI properties reuse the plain handlers, since any URI change just redraws.
        /// MyRate and Rating default to -1, so an untouched control shows the no-rating text.
        /// </summary>
        static RatingPresenter()
        {
            CanRateProperty = DependencyProperty.Register(CAN_RATE_PROPERTY_NAME, typeof(bool), typeof(RatingPresenter), new PropertyMetadata(false, OnCanRatePropertyChanged));
            EmptyStarUriProperty = DependencyProperty.Register(EMPTY_STAR_URI_PROPERTY_NAME, typeof(Uri), typeof(RatingPresenter), new PropertyMetadata(null, OnEmptyStarUriPropertyChanged));
            FilledStarUriProperty = DependencyProperty.Register(FILLED_STAR_URI_PROPERTY_NAME, typeof(Uri), typeof(RatingPresenter), new PropertyMetadata(null, OnFilledStarUriPropertyChanged));
            HalfFilledStarUriProperty = DependencyProperty.Register(HALF_FILLED_STAR_URI_PROPERTY_NAME, typeof(Uri), typeof(RatingPresenter), new PropertyMetadata(null, OnHalfFilledStarUriPropertyChanged));
            MaxRateProperty = DependencyProperty.Register(MAX_RATE_PROPERTY_NAME, typeof(double), typeof(RatingPresenter), new PropertyMetadata(MAX_RATE_DEFAULT_VALUE, OnMaxRatePropertyChanged));
            // -1 marks "no own rating": FillStars uses MyRate >= 0 to pick the Rated* images and
            // MyRate > 0 to pick the score.
            MyRateProperty = DependencyProperty.Register(MY_RATE_PROPERTY_NAME, typeof(double), typeof(RatingPresenter), new PropertyMetadata(-1d, OnMyRatePropertyChanged));
            RatedFilledStarUriProperty = DependencyProperty.Register(RATED_FILLED_STAR_URI_PROPERTY_NAME, typeof(Uri), typeof(RatingPresenter), new PropertyMetadata(null, OnFilledStarUriPropertyChanged));
            RatedHalfFilledStarUriProperty = DependencyProperty.Register(RATED_HALF_FILLED_STAR_URI_PROPERTY_NAME, typeof(Uri), typeof(RatingPresenter), new PropertyMetadata(null, OnHalfFilledStarUriPropertyChanged));
            RatingProperty = DependencyProperty.Register(RATING_PROPERTY_NAME, typeof(double), typeof(RatingPresenter), new PropertyMetadata(-1d, OnRatingPropertyChanged));
        }

        public RatingPresenter()
        {
            this.DefaultStyleKey = typeof(RatingPresenter);
        }
        
        public bool CanRate
        {
            get { return (bool)GetValue(CanRateProperty); }
            set { this.SetValue(CanRateProperty, value); }
        }

        public Uri EmptyStarUri
        {
            get { return (Uri)GetValue(EmptyStarUriProperty); }
            set { this.SetValue(EmptyStarUriProperty, value); }
        }

        public Uri FilledStarUri
        {
            get { return (Uri)GetValue(FilledStarUriProperty); }
            set { this.SetValue(FilledStarUriProperty, value); }
        }

        public Uri HalfFilledStarUri
        {
            get { return (Uri)GetValue(HalfFilledStarUriProperty); }
            set { this.SetValue(HalfFilledStarUriProperty, value); }
        }

        public double MaxRate
        {
            get { return (double)GetValue(MaxRateProperty); }
            set { this.SetValue(MaxRateProperty, value); }
        }

        public double MyRate
        {
            get { return (double)GetValue(MyRateProperty); }
            set { this.SetValue(MyRateProperty, value); }
        }

        public Uri RatedFilledStarUri
        {
            get { return (Uri)GetValue(RatedFilledStarUriProperty); }
            set { this.SetValue(RatedFilledStarUriProperty, value); }
        }

        public Uri RatedHalfFilledStarUri
        {
            get { return (Uri)GetValue(RatedHalfFilledStarUriProperty); }
            set { this.SetValue(RatedHalfFilledStarUriProperty, value); }
        }

        public double Rating
        {
            get { return (double)GetValue(RatingProperty); }
            set { this.SetValue(RatingProperty, value); }
        }

        /// <summary>
        /// Raised by a click on the template button, and only while CanRate is true.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "El evento es estándar y no cumple el estándar .NET.")]
        public event EventHandler Rate;

        private static void OnCanRatePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RatingPresenter thisControl = (RatingPresenter)dependencyObject;

            thisControl.OnCanRatePropertyChanged((bool)e.NewValue);
        }

        private static void OnEmptyStarUriPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RatingPresenter thisControl = (RatingPresenter)dependencyObject;

            thisControl.FillStars();
        }

        private static void OnFilledStarUriPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RatingPresenter thisControl = (RatingPresenter)dependencyObject;

            thisControl.FillStars();
        }

        private static void OnHalfFilledStarUriPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RatingPresenter thisControl = (RatingPresenter)dependencyObject;

            thisControl.FillStars();
        }

        /// <summary>
        /// Chooses the score as FillStars() does but passes the new maximum straight from the event
        /// args. With MyRate 0, Rating is the score yet the Rated* images are drawn, because the
        /// two tests differ (&gt; 0 versus &gt;= 0).
        /// </summary>
        private static void OnMaxRatePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RatingPresenter thisControl = (RatingPresenter)dependencyObject;

            thisControl.FillStars(thisControl.MyRate > 0 ? thisControl.MyRate : thisControl.Rating, thisControl.MyRate >= 0, (double)e.NewValue);
        }

        /// <summary>
        /// Any MyRate change switches rating off first. If CanRate was true, that call itself
        /// redraws through OnCanRatePropertyChanged before the redraw below. A MyRate of zero or
        /// less falls back to showing Rating.
        /// </summary>
        private static void OnMyRatePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RatingPresenter thisControl = (RatingPresenter)dependencyObject;

            if (e.NewValue != null)
            {
                thisControl.CanRate = false;
                double newValue = (double)e.NewValue;

                thisControl.FillStars(newValue > 0 ? newValue : thisControl.Rating);
            }
        }

        private static void OnRatingPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            RatingPresenter thisControl = (RatingPresenter)dependencyObject;

            // A new Rating shows only while MyRate is not positive; otherwise the own rating stays
            // on screen.
            thisControl.FillStars(thisControl.MyRate > 0 ? thisControl.MyRate : (double)e.NewValue);
        }

        /// <summary>
        /// Raises Rate with the given args; does nothing when no handler is subscribed.
        /// </summary>
        protected virtual void OnRate(EventArgs e)
        {
            if (this.Rate != null)
            {
                this.Rate(this, e);
            }
        }

        /// <summary>
        /// Syncs the button with the current CanRate value; OnApplyTemplate uses it once the button
        /// has been found.
        /// </summary>
        private void OnCanRatePropertyChanged()
        {
            this.OnCanRatePropertyChanged(this.CanRate);
        }

        /// <summary>
        /// Enables the button and attaches the click handler when rating is allowed, or detaches it
        /// when not. It always ends with a redraw.
        /// </summary>
        private void OnCanRatePropertyChanged(bool canRate)
        {
            if (m_Rate != null)
            {
                m_Rate.IsEnabled = canRate;

                if (canRate)
                {
                    m_Rate.Click += new RoutedEventHandler(this.rate_Click);
                }
                else
                {
                    m_Rate.Click -= new RoutedEventHandler(this.rate_Click);
                }
            }

            FillStars();
        }

        /// <summary>
        /// Rechecks CanRate so a click counts only while rating is allowed.
        /// </summary>
        private void rate_Click(object sender, RoutedEventArgs e)
        {
            if (this.CanRate)
            {
                this.OnRate(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Rebuilds the image list on every template application. Missing image parts are skipped,
        /// then the button is synced and the stars are drawn.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            m_Images = new List<Image>(STARS_COUNT);

            m_TxtNull = this.GetTemplateChild("txtNull") as TextBlock;

            for (int i = 1; i <= STARS_COUNT; i++)
            {
                Image image = this.GetTemplateChild(string.Format("image{0}", i)) as Image;
                
                if (image != null)
                {
                    image.Source = new BitmapImage(EmptyStarUri);
                    m_Images.Add(image);
                }
            }

            m_Rate = this.GetTemplateChild("btnRate") as Button;

            OnCanRatePropertyChanged();

            FillStars();
        }

        /// <summary>
        /// Shows the own rating when it is positive, otherwise the public Rating.
        /// </summary>
        private void FillStars()
        {
            FillStars(MyRate > 0 ? MyRate : Rating);
        }

        /// <summary>
        /// Uses the current MaxRate and picks the Rated* images whenever MyRate is zero or more.
        /// </summary>
        private void FillStars(double ratingValue)
        {
            FillStars(ratingValue, MyRate >= 0, MaxRate);
        }

        /// <summary>
        /// Lays out the five stars for one score: whole stars filled, then at most one half star,
        /// then empty stars. A negative score hides everything instead.
        /// </summary>
        private void FillStars(double ratingValue, bool myRateHasValue, double maxRate)
        {
            if (m_Images != null)
            {
                int i;

                // A negative score means "no rating": all five stars are made transparent rather
                // than removed, so the layout keeps its size.
                if (ratingValue < 0)
                {
                    for (i = 0; i < STARS_COUNT; i++)
                    {
                        m_Images[i].Source = new BitmapImage(EmptyStarUri);
                        m_Images[i].Opacity = 0;
                    }

                    m_TxtNull.Visibility = Visibility.Visible;
                    m_TxtNull.Text = CmnLocalizedResources.Instance.GetString("RatingPresenter_NoRating_Text");
                }
                else
                {
                    // Scales the score to five stars. With maxRate 10 a score of 7 gives 3.5:
                    // three full stars, one half star, one empty. A score above maxRate fills all
                    // five.
                    double adjustedRating = Math.Min(ratingValue / maxRate * STARS_COUNT, STARS_COUNT);

                    m_TxtNull.Visibility = Visibility.Collapsed;
                    m_TxtNull.Text = string.Empty;

                    // Whole stars: with maxRate 10 and a score of 6 the scaled value is 3, so
                    // positions 1 to 3 are filled and the next loop empties 4 and 5. With maxRate
                    // 0 and a positive score the division gives infinity, Math.Min caps it at 5,
                    // and all five stars are filled.
                    for (i = 1; i <= (int)adjustedRating; i++)
                    {
                        m_Images[i - 1].Source = new BitmapImage(myRateHasValue ? RatedFilledStarUri : FilledStarUri);
                        m_Images[i - 1].Opacity = 1;
                    }

                    // The fraction is the same on every pass, so this flag limits the half star to
                    // the first unfilled position. A score of 9 out of 10 scales to 4.5, which
                    // gives four full stars and a half fifth.
                    bool halfFilledStarPainted = false;

                    for (int j = (int)adjustedRating + 1; j <= STARS_COUNT; j++)
                    {
                        m_Images[j - 1].Opacity = 1;

                        // A fraction below .5 rounds down: 8.4 out of 10 scales to 4.2, which
                        // leaves the fifth star empty.
                        if (adjustedRating - (int)adjustedRating >= .5 && !halfFilledStarPainted)
                        {
                            halfFilledStarPainted = true;
                            m_Images[j - 1].Source = new BitmapImage(myRateHasValue ? RatedHalfFilledStarUri : HalfFilledStarUri);
                        }
                        else
                        {
                            m_Images[j - 1].Source = new BitmapImage(EmptyStarUri);
                        }
                    }
                }
            }
        }
    }
}
