using System;
using Ellaza.Framework.Common.Behaviors.Base;
using Ellaza.Framework.Common.Helpers;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Ellaza.Framework.Common.EventArguments;

namespace Ellaza.Framework.Common.Behaviors
{
    /// <summary>
    /// Behavior for checking if association object is visible
    /// </summary>
    public class ScrollableItemVisibilityBehavior : Behavior<FrameworkElement>
    {
        private const string IS_ITEM_VISIBLE_PROPERTY_NAME = "IsItemVisible";
        /// <summary>
        /// Default width, in pixels, that an item's visible part must nearly reach to count as
        /// visible even when it is not fully inside the viewport.
        /// </summary>
        private const double VIEWPORT_WIDTH_DEFAULT = 1366;
        private const string VIEWPORT_WIDTH_PROPERTY_NAME = "ViewportWidth";

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty IsItemVisibleProperty =
            DependencyProperty.Register(IS_ITEM_VISIBLE_PROPERTY_NAME, typeof (bool), typeof (ScrollableItemVisibilityBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Dependency property
        /// </summary>
        public static readonly DependencyProperty ViewportWidthProperty =
            DependencyProperty.Register(VIEWPORT_WIDTH_PROPERTY_NAME, typeof(double), typeof(ScrollableItemVisibilityBehavior), new PropertyMetadata(VIEWPORT_WIDTH_DEFAULT));

        private ScrollViewer m_ScrollViewer;
        private SemanticZoom m_SemanticZoom;

        /// <summary>
        /// When false, scroll and zoom notifications are ignored, but the Loaded handler still runs
        /// its forced refresh.
        /// </summary>
        internal bool IsEnabled { get; set; }

        /// <summary>
        /// Get IsItemVisible value
        /// </summary>
        public bool IsItemVisible
        {
            get { return (bool) GetValue(IsItemVisibleProperty); }
            set { SetValue(IsItemVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets viewport width for line pane - used to determine item visibility
        /// </summary>
        public double ViewportWidth 
        { 
            get { return (double)GetValue(ViewportWidthProperty); } 
            set { SetValue(ViewportWidthProperty, value); } 
        }

        /// <summary>
        /// Raised when IsItemVisible changes
        /// </summary>
        public event EventHandler<FrameworkElementEventArgs> IsItemVisibleChanged = delegate { };

        /// <summary>
        /// Raised when item changed from visible to not visible
        /// </summary>
        public event EventHandler<FrameworkElementEventArgs> ItemChangedToNotVisible = delegate { };

        /// <summary>
        /// Raised when item changed from not visible to visible
        /// </summary>
        public event EventHandler<FrameworkElementEventArgs> ItemChangedToVisible = delegate { };

        /// <summary>
        /// Default .ctor
        /// </summary>
        public ScrollableItemVisibilityBehavior()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// Raises IsItemVisibleChanged event
        /// </summary>
        protected virtual void OnIsItemVisibleChanged(FrameworkElementEventArgs e)
        { IsItemVisibleChanged(this, e); }

        /// <summary>
        /// Raises ItemChangedToNotVisible event
        /// </summary>
        protected virtual void OnItemChangedToNotVisible(FrameworkElementEventArgs e)
        { ItemChangedToNotVisible(this, e); }

        /// <summary>
        /// Raises ItemChangedToVisible event
        /// </summary>
        protected virtual void OnItemChangedToVisible(FrameworkElementEventArgs e)
        { ItemChangedToVisible(this, e); }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Associated object loaded, here we can get ScrollViewer parent
            if (m_ScrollViewer == null)
            {
                // The parent ScrollViewer can only be found after Loaded, once the element is in
                // the visual tree. If none is found, HandleScrollChanged below checks nothing.
                m_ScrollViewer = ControlsHelper.GetVisualParent<ScrollViewer>(AssociatedObject);

                // Subscribe to ScrollViewers event
                if (m_ScrollViewer != null)
                {
                    m_ScrollViewer.ViewChanged += ScrollViewer_ViewChanged;
                }
            }

            // Looking for SemanticZoom to subscribe on its change
            if (m_SemanticZoom == null)
            {
                // Zoom changes do not raise ViewChanged on the inner ScrollViewer, so the
                // zoomed-in view is re-checked when a SemanticZoom switch completes.
                m_SemanticZoom = ControlsHelper.GetVisualParent<SemanticZoom>(AssociatedObject);

                if (m_SemanticZoom != null)
                {
                    m_SemanticZoom.ViewChangeCompleted += SemanticZoom_ViewChangeCompleted;
                }
            }

            // Forces the events after each load, even when IsItemVisible did not change, so
            // listeners get the initial state.
            HandleScrollChanged(true);    
        }

        private void ScrollViewer_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            if (!IsEnabled) return;

            HandleScrollChanged();
        }

        private void SemanticZoom_ViewChangeCompleted(object sender, SemanticZoomViewChangedEventArgs e)
        {
            if (!IsEnabled) return;

            // The zoomed-out view hides this item's list, so only a return to the zoomed-in view
            // triggers a check.
            if (m_SemanticZoom.IsZoomedInViewActive)
            {
                HandleScrollChanged();
            }
        }

        /// <summary>
        /// OnAttached method called when Behavior linked with object
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // We subscribe to loaded event form associated item
            if (m_ScrollViewer == null)
            {
                // The scroll viewer and zoom handlers are attached on Loaded and removed on
                // detaching; removing first keeps one Loaded subscription across re-attaches.
                AssociatedObject.Loaded -= AssociatedObject_Loaded;
                AssociatedObject.Loaded += AssociatedObject_Loaded;
            }
        }

        /// <summary>
        /// Unhooks from the ScrollViewer and SemanticZoom, which outlive the item; the next Loaded
        /// finds them again.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (m_ScrollViewer != null)
            {
                m_ScrollViewer.ViewChanged -= ScrollViewer_ViewChanged;
                m_ScrollViewer = null;
            }

            if (m_SemanticZoom != null)
            {
                m_SemanticZoom.ViewChangeCompleted -= SemanticZoom_ViewChangeCompleted;
                m_SemanticZoom = null;
            }
        }

        /// <summary>
        /// Method determine if new visible item is visible
        /// </summary>
        protected bool IsItemFullyVisible(FrameworkElement child, FrameworkElement scrollViewer)
        {
            // Maps the child's bounds into scroll-viewer coordinates. This throws if the child is
            // not in the same visual tree.
            var transform = child.TransformToVisual(scrollViewer);
            var renderRectangle = transform.TransformBounds(new Rect(new Point(0, 0), child.RenderSize));
            var viewportRectangle = new Rect(new Point(0, 0), scrollViewer.RenderSize);

            // Intersect turns viewportRectangle into the visible part of the child, or Rect.Empty
            // if they do not overlap.
            viewportRectangle.Intersect(renderRectangle);

            // Visible if wholly inside the viewport, or if the visible slice is at least
            // ViewportWidth - 1 wide. With the default 1366, a slice 1365 pixels wide counts.
            return  (viewportRectangle.Equals(renderRectangle) || viewportRectangle.Width >= ViewportWidth - 1);
                       
        }

        /// <summary>
        /// Handle scrolled event from ScrollViewer and decide if item is visible
        /// </summary>
        /// <param name="forceRefresh">forces refresh of visibility</param>
        private void HandleScrollChanged(bool forceRefresh = false)
        {
            // Without a ScrollViewer, while zoomed, or while the item is hidden, the check is
            // skipped and IsItemVisible keeps its last value.
            if (m_ScrollViewer == null || !m_ScrollViewer.ZoomFactor.Equals(1) || AssociatedObject.Visibility != Visibility.Visible)
            {
                return;
            }

            // Keeps the previous value so events fire only on a real transition, unless
            // forceRefresh is set.
            var wasItemVisible = IsItemVisible;

            // Here we check if item is fully visible in ScrollViewer
            if (IsItemFullyVisible(AssociatedObject, m_ScrollViewer))
            {
                IsItemVisible = true;
            }
            else
            {
                IsItemVisible = false;
            }

            if (wasItemVisible != IsItemVisible || forceRefresh)
            {
                // If item is not visible we should not raise any event
                if (AssociatedObject.Visibility == Visibility.Visible)
                {
                    // The general change event is raised first, then the event for the specific
                    // direction.
                    OnIsItemVisibleChanged(new FrameworkElementEventArgs(AssociatedObject));

                    if (IsItemVisible)
                    {
                        OnItemChangedToVisible(new FrameworkElementEventArgs(AssociatedObject));
                    }
                    else
                    {
                        OnItemChangedToNotVisible(new FrameworkElementEventArgs(AssociatedObject));
                    }
                }
            }
        }
    }
}
