/*
 * Hosts content under a tappable header and, inside a parent ScrollViewer, takes part in a
 * zoom-out / tap-to-zoom-in cycle. When the parent's ZoomFactor drops below 1, ViewChanged shows a
 * zoom rectangle over the item and pauses a visibility-tracking behavior. Hovering that rectangle
 * plays a fade-in storyboard, and tapping it zooms the viewer back to 1. The next ViewChanged at
 * full zoom hides the overlay; if the return came from a tap, it scrolls this item near the
 * viewer's left edge and raises ScrolledToItem. The m_IsZoomOut and m_IsTapped flags carry this
 * state between handlers, and every handler relies on parts that OnApplyTemplate looks up.
 */
using Ellaza.Framework.Common.Behaviors;
using Ellaza.Framework.Common.Behaviors.Base;
using Ellaza.Framework.Common.EventArguments;
using Ellaza.Framework.Common.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;

namespace Ellaza.Framework.Common.Controls
{
    public class PageItemContainer : ContentControl
    {
        //--------------------------------------------------------------------
        // Fields (private)
        //--------------------------------------------------------------------
        private const string HEADER_BACKGROUND_PROPERTY_NAME = "HeaderBackground";
        private const string HEADER_TEXT_STYLE_PROPERTY_NAME = "HeaderTextStyle";
        private const string TEXT_PROPERTY_NAME = "Text";
        private const string ZOOM_BACKGROUND_PROPERTY_NAME = "ZoomBackground";
        /// <summary>
        /// Hover storyboard taken from the root grid's resources; it plays when the pointer enters
        /// the zoom rectangle and is stopped, with the background opacity zeroed, when the pointer
        /// leaves.
        /// </summary>
        private Storyboard m_BackgroundZoomFadeIn;
        /// <summary>
        /// Set by a tap on the zoom rectangle and cleared by every ViewChanged below zoom 1; it is
        /// read on the return to full zoom to decide whether to scroll to this item.
        /// </summary>
        private bool m_IsTapped;        
        /// <summary>
        /// True while the parent is zoomed out, so that the reset work at full zoom runs once per
        /// transition rather than on every ViewChanged.
        /// </summary>
        private bool m_IsZoomOut;
        /// <summary>
        /// Nearest ScrollViewer ancestor; when there is none, no zoom or pointer handlers are
        /// attached.
        /// </summary>
        private ScrollViewer m_ScrollViewerParent;
        /// <summary>
        /// Optional storyboard whose first child is retargeted at the parent viewer; ScrollToItem
        /// skips it when it is absent.
        /// </summary>
        private Storyboard m_ScrollViewerZoomIn;
        private ScrollableItemVisibilityBehavior m_ScrollableItemVisibilityBehavior;
        private TextBlock m_TxbHeader;
        private Rectangle m_ZoomBackground;
        private Rectangle m_ZoomRectangle;
        //--------------------------------------------------------------------
        // Events (published)
        //--------------------------------------------------------------------
        public event EventHandler HeaderTapped;
        /// <summary>
        /// Raised both when the behavior reports the item became visible and after ScrollToItem,
        /// with the element in the arguments.
        /// </summary>
        public event EventHandler<FrameworkElementEventArgs> ScrolledToItem;
                
        //--------------------------------------------------------------------
        // Constructors
        //--------------------------------------------------------------------        
        public PageItemContainer()
        {
            this.DefaultStyleKey = typeof(PageItemContainer);

            this.HorizontalContentAlignment = Windows.UI.Xaml.HorizontalAlignment.Stretch;
            this.VerticalContentAlignment = Windows.UI.Xaml.VerticalAlignment.Stretch;
        }

        //--------------------------------------------------------------------
        // Properties (public)
        //--------------------------------------------------------------------
        /// <summary>
        /// HeaderBackgroundProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register(HEADER_BACKGROUND_PROPERTY_NAME, typeof(Brush), typeof(PageItemContainer), null);

        /// <summary>
        /// HeaderTextStyleProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty HeaderTextStyleProperty =
            DependencyProperty.Register(HEADER_TEXT_STYLE_PROPERTY_NAME, typeof(Style), typeof(PageItemContainer), null);

        /// <summary>
        /// TextProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(TEXT_PROPERTY_NAME, typeof(string), typeof(PageItemContainer), null);

        /// <summary>
        /// ZoomBackgroundProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty ZoomBackgroundProperty =
            DependencyProperty.Register(ZOOM_BACKGROUND_PROPERTY_NAME, typeof(Brush), typeof(PageItemContainer), null);
        
        /// <summary>
        /// Gets or sets the header background.
        /// </summary>
        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public Style HeaderTextStyle
        {
            get { return (Style)GetValue(HeaderTextStyleProperty); }
            set { SetValue(HeaderTextStyleProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Brush ZoomBackground
        {
            get { return (Brush)GetValue(ZoomBackgroundProperty); }
            set { SetValue(ZoomBackgroundProperty, value); }
        }
        
        //--------------------------------------------------------------------
        // Methods (protected)
        //--------------------------------------------------------------------
        protected virtual void OnHeaderTapped(EventArgs e)
        {
            if (this.HeaderTapped != null)
            {
                this.HeaderTapped(this, e);
            }
        }

        protected virtual void OnScrolledToItem(FrameworkElementEventArgs e)
        {
            if (this.ScrolledToItem != null)
            {
                this.ScrolledToItem(this, e);
            }
        }

        //--------------------------------------------------------------------
        // Methods (private)
        //--------------------------------------------------------------------                
        private async void ScrollViewerParent_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {

            // Any factor below 1 counts as zoomed out, so each such event re-shows the overlay and
            // keeps tracking off. For example, a factor of 0.5 shows the rectangle, while 1.0
            // falls through to the branch below.
            if (m_ScrollViewerParent.ZoomFactor < 1)
            {
                m_IsTapped = false;
                m_IsZoomOut = true;
                m_ZoomRectangle.Visibility = Windows.UI.Xaml.Visibility.Visible;

                m_ScrollableItemVisibilityBehavior.IsEnabled = false;
            }
            else if (m_IsZoomOut)
            {
                // Clearing the flag first means later full-zoom ViewChanged events skip this
                // branch until the next zoom-out.
                m_IsZoomOut = false;
                m_ZoomRectangle.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                m_BackgroundZoomFadeIn.Stop();
                m_ZoomBackground.Opacity = 0;

                // Only a zoom-in started by tapping this item's rectangle scrolls to it; a zoom-in
                // made any other way just restores the view.
                if (m_IsTapped)
                {
                    ScrollToItem();
                }

                // Waits half a second before re-enabling visibility tracking, so the scroll that
                // follows the zoom-in does not report items passing by; a zoom-out in that time
                // keeps it paused.
                await Task.Delay(500);

                m_ScrollableItemVisibilityBehavior.IsEnabled = !m_IsZoomOut;
            }

        }

        /// <summary>
        /// Forwards the behavior's notification, so subscribers get one event both for scrolling
        /// past an item and for tapping into one.
        /// </summary>
        private void ScrollableItemVisibilityBehavior_ItemChangedToVisible(object sender, FrameworkElementEventArgs e)
        {
            OnScrolledToItem(e);
        }

        private void TxbHeader_Tapped(object sender, TappedRoutedEventArgs e)
        {
            OnHeaderTapped(EventArgs.Empty);
        }

        /// <summary>
        /// Losing pointer capture is handled like leaving, so the hover background does not stay
        /// lit.
        /// </summary>
        private void ZoomRectangle_PointerCaptureLost(object sender, PointerRoutedEventArgs e)
        {
            HandlePointerExited();
        }

        private void ZoomRectangle_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
            m_BackgroundZoomFadeIn.Begin();
        }

        private void ZoomRectangle_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            HandlePointerExited();
        }

        private void ZoomRectangle_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // The flag is set before the zoom call so that the following ViewChanged at full zoom
            // sees it.
            m_IsTapped = true;
            m_ScrollViewerParent.ZoomToFactor(1);
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Template parts are found by name; the zoom rectangle and background are then used
            // without null checks by the handlers.
            m_TxbHeader = (TextBlock)this.GetTemplateChild("TxbHeader");
            m_ZoomBackground = (Rectangle)GetTemplateChild("zoomBackground");
            m_ZoomRectangle = (Rectangle)GetTemplateChild("zoomRectangle");

            Grid grdRoot = (Grid)GetTemplateChild("Root");

            // Unlike the zoom-in storyboard, this one is read without a ContainsKey check, so the
            // root grid's resources must define it.
            m_BackgroundZoomFadeIn = (Storyboard)grdRoot.Resources["StbPageItemContainerZoomOutPointerOver"];

            if (grdRoot.Resources.ContainsKey("StbPageItemContainerZoomIn"))
            {
                m_ScrollViewerZoomIn = (Storyboard)grdRoot.Resources["StbPageItemContainerZoomIn"];
            }

            m_ScrollViewerParent = ControlsHelper.GetVisualParent<ScrollViewer>(this);

            if (m_ScrollViewerParent != null)
            {
                // Removing first keeps one subscription when the template is applied again.
                m_ScrollViewerParent.ViewChanged -= ScrollViewerParent_ViewChanged;
                m_ScrollViewerParent.ViewChanged += ScrollViewerParent_ViewChanged;
                // Pointer and tap handlers are wired only when a parent viewer exists, because the
                // tap handler calls ZoomToFactor on it.
                m_ZoomRectangle.PointerEntered += ZoomRectangle_PointerEntered;
                m_ZoomRectangle.PointerExited += ZoomRectangle_PointerExited;
                m_ZoomRectangle.PointerCaptureLost += ZoomRectangle_PointerCaptureLost;
                m_ZoomRectangle.Tapped += ZoomRectangle_Tapped;

                if (m_ScrollViewerZoomIn != null)
                {
                    // Points the storyboard's first animation at the viewer itself, so the
                    // template can animate an element outside the control.
                    Storyboard.SetTarget(m_ScrollViewerZoomIn.Children[0], m_ScrollViewerParent);
                }
            }

            // One behavior serves the control however often the template is applied; the header
            // Tapped handler goes on each new header.
            if (m_ScrollableItemVisibilityBehavior == null)
            {
                ObservableCollection<Behavior> behaviorCollection = Interaction.GetBehaviors(this);
                m_ScrollableItemVisibilityBehavior = new ScrollableItemVisibilityBehavior();
                behaviorCollection.Add(m_ScrollableItemVisibilityBehavior);
                m_ScrollableItemVisibilityBehavior.ItemChangedToVisible += ScrollableItemVisibilityBehavior_ItemChangedToVisible;
            }

            // A header tap raises HeaderTapped.
            this.m_TxbHeader.Tapped += TxbHeader_Tapped;
        }

        /// <summary>
        /// Shared by pointer exit and capture loss: it halts the fade-in and hides the hover
        /// background.
        /// </summary>
        private void HandlePointerExited()
        {
            m_BackgroundZoomFadeIn.Stop();
            m_ZoomBackground.Opacity = 0;
        }

        /// <summary>
        /// Runs as async void; the ViewChanged handler does not await it and goes on to its own
        /// delay.
        /// </summary>
        private async void ScrollToItem()
        {
            if (m_ScrollViewerZoomIn != null)
            {
                m_ScrollViewerZoomIn.Begin();
            }

            // Measures this control's position only after a 100 ms pause, not right after starting
            // the zoom-in.
            await Task.Delay(100);

            GeneralTransform transform = this.TransformToVisual(m_ScrollViewerParent);
            Windows.Foundation.Point point = transform.TransformPoint(new Windows.Foundation.Point(0, 0));
            // Point is this control's top-left corner in viewer coordinates. For example, with an
            // offset of 300 and point.X of 250, the new offset is 540, which leaves the item 10
            // pixels from the viewer's left edge.
            m_ScrollViewerParent.ScrollToHorizontalOffset(m_ScrollViewerParent.HorizontalOffset + point.X - 10);

            // Raised right after the scroll request, so subscribers learn which item was chosen.
            OnScrolledToItem(new FrameworkElementEventArgs(this));
        }
    }
}
