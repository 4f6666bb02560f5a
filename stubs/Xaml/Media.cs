// Stand-in for the Windows Runtime's media, shapes and animation (Windows.UI.Xaml.Media...):
// brushes and images keep what they are given; a storyboard sets its final values at once and
// completes. Not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml.Media
{
    public class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public sealed class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class GeneralTransform : DependencyObject
    {
        private readonly Point m_Offset;

        internal GeneralTransform(Point offset)
        {
            m_Offset = offset;
        }

        /// <summary>
        /// Only a translation is kept in this stub, while a Windows Runtime GeneralTransform can
        /// also scale and rotate.
        /// </summary>
        public Point TransformPoint(Point point)
        {
            return new Point(point.X + m_Offset.X, point.Y + m_Offset.Y);
        }

        public Rect TransformBounds(Rect rect)
        {
            return new Rect(rect.X + m_Offset.X, rect.Y + m_Offset.Y, rect.Width, rect.Height);
        }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            UIElement element = reference as UIElement;
            return element == null ? null : element.VisualParent;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            return Children(reference).Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return Children(reference)[childIndex];
        }

        private static List<UIElement> Children(DependencyObject reference)
        {
            UIElement element = reference as UIElement;
            return element == null ? new List<UIElement>() : element.VisualChildren.ToList();
        }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public static DependencyProperty FillProperty { get; } =
            DependencyProperty.Register("Fill", typeof(Media.Brush), typeof(Shape), null);

        public Media.Brush Fill
        {
            get { return (Media.Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
    }

    public sealed class Rectangle : Shape
    {
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public enum EasingMode
    {
        EaseOut,
        EaseIn,
        EaseInOut
    }

    public class EasingFunctionBase : DependencyObject
    {
        public EasingMode EasingMode { get; set; }
    }

    public sealed class CircleEase : EasingFunctionBase
    {
    }

    /// <summary>
    /// Carried, not timed.
    /// </summary>
    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }
    }

    public class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }

        public KeyTime KeyTime { get; set; }
    }

    public sealed class LinearDoubleKeyFrame : DoubleKeyFrame
    {
    }

    public sealed class EasingDoubleKeyFrame : DoubleKeyFrame
    {
        public EasingFunctionBase EasingFunction { get; set; }
    }

    public class Timeline : DependencyObject
    {
        internal DependencyObject Target;

        internal string TargetName;

        internal string TargetProperty;

        public event EventHandler<object> Completed;

        internal void RaiseCompleted()
        {
            if (Completed != null)
            {
                Completed(this, null);
            }
        }
    }

    [ContentProperty(Name = "KeyFrames")]
    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public DoubleAnimationUsingKeyFrames()
        {
            KeyFrames = new List<DoubleKeyFrame>();
        }

        public IList<DoubleKeyFrame> KeyFrames { get; private set; }

        public bool EnableDependentAnimation { get; set; }
    }

    /// <summary>
    /// Begin sets each child animation's target property to its last key frame's value, then raises
    /// Completed; Stop keeps the values.
    /// </summary>
    [ContentProperty(Name = "Children")]
    public sealed class Storyboard : Timeline
    {
        public Storyboard()
        {
            Children = new List<Timeline>();
        }

        public IList<Timeline> Children { get; private set; }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.TargetProperty = path;
        }

        public void Begin()
        {
            // Only key-frame double animations are applied, and other child timelines are skipped
            // here, unlike the Windows Runtime, which runs every child.
            foreach (DoubleAnimationUsingKeyFrames animation in Children.OfType<DoubleAnimationUsingKeyFrames>())
            {
                DependencyObject target = animation.Target;
                if (target == null && animation.TargetName != null)
                {
                    target = (DependencyObject)(animation.NameScope ?? NameScope)[animation.TargetName];
                }
                string property = animation.TargetProperty.Trim('(', ')');
                property = property.Substring(property.LastIndexOf('.') + 1);
                target.SetValue(DependencyProperty.Find(target.GetType(), property), animation.KeyFrames.Last().Value);
            }
            // Completed is raised before Begin returns, unlike the Windows Runtime, which raises
            // it later, once the timeline has run its duration.
            RaiseCompleted();
        }

        /// <summary>
        /// The Windows Runtime's Stop returns animated properties to their values from before the
        /// storyboard, but this stub leaves them set.
        /// </summary>
        public void Stop()
        {
        }
    }
}
