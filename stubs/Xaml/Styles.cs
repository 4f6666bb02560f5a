// Stand-in for the Windows Runtime's styles, templates, visual states, converters and input
// arguments (Windows.UI.Xaml...). Not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media.Animation;

namespace Windows.UI.Xaml
{
    public class SetterBase : DependencyObject
    {
    }

    public sealed class Setter : SetterBase
    {
        public DependencyProperty Property { get; set; }

        public object Value { get; set; }
    }

    [ContentProperty(Name = "Setters")]
    public sealed class Style : DependencyObject
    {
        public Style()
        {
            Setters = new List<SetterBase>();
        }

        public Type TargetType { get; set; }

        public IList<SetterBase> Setters { get; private set; }
    }

    /// <summary>
    /// Keeps its XAML unread until it is used.
    /// </summary>
    public class FrameworkTemplate : DependencyObject
    {
        internal XElement Content;

        internal object Load(DependencyObject templatedParent, Dictionary<string, object> names)
        {
            return Content == null ? null : XamlReader.LoadTemplateContent(Content, templatedParent, names);
        }
    }

    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public sealed class DataTemplate : FrameworkTemplate
    {
    }

    [ContentProperty(Name = "Storyboard")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }

        public Storyboard Storyboard { get; set; }
    }

    [ContentProperty(Name = "States")]
    public sealed class VisualStateGroup : DependencyObject
    {
        public VisualStateGroup()
        {
            States = new List<VisualState>();
        }

        public string Name { get; set; }

        public IList<VisualState> States { get; private set; }

        public VisualState CurrentState { get; internal set; }
    }

    public class VisualStateManager : DependencyObject
    {
        public static DependencyProperty VisualStateGroupsProperty { get; } =
            DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList<VisualStateGroup>), typeof(VisualStateManager), null);

        public static IList<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            IList<VisualStateGroup> groups = (IList<VisualStateGroup>)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
            {
                groups = new List<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }

        /// <summary>
        /// Makes the named state current in its group of the control's root and begins its
        /// storyboard; false when no group has it.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // useTransitions is ignored and the group's previous state's storyboard is not stopped
            // here, unlike the Windows Runtime, which runs any matching VisualTransition and stops
            // the old state's animations.
            FrameworkElement root = control.StateRoot;
            if (root == null)
            {
                return false;
            }
            foreach (VisualStateGroup group in GetVisualStateGroups(root))
            {
                VisualState state = group.States.FirstOrDefault(candidate => candidate.Name == stateName);
                if (state != null)
                {
                    group.CurrentState = state;
                    if (state.Storyboard != null)
                    {
                        state.Storyboard.Begin();
                    }
                    return true;
                }
            }
            return false;
        }
    }
}

namespace Windows.UI.Xaml.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public string Name { get; set; }
    }
}

namespace Windows.UI.Xaml.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, string language);

        object ConvertBack(object value, Type targetType, object parameter, string language);
    }
}

namespace Windows.UI.Xaml.Input
{
    public sealed class TappedRoutedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);

    public sealed class PointerRoutedEventArgs : RoutedEventArgs
    {
    }

    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);
}
