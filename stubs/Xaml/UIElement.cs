// Stand-in for the Windows Runtime's XAML elements (Windows.UI.Xaml): the visual tree, routed
// events and sizes without a layout engine; nothing is drawn. Not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public enum FocusState
    {
        Unfocused,
        Pointer,
        Keyboard,
        Programmatic
    }

    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left;
        public double Top;
        public double Right;
        public double Bottom;
    }

    public class RoutedEventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    internal enum RoutedEvent
    {
        Tapped,
        GotFocus,
        LostFocus,
        PointerEntered,
        PointerExited,
        PointerCaptureLost
    }

    public class UIElement : DependencyObject
    {
        public static DependencyProperty VisibilityProperty { get; } =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));

        public static DependencyProperty OpacityProperty { get; } =
            DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1d));

        public static DependencyProperty IsHitTestVisibleProperty { get; } =
            DependencyProperty.Register("IsHitTestVisible", typeof(bool), typeof(UIElement), new PropertyMetadata(true));

        private static readonly UIElement[] s_NoChildren = new UIElement[0];

        internal UIElement VisualParent;

        internal bool IsLive;

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public bool IsHitTestVisible
        {
            get { return (bool)GetValue(IsHitTestVisibleProperty); }
            set { SetValue(IsHitTestVisibleProperty, value); }
        }

        public Size RenderSize
        {
            get { return new Size(ActualSize(this, true), ActualSize(this, false)); }
        }

        public event TappedEventHandler Tapped;

        public event RoutedEventHandler GotFocus;

        public event RoutedEventHandler LostFocus;

        public event PointerEventHandler PointerEntered;

        public event PointerEventHandler PointerExited;

        public event PointerEventHandler PointerCaptureLost;

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return s_NoChildren; }
        }

        /// <summary>
        /// Adds each element's Margin on the way up to the visual, less the offsets of the
        /// ScrollViewers passed or reached.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            double x = 0;
            double y = 0;
            UIElement node = this;
            while (node != visual)
            {
                if (node == null)
                {
                    // Only an ancestor, or null for the root, is accepted here, whereas the
                    // Windows Runtime also transforms between elements neither of which contains
                    // the other.
                    throw new ArgumentException("The element is not inside the given visual.");
                }
                FrameworkElement element = node as FrameworkElement;
                if (element != null)
                {
                    // Positions from panels, alignment and render transforms are not counted here,
                    // unlike the Windows Runtime, where the transform follows the laid-out
                    // position.
                    x += element.Margin.Left;
                    y += element.Margin.Top;
                }
                node = node.VisualParent;
                ScrollViewer scrollViewer = node as ScrollViewer;
                if (scrollViewer != null)
                {
                    x -= scrollViewer.HorizontalOffset;
                    y -= scrollViewer.VerticalOffset;
                }
            }
            return new GeneralTransform(new Point(x, y));
        }

        internal virtual void OnRouted(RoutedEvent routedEvent, RoutedEventArgs e)
        {
            switch (routedEvent)
            {
                case RoutedEvent.Tapped:
                    if (Tapped != null) Tapped(this, (TappedRoutedEventArgs)e);
                    break;
                case RoutedEvent.GotFocus:
                    if (GotFocus != null) GotFocus(this, e);
                    break;
                case RoutedEvent.LostFocus:
                    if (LostFocus != null) LostFocus(this, e);
                    break;
                case RoutedEvent.PointerEntered:
                    if (PointerEntered != null) PointerEntered(this, (PointerRoutedEventArgs)e);
                    break;
                case RoutedEvent.PointerExited:
                    if (PointerExited != null) PointerExited(this, (PointerRoutedEventArgs)e);
                    break;
                case RoutedEvent.PointerCaptureLost:
                    if (PointerCaptureLost != null) PointerCaptureLost(this, (PointerRoutedEventArgs)e);
                    break;
            }
        }

        /// <summary>
        /// Width or Height when set, the window's size for the window's content, else 0.
        /// </summary>
        internal static double ActualSize(UIElement element, bool width)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            double value = frameworkElement == null ? double.NaN : (width ? frameworkElement.Width : frameworkElement.Height);
            if (!double.IsNaN(value))
            {
                return value;
            }
            if (element == Window.Current.Content)
            {
                return width ? Window.Current.Bounds.Width : Window.Current.Bounds.Height;
            }
            // With no layout pass, an element that is neither sized nor the window's content
            // reports 0 here, where the Windows Runtime reports its measured size.
            return 0;
        }

        /// <summary>
        /// Makes the child a child of the parent; a child added under a live element goes live.
        /// </summary>
        internal static void Attach(UIElement parent, object child)
        {
            UIElement element = child as UIElement;
            if (element == null)
            {
                return;
            }
            element.VisualParent = parent;
            if (parent.IsLive)
            {
                Host.Enter(element);
            }
        }

        internal static void Detach(object child)
        {
            UIElement element = child as UIElement;
            if (element == null)
            {
                return;
            }
            element.VisualParent = null;
            if (element.IsLive)
            {
                Host.Leave(element);
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        public static DependencyProperty WidthProperty { get; } =
            DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        public static DependencyProperty HeightProperty { get; } =
            DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        public static DependencyProperty MarginProperty { get; } =
            DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);

        public static DependencyProperty DataContextProperty { get; } =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);

        public static DependencyProperty StyleProperty { get; } =
            DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), null);

        private ResourceDictionary m_Resources;

        private Size m_LastSize;

        public string Name { get; set; }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public double ActualWidth
        {
            get { return RenderSize.Width; }
        }

        public double ActualHeight
        {
            get { return RenderSize.Height; }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public Style Style
        {
            get { return (Style)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        public ResourceDictionary Resources
        {
            get { return m_Resources ?? (m_Resources = new ResourceDictionary()); }
            set { m_Resources = value; }
        }

        public DependencyObject Parent
        {
            get { return VisualParent; }
        }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        public event SizeChangedEventHandler SizeChanged;

        public event EventHandler<object> LayoutUpdated;

        protected virtual void OnApplyTemplate()
        {
        }

        internal void CallOnApplyTemplate()
        {
            OnApplyTemplate();
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == WidthProperty || dp == HeightProperty)
            {
                // SizeChanged is raised while Width or Height is being set, unlike the Windows
                // Runtime, which raises it after the next layout pass.
                RaiseSizeChanged(false);
            }
        }

        /// <summary>
        /// Raised by a live element when its size changes, or always at its first layout.
        /// </summary>
        internal void RaiseSizeChanged(bool layout)
        {
            Size size = RenderSize;
            if (!IsLive || (!layout && size.Equals(m_LastSize)))
            {
                return;
            }
            m_LastSize = size;
            if (SizeChanged != null)
            {
                SizeChanged(this, new SizeChangedEventArgs());
            }
        }

        internal void RaiseLayoutUpdated()
        {
            if (LayoutUpdated != null)
            {
                LayoutUpdated(this, null);
            }
        }

        internal void RaiseLoaded(bool loaded)
        {
            RoutedEventHandler handler = loaded ? Loaded : Unloaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }
    }

    /// <summary>
    /// The host's acts that only a person or the OS performs, for the example and the tests to play,
    /// and the live tree's layout pass.
    /// </summary>
    public static class Host
    {
        internal static Control FocusedElement;

        /// <summary>
        /// Tap reaches the element even when it is collapsed, hidden from hit testing or not live,
        /// which the Windows Runtime's input never does.
        /// </summary>
        public static void Tap(UIElement element)
        {
            Route(element, RoutedEvent.Tapped, new TappedRoutedEventArgs());
        }

        public static void Click(Controls.Primitives.ButtonBase button)
        {
            if (button.IsEnabled)
            {
                button.RaiseClick();
            }
        }

        public static void PointerEnter(UIElement element)
        {
            Route(element, RoutedEvent.PointerEntered, new PointerRoutedEventArgs());
        }

        public static void PointerExit(UIElement element)
        {
            Route(element, RoutedEvent.PointerExited, new PointerRoutedEventArgs());
        }

        public static void LosePointerCapture(UIElement element)
        {
            Route(element, RoutedEvent.PointerCaptureLost, new PointerRoutedEventArgs());
        }

        public static void ResizeWindow(double width, double height)
        {
            Window.Current.Resize(width, height);
        }

        public static void Launch(string arguments)
        {
            Application.Current.RaiseLaunched(new Windows.ApplicationModel.Activation.LaunchActivatedEventArgs(arguments));
        }

        public static void SearchActivate(string queryText)
        {
            Application.Current.RaiseSearchActivated(new Windows.ApplicationModel.Activation.SearchActivatedEventArgs(queryText));
        }

        /// <summary>
        /// Raises Suspending; returns whether every deferral taken was completed.
        /// </summary>
        public static bool Suspend()
        {
            return Application.Current.RaiseSuspending();
        }

        internal static void Route(UIElement source, RoutedEvent routedEvent, RoutedEventArgs e)
        {
            // No Handled flag can stop the walk, so every ancestor's handlers run, unlike the
            // Windows Runtime, where a handler can mark events such as Tapped handled.
            for (UIElement node = source; node != null; node = node.VisualParent)
            {
                node.OnRouted(routedEvent, e);
            }
        }

        internal static bool Focus(Control control)
        {
            // Focus always succeeds here, with no check of IsEnabled, visibility or IsTabStop,
            // unlike the Windows Runtime, whose Focus returns false for an element that cannot
            // take focus.
            if (FocusedElement == control)
            {
                return true;
            }
            Control previous = FocusedElement;
            FocusedElement = control;
            if (previous != null)
            {
                Route(previous, RoutedEvent.LostFocus, new RoutedEventArgs());
            }
            Route(control, RoutedEvent.GotFocus, new RoutedEventArgs());
            return true;
        }

        /// <summary>
        /// Lays out a tree that becomes live, once: templates, then SizeChanged and LayoutUpdated,
        /// then Loaded.
        /// </summary>
        internal static void Enter(UIElement root)
        {
            if (root.IsLive)
            {
                return;
            }
            ApplyTemplates(root);
            List<UIElement> elements = Collect(root);
            foreach (UIElement element in elements)
            {
                element.IsLive = true;
            }
            foreach (FrameworkElement element in elements.OfType<FrameworkElement>())
            {
                element.RaiseSizeChanged(true);
                // LayoutUpdated is raised once per element as the tree goes live, unlike the
                // Windows Runtime, which raises it after every layout pass.
                element.RaiseLayoutUpdated();
            }
            foreach (FrameworkElement element in elements.OfType<FrameworkElement>())
            {
                if (element.IsLive)
                {
                    element.RaiseLoaded(true);
                }
            }
        }

        internal static void Leave(UIElement root)
        {
            List<UIElement> elements = Collect(root);
            foreach (UIElement element in elements)
            {
                element.IsLive = false;
            }
            foreach (FrameworkElement element in elements.OfType<FrameworkElement>())
            {
                element.RaiseLoaded(false);
            }
        }

        private static void ApplyTemplates(UIElement element)
        {
            Control control = element as Control;
            if (control != null)
            {
                control.ApplyTemplate();
            }
            foreach (UIElement child in element.VisualChildren.ToList())
            {
                ApplyTemplates(child);
            }
        }

        private static List<UIElement> Collect(UIElement root)
        {
            List<UIElement> elements = new List<UIElement> { root };
            for (int i = 0; i < elements.Count; i++)
            {
                elements.AddRange(elements[i].VisualChildren);
            }
            return elements;
        }
    }
}
