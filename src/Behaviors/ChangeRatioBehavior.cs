/*
 * Keeps the attached element in proportion to a 1366×768 design screen as the window changes
 * shape, and gives it a fixed 320-pixel width in snapped view. On attach it subscribes to the
 * element's and the window's SizeChanged. Each window resize re-arms a one-shot element
 * SizeChanged handler, which applies the full-screen or snapped sizing according to
 * ApplicationView.Value. Detaching records the view state, so re-attaching after the view left
 * snapped restores full sizing and moves the parent Page and Frame to the "Full" visual state.
 * ViewChangedToFull or ViewChangedToSnapped is raised before each resize.
 */
using System;
using Ellaza.Framework.Common.Behaviors.Base;
using Ellaza.Framework.Common.Helpers;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Ellaza.Framework.Common.Behaviors
{
    /// <summary>
    /// Allows the maintenance of the visual integrity when an application changes its view (Full screen | Snapped) setting it's size in real proportion to the
    /// size of the container.
    /// </summary>
    public class ChangeRatioBehavior : Behavior<FrameworkElement>
    {
        #region Constants and Fields

        /// <summary>
        /// Design height. It is applied unchanged in full view and is the fallback for
        /// SnappedHeight. Because the default is NaN, an unset value leaves the element auto-sized.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof (double),
                                                                                               typeof (ChangeRatioBehavior),
                                                                                               new PropertyMetadata(
                                                                                                   double.NaN));

        /// <summary>
        /// When false, window resizes leave the element's width as it is until the one-shot
        /// SizeChanged handler runs.
        /// </summary>
        public static readonly DependencyProperty ResizeOnSnappedInProperty = DependencyProperty.Register(
            "ResizeOnSnappedIn", typeof (bool), typeof (ChangeRatioBehavior), new PropertyMetadata(true));

        /// <summary>
        /// NaN means snapped view scales Height instead.
        /// </summary>
        public static readonly DependencyProperty SnappedHeightProperty = DependencyProperty.Register("SnappedHeight",
                                                                                                      typeof (double),
                                                                                                      typeof (
                                                                                                          ChangeRatioBehavior
                                                                                                          ),
                                                                                                      new PropertyMetadata
                                                                                                          (double.NaN));

        /// <summary>
        /// Width on the 1366×768 design screen; full view rescales it by the frame's aspect ratio.
        /// NaN propagates and leaves the width automatic.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof (double),
                                                                                              typeof (ChangeRatioBehavior),
                                                                                              new PropertyMetadata(
                                                                                                  double.NaN)
                                                                                                  );

        #region Screen Sizes
        /// <summary>
        /// The height that Windows defines for the application.
        /// </summary>
        private const int DESIGN_HEIGHT = 768;
        /// <summary>
        /// The width that Windows defines for the application.
        /// </summary>
        private const int DESIGN_WIDTH = 1366;
        #endregion

        #region Property Names
        private const string HEIGHT_PROPERTY_NAME = "Height";
        private const string RESIZE_ON_SNAPPED_IN_PROPERTY_NAME = "ResizeOnSnappedIn";
        private const string SNAPPED_HEIGHT_PROPERTY_NAME = "SnappedHeight";
        /// <summary>
        /// The width when the application is Snapped.
        /// </summary>
        private const int SNAPPED_IN_WIDTH = 320;
        private const string WIDTH_PROPERTY_NAME = "Width";
        #endregion

        /// <summary>
        /// Written in OnDetaching and read in OnAttached to detect that the view left snapped while
        /// the behavior was detached.
        /// </summary>
        private ApplicationViewState m_LastViewState;

        #endregion

        #region Events

        public event EventHandler ViewChangedToFull;

        public event EventHandler ViewChangedToSnapped;

        #endregion

        #region Properties

        public double Height
        {
            get { return (double) GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public bool ResizeOnSnappedIn
        {
            get { return (bool) GetValue(ResizeOnSnappedInProperty); }
            set { SetValue(ResizeOnSnappedInProperty, value); }
        }

        public double SnappedHeight
        {
            get { return (double) GetValue(SnappedHeightProperty); }
            set { SetValue(SnappedHeightProperty, value); }
        }

        public double Width
        {
            get { return (double) GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        #endregion

        #region Methods

        protected virtual void OnViewChangedToFull(EventArgs e)
        {
            if (ViewChangedToFull != null)
            {
                ViewChangedToFull(this, e);
            }
        }

        protected virtual void OnViewChangedToSnapped(EventArgs e)
        {
            if (ViewChangedToSnapped != null)
            {
                ViewChangedToSnapped(this, e);
            }
        }

        /// <summary>
        /// Unsubscribes itself first, so it fires once per subscription: once after attach, then
        /// once after each window resize.
        /// </summary>
        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
            if (ApplicationView.Value == ApplicationViewState.Snapped)
            {
                SetSnappedScreenRatio();
            }
            else
            {
                SetFullScreenRatio();
            }   
        }

        /// <summary>
        /// Removing before adding keeps at most one subscription however many resizes arrive. The
        /// width set here triggers or precedes the element SizeChanged that applies the full ratio.
        /// </summary>
        private void Window_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
            if (ApplicationView.Value == ApplicationViewState.Snapped && ResizeOnSnappedIn)
            {
                // Snapped gets the fixed width right away; the early return keeps the design Width
                // from overwriting it.
                if (ResizeOnSnappedIn)
                {
                    AssociatedObject.Width = SNAPPED_IN_WIDTH;
                }
                return;
            }

            if (ResizeOnSnappedIn)
            {
                AssociatedObject.Width = Width;
            }
        }

        /// <summary>
        /// The base class also calls this again when the element is loaded after an unload, so
        /// subscriptions are re-made on each reattach.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
            Window.Current.SizeChanged += Window_SizeChanged;
            // For example, detached while snapped and reattached in full view: the element and its
            // parent Page and Frame return to the full layout.
            if (m_LastViewState == ApplicationViewState.Snapped && ApplicationView.Value != ApplicationViewState.Snapped)
            {
                SetFullScreenRatio();
                var parentPage = AssociatedObject.GetVisualParent<Page>();
                var parentFrame = AssociatedObject.GetVisualParent<Frame>();
                if (parentPage != null)
                {
                    VisualStateManager.GoToState(parentPage, "Full", false);
                }
                if (parentFrame != null)
                {
                    VisualStateManager.GoToState(parentFrame, "Full", false);
                }
            }
            if (ApplicationView.Value == ApplicationViewState.Snapped)
            {
                SetSnappedScreenRatio();
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Recorded before the handlers are removed, so the next OnAttached can compare it with
            // the current view.
            m_LastViewState = ApplicationView.Value;
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
            Window.Current.SizeChanged -= Window_SizeChanged;
        }

        private void SetFullScreenRatio()
        {
            OnViewChangedToFull(EventArgs.Empty);
            var rootFrame = (Frame) Window.Current.Content;
            // Example: the design ratio is 1366/768 ≈ 1.779. A 1280×1024 frame has ratio 1.25, so
            // Width 1000 becomes 1000 / (1.779 / 1.25) ≈ 703. A 16:9 frame leaves Width almost
            // unchanged.
            double designRatio = (double) DESIGN_WIDTH/DESIGN_HEIGHT;
            double ratio = rootFrame.ActualWidth/rootFrame.ActualHeight;
            AssociatedObject.Width = Width/(designRatio/ratio);
            AssociatedObject.Height = Height;
        }

        private void SetSnappedScreenRatio()
        {
            OnViewChangedToSnapped(EventArgs.Empty);
            var rootFrame = (Frame) Window.Current.Content;
            double height = double.IsNaN(SnappedHeight) ? Height : SnappedHeight;
            AssociatedObject.Width = SNAPPED_IN_WIDTH;
            // Scales height by ActualHeight/768. For example, Height 600 on a 1024-pixel-high
            // frame gives 600 / 0.75 = 800.
            AssociatedObject.Height = height/(DESIGN_HEIGHT/rootFrame.ActualHeight);
        }
        #endregion
    }
}
