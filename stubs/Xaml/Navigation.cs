// Stand-in for the Windows Runtime's pages, frame navigation and scrolling
// (Windows.UI.Xaml.Controls, Windows.UI.Xaml.Navigation). Not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode
    {
        New,
        Back,
        Forward,
        Refresh
    }

    public enum NavigationCacheMode
    {
        Disabled,
        Required,
        Enabled
    }

    public sealed class NavigationEventArgs
    {
        internal NavigationEventArgs(object content, object parameter, NavigationMode navigationMode, Type sourcePageType)
        {
            Content = content;
            Parameter = parameter;
            NavigationMode = navigationMode;
            SourcePageType = sourcePageType;
        }

        public object Content { get; private set; }

        public object Parameter { get; private set; }

        public NavigationMode NavigationMode { get; private set; }

        public Type SourcePageType { get; private set; }
    }

    public sealed class NavigatingCancelEventArgs
    {
        internal NavigatingCancelEventArgs(NavigationMode navigationMode, Type sourcePageType)
        {
            NavigationMode = navigationMode;
            SourcePageType = sourcePageType;
        }

        public bool Cancel { get; set; }

        public NavigationMode NavigationMode { get; private set; }

        public Type SourcePageType { get; private set; }
    }

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);
}

namespace Windows.UI.Xaml.Controls
{
    public class Page : UserControl
    {
        public static DependencyProperty TopAppBarProperty { get; } =
            DependencyProperty.Register("TopAppBar", typeof(AppBar), typeof(Page), null);

        public static DependencyProperty BottomAppBarProperty { get; } =
            DependencyProperty.Register("BottomAppBar", typeof(AppBar), typeof(Page), null);

        public AppBar TopAppBar
        {
            get { return (AppBar)GetValue(TopAppBarProperty); }
            set { SetValue(TopAppBarProperty, value); }
        }

        public AppBar BottomAppBar
        {
            get { return (AppBar)GetValue(BottomAppBarProperty); }
            set { SetValue(BottomAppBarProperty, value); }
        }

        public Frame Frame { get; internal set; }

        public NavigationCacheMode NavigationCacheMode { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return base.VisualChildren.Concat(new UIElement[] { TopAppBar, BottomAppBar }.Where(appBar => appBar != null)); }
        }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == TopAppBarProperty || dp == BottomAppBarProperty)
            {
                Detach(oldValue);
                Attach(this, newValue);
            }
        }
    }

    /// <summary>
    /// Navigating, then the page (a new one, or the cached one when its NavigationCacheMode keeps
    /// it) gets OnNavigatedTo, then becomes the content.
    /// </summary>
    public class Frame : ContentControl
    {
        private readonly List<KeyValuePair<Type, object>> m_BackStack = new List<KeyValuePair<Type, object>>();

        private readonly Dictionary<Type, Page> m_PageCache = new Dictionary<Type, Page>();

        private KeyValuePair<Type, object>? m_Current;

        public bool CanGoBack
        {
            get { return m_BackStack.Count > 0; }
        }

        public event NavigatingCancelEventHandler Navigating;

        public bool Navigate(Type sourcePageType, object parameter)
        {
            return Navigate(sourcePageType, parameter, NavigationMode.New);
        }

        public void GoBack()
        {
            KeyValuePair<Type, object> entry = m_BackStack[m_BackStack.Count - 1];
            if (Navigate(entry.Key, entry.Value, NavigationMode.Back))
            {
                m_BackStack.Remove(entry);
            }
        }

        private bool Navigate(Type sourcePageType, object parameter, NavigationMode navigationMode)
        {
            NavigatingCancelEventArgs navigating = new NavigatingCancelEventArgs(navigationMode, sourcePageType);
            if (Navigating != null)
            {
                Navigating(this, navigating);
            }
            if (navigating.Cancel)
            {
                return false;
            }
            Page page;
            if (!m_PageCache.TryGetValue(sourcePageType, out page))
            {
                page = (Page)Activator.CreateInstance(sourcePageType);
                // Enabled and Required pages are cached alike here, with no limit, unlike the
                // Windows Runtime, where a frame keeps Enabled pages only up to its CacheSize.
                if (page.NavigationCacheMode != NavigationCacheMode.Disabled)
                {
                    m_PageCache[sourcePageType] = page;
                }
            }
            // Only a New navigation pushes the current entry, and there is no forward stack,
            // unlike the Windows Runtime's Frame, which records a forward entry on GoBack.
            if (navigationMode == NavigationMode.New && m_Current.HasValue)
            {
                m_BackStack.Add(m_Current.Value);
            }
            m_Current = new KeyValuePair<Type, object>(sourcePageType, parameter);
            page.Frame = this;
            // The page being left gets no OnNavigatingFrom or OnNavigatedFrom call in this stub,
            // unlike the Windows Runtime.
            page.OnNavigatedTo(new NavigationEventArgs(page, parameter, navigationMode, sourcePageType));
            Content = page;
            return true;
        }
    }

    public sealed class ScrollViewerViewChangedEventArgs
    {
    }

    /// <summary>
    /// Scrolling and zooming set the offsets and the factor at once and raise ViewChanged.
    /// </summary>
    public sealed class ScrollViewer : ContentControl
    {
        public static DependencyProperty HorizontalOffsetProperty { get; } =
            DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(ScrollViewer), null);

        public static DependencyProperty VerticalOffsetProperty { get; } =
            DependencyProperty.Register("VerticalOffset", typeof(double), typeof(ScrollViewer), null);

        public static DependencyProperty ZoomFactorProperty { get; } =
            DependencyProperty.Register("ZoomFactor", typeof(float), typeof(ScrollViewer), new PropertyMetadata(1f));

        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
        }

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
        }

        public float ZoomFactor
        {
            get { return (float)GetValue(ZoomFactorProperty); }
        }

        public event EventHandler<ScrollViewerViewChangedEventArgs> ViewChanged;

        public bool ChangeView(double? horizontalOffset, double? verticalOffset, float? zoomFactor)
        {
            // Offsets and zoom are set as given, not clamped to the scrollable extent or the zoom
            // limits, and the call always returns true and raises ViewChanged at once, unlike the
            // Windows Runtime, which clamps and may animate before it raises ViewChanged.
            if (horizontalOffset.HasValue)
            {
                SetValue(HorizontalOffsetProperty, horizontalOffset.Value);
            }
            if (verticalOffset.HasValue)
            {
                SetValue(VerticalOffsetProperty, verticalOffset.Value);
            }
            if (zoomFactor.HasValue)
            {
                SetValue(ZoomFactorProperty, zoomFactor.Value);
            }
            if (ViewChanged != null)
            {
                ViewChanged(this, new ScrollViewerViewChangedEventArgs());
            }
            return true;
        }

        public void ScrollToHorizontalOffset(double offset)
        {
            ChangeView(offset, null, null);
        }

        public void ZoomToFactor(float factor)
        {
            ChangeView(null, null, factor);
        }
    }

    public interface ISemanticZoomInformation
    {
    }

    public sealed class SemanticZoomViewChangedEventArgs
    {
    }

    public delegate void SemanticZoomViewChangedEventHandler(object sender, SemanticZoomViewChangedEventArgs e);

    /// <summary>
    /// Both views are its children; switching IsZoomedInViewActive raises ViewChangeCompleted.
    /// </summary>
    public sealed class SemanticZoom : Control
    {
        public static DependencyProperty IsZoomedInViewActiveProperty { get; } =
            DependencyProperty.Register("IsZoomedInViewActive", typeof(bool), typeof(SemanticZoom), new PropertyMetadata(true));

        public static DependencyProperty ZoomedInViewProperty { get; } =
            DependencyProperty.Register("ZoomedInView", typeof(ISemanticZoomInformation), typeof(SemanticZoom), null);

        public static DependencyProperty ZoomedOutViewProperty { get; } =
            DependencyProperty.Register("ZoomedOutView", typeof(ISemanticZoomInformation), typeof(SemanticZoom), null);

        public bool IsZoomedInViewActive
        {
            get { return (bool)GetValue(IsZoomedInViewActiveProperty); }
            set { SetValue(IsZoomedInViewActiveProperty, value); }
        }

        public ISemanticZoomInformation ZoomedInView
        {
            get { return (ISemanticZoomInformation)GetValue(ZoomedInViewProperty); }
            set { SetValue(ZoomedInViewProperty, value); }
        }

        public ISemanticZoomInformation ZoomedOutView
        {
            get { return (ISemanticZoomInformation)GetValue(ZoomedOutViewProperty); }
            set { SetValue(ZoomedOutViewProperty, value); }
        }

        public event SemanticZoomViewChangedEventHandler ViewChangeCompleted;

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return base.VisualChildren.Concat(new[] { ZoomedInView, ZoomedOutView }.OfType<UIElement>()); }
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == ZoomedInViewProperty || dp == ZoomedOutViewProperty)
            {
                Detach(oldValue);
                Attach(this, newValue);
            }
            if (dp == IsZoomedInViewActiveProperty && ViewChangeCompleted != null)
            {
                ViewChangeCompleted(this, new SemanticZoomViewChangedEventArgs());
            }
        }
    }
}
