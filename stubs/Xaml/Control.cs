// Stand-in for the Windows Runtime's XAML controls (Windows.UI.Xaml.Controls): default styles from
// the embedded Themes/Generic.xaml, templates, content and panels. Not the real host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        public static DependencyProperty TemplateProperty { get; } =
            DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), null);

        public static DependencyProperty IsEnabledProperty { get; } =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));

        public static DependencyProperty HorizontalContentAlignmentProperty { get; } =
            DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(Control), null);

        public static DependencyProperty VerticalContentAlignmentProperty { get; } =
            DependencyProperty.Register("VerticalContentAlignment", typeof(VerticalAlignment), typeof(Control), null);

        public static DependencyProperty BackgroundProperty { get; } =
            DependencyProperty.Register("Background", typeof(Media.Brush), typeof(Control), null);

        private static readonly Dictionary<Assembly, ResourceDictionary> s_Themes = new Dictionary<Assembly, ResourceDictionary>();

        private bool m_TemplateApplied;

        private Dictionary<string, object> m_TemplateNames = new Dictionary<string, object>();

        internal UIElement TemplateRoot;

        public ControlTemplate Template
        {
            get { return (ControlTemplate)GetValue(TemplateProperty); }
            set { SetValue(TemplateProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        public VerticalAlignment VerticalContentAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty); }
            set { SetValue(VerticalContentAlignmentProperty, value); }
        }

        public Media.Brush Background
        {
            get { return (Media.Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        protected object DefaultStyleKey { get; set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return TemplateRoot == null ? base.VisualChildren : new[] { TemplateRoot }; }
        }

        /// <summary>
        /// Once: the default style of DefaultStyleKey (below local values), its template, then
        /// OnApplyTemplate.
        /// </summary>
        public bool ApplyTemplate()
        {
            if (m_TemplateApplied)
            {
                return false;
            }
            m_TemplateApplied = true;
            // The default style is applied here, on the first ApplyTemplate call, and
            // m_TemplateApplied is never reset, so a later change to Template is not loaded again;
            // the platform applies the default style when the control is created and applies a
            // changed template again.
            Style style = FindDefaultStyle(DefaultStyleKey as Type);
            if (style != null)
            {
                foreach (Setter setter in style.Setters)
                {
                    if (!HasLocalValue(setter.Property))
                    {
                        SetValue(setter.Property, setter.Value);
                    }
                }
            }
            if (Template != null)
            {
                TemplateRoot = (UIElement)Template.Load(this, m_TemplateNames);
                Attach(this, TemplateRoot);
            }
            CallOnApplyTemplate();
            OnTemplateApplied();
            return true;
        }

        internal virtual void OnTemplateApplied()
        {
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            object child;
            return m_TemplateNames.TryGetValue(childName, out child) ? child as DependencyObject : null;
        }

        public bool Focus(FocusState value)
        {
            // The FocusState argument is ignored here; the platform records it in the control's
            // FocusState property.
            return Host.Focus(this);
        }

        protected virtual void OnGotFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnLostFocus(RoutedEventArgs e)
        {
        }

        internal override void OnRouted(RoutedEvent routedEvent, RoutedEventArgs e)
        {
            if (routedEvent == RoutedEvent.GotFocus)
            {
                OnGotFocus(e);
            }
            else if (routedEvent == RoutedEvent.LostFocus)
            {
                OnLostFocus(e);
            }
            base.OnRouted(routedEvent, e);
        }

        /// <summary>
        /// The root whose visual state groups VisualStateManager uses.
        /// </summary>
        internal virtual FrameworkElement StateRoot
        {
            get { return TemplateRoot as FrameworkElement; }
        }

        private static Style FindDefaultStyle(Type key)
        {
            if (key == null)
            {
                return null;
            }
            // Only a resource ending in Themes.Generic.xaml in the assembly of the DefaultStyleKey
            // type is searched. With no key, as for the controls in this file, there is no default
            // style or template at all, while the platform supplies built-in ones for its own
            // controls.
            Assembly assembly = key.GetTypeInfo().Assembly;
            ResourceDictionary theme;
            if (!s_Themes.TryGetValue(assembly, out theme))
            {
                string name = assembly.GetManifestResourceNames().FirstOrDefault(resource => resource.EndsWith("Themes.Generic.xaml"));
                if (name != null)
                {
                    using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                    {
                        theme = (ResourceDictionary)XamlReader.Load(reader.ReadToEnd());
                    }
                }
                s_Themes[assembly] = theme;
            }
            object style = null;
            if (theme != null)
            {
                theme.TryGetValue(key, out style);
            }
            return style as Style;
        }
    }

    [ContentProperty(Name = "Content")]
    public class ContentControl : Control
    {
        public static DependencyProperty ContentProperty { get; } =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), null);

        public static DependencyProperty ContentTemplateProperty { get; } =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), null);

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// ContentTemplate is stored but never used, and content that is not a UIElement, such as a
        /// string, gets no visual here; the platform shows such content through the ContentTemplate
        /// or as text.
        /// </summary>
        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>
        /// The content is the control's own child until a ContentPresenter of its template takes it.
        /// </summary>
        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return base.VisualChildren.Concat(new[] { Content as UIElement }.Where(content => content != null && content.VisualParent == this)); }
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == ContentProperty)
            {
                Detach(oldValue);
                Attach(this, newValue);
            }
        }
    }

    [ContentProperty(Name = "Content")]
    public class ContentPresenter : FrameworkElement
    {
        public static DependencyProperty ContentProperty { get; } =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), null);

        public static DependencyProperty ContentTemplateProperty { get; } =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentPresenter), null);

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            // Content that is not a UIElement yields no child here, and ContentTemplate is
            // ignored, unlike the platform presenter, which builds visuals for such content.
            get { return new[] { Content as UIElement }.Where(content => content != null); }
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == ContentProperty)
            {
                Detach(oldValue);
                Attach(this, newValue);
            }
        }
    }

    [ContentProperty(Name = "Content")]
    public class UserControl : Control
    {
        public static DependencyProperty ContentProperty { get; } =
            DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), null);

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return base.VisualChildren.Concat(new[] { Content }.Where(content => content != null)); }
        }

        internal override FrameworkElement StateRoot
        {
            get { return Content as FrameworkElement; }
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == ContentProperty)
            {
                Detach(oldValue);
                Attach(this, newValue);
            }
        }
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement m_Owner;

        internal UIElementCollection(UIElement owner)
        {
            m_Owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            UIElement.Attach(m_Owner, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            UIElement.Detach(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            UIElement old = this[index];
            base.SetItem(index, item);
            UIElement.Detach(old);
            UIElement.Attach(m_Owner, item);
        }

        protected override void ClearItems()
        {
            List<UIElement> items = this.ToList();
            base.ClearItems();
            items.ForEach(UIElement.Detach);
        }
    }

    [ContentProperty(Name = "Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    /// <summary>
    /// Empty in this stub: the platform Grid has row and column definitions and the attached Row
    /// and Column properties.
    /// </summary>
    public class Grid : Panel
    {
    }

    [ContentProperty(Name = "Child")]
    public sealed class Border : FrameworkElement
    {
        public static DependencyProperty ChildProperty { get; } =
            DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), null);

        public static DependencyProperty BackgroundProperty { get; } =
            DependencyProperty.Register("Background", typeof(Media.Brush), typeof(Border), null);

        public UIElement Child
        {
            get { return (UIElement)GetValue(ChildProperty); }
            set { SetValue(ChildProperty, value); }
        }

        public Media.Brush Background
        {
            get { return (Media.Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return new[] { Child }.Where(child => child != null); }
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == ChildProperty)
            {
                Detach(oldValue);
                Attach(this, newValue);
            }
        }
    }

    /// <summary>
    /// Empty in this stub, with no Orientation property as the platform StackPanel has.
    /// </summary>
    public class StackPanel : Panel
    {
    }

    public class VariableSizedWrapGrid : Panel
    {
        public static DependencyProperty ColumnSpanProperty { get; } =
            DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(VariableSizedWrapGrid), new PropertyMetadata(1));

        public static DependencyProperty RowSpanProperty { get; } =
            DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(VariableSizedWrapGrid), new PropertyMetadata(1));

        public static int GetColumnSpan(UIElement element)
        {
            return (int)element.GetValue(ColumnSpanProperty);
        }

        public static void SetColumnSpan(UIElement element, int value)
        {
            element.SetValue(ColumnSpanProperty, value);
        }

        public static int GetRowSpan(UIElement element)
        {
            return (int)element.GetValue(RowSpanProperty);
        }

        public static void SetRowSpan(UIElement element, int value)
        {
            element.SetValue(RowSpanProperty, value);
        }
    }

    public sealed class TextBlock : FrameworkElement
    {
        public static DependencyProperty TextProperty { get; } =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }

    public sealed class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        public static DependencyProperty TextProperty { get; } =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public event TextChangedEventHandler TextChanged;

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == TextProperty && TextChanged != null)
            {
                TextChanged(this, new TextChangedEventArgs());
            }
        }
    }

    public sealed class PasswordBox : Control
    {
        public static DependencyProperty PasswordProperty { get; } =
            DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty));

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        public event RoutedEventHandler PasswordChanged;

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == PasswordProperty && PasswordChanged != null)
            {
                PasswordChanged(this, new RoutedEventArgs());
            }
        }
    }

    public class Button : Primitives.ButtonBase
    {
    }

    public sealed class ProgressRing : Control
    {
        public static DependencyProperty IsActiveProperty { get; } =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(ProgressRing), null);

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }

    public sealed class Image : FrameworkElement
    {
        public static DependencyProperty SourceProperty { get; } =
            DependencyProperty.Register("Source", typeof(Media.ImageSource), typeof(Image), null);

        public Media.ImageSource Source
        {
            get { return (Media.ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }

    public class AppBar : ContentControl
    {
        public static DependencyProperty IsOpenProperty { get; } =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(AppBar), null);

        public static DependencyProperty IsStickyProperty { get; } =
            DependencyProperty.Register("IsSticky", typeof(bool), typeof(AppBar), null);

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool IsSticky
        {
            get { return (bool)GetValue(IsStickyProperty); }
            set { SetValue(IsStickyProperty, value); }
        }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// Click is raised only through this internal call, with no pointer or keyboard input and
        /// no Command property, both of which the platform ButtonBase has.
        /// </summary>
        internal void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }

    /// <summary>
    /// Its child is live while it is open, wherever the popup itself is.
    /// </summary>
    [ContentProperty(Name = "Child")]
    public sealed class Popup : FrameworkElement
    {
        public static DependencyProperty ChildProperty { get; } =
            DependencyProperty.Register("Child", typeof(UIElement), typeof(Popup), null);

        public static DependencyProperty IsOpenProperty { get; } =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), null);

        public static DependencyProperty HorizontalOffsetProperty { get; } =
            DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(Popup), null);

        public static DependencyProperty VerticalOffsetProperty { get; } =
            DependencyProperty.Register("VerticalOffset", typeof(double), typeof(Popup), null);

        public UIElement Child
        {
            get { return (UIElement)GetValue(ChildProperty); }
            set { SetValue(ChildProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// HorizontalOffset and VerticalOffset are only stored here and never place the child,
        /// whereas the platform positions the popup by them.
        /// </summary>
        public double HorizontalOffset
        {
            get { return (double)GetValue(HorizontalOffsetProperty); }
            set { SetValue(HorizontalOffsetProperty, value); }
        }

        public double VerticalOffset
        {
            get { return (double)GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return IsOpen && Child != null ? new[] { Child } : base.VisualChildren; }
        }

        internal override void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            base.OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp == ChildProperty)
            {
                Detach(oldValue);
                if (newValue != null)
                {
                    ((UIElement)newValue).VisualParent = this;
                }
            }
            if (Child != null && (dp == ChildProperty || dp == IsOpenProperty))
            {
                if (IsOpen)
                {
                    Host.Enter(Child);
                }
                else if (Child.IsLive)
                {
                    Host.Leave(Child);
                }
            }
        }
    }
}
