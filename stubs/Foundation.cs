// Stand-in for the Windows Runtime's foundation types (Windows.Foundation, Windows.UI.Color) and
// for namespaces the library only names in using directives. Not the real host.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X;
        public double Y;
    }

    public struct Size
    {
        /// <summary>
        /// A negative width or height is accepted here, unlike Windows, whose Size constructor
        /// throws for either.
        /// </summary>
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width;
        public double Height;
    }

    public struct Rect
    {
        /// <summary>
        /// A negative width or height is accepted here, unlike Windows, whose Rect constructor
        /// throws for either.
        /// </summary>
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point point, Size size)
            : this(point.X, point.Y, size.Width, size.Height)
        {
        }

        public double X;
        public double Y;
        public double Width;
        public double Height;

        public static Rect Empty
        {
            get { return new Rect(double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, double.NegativeInfinity); }
        }

        public bool IsEmpty
        {
            get { return Width < 0; }
        }

        /// <summary>
        /// Becomes the overlap of both, or Empty where they don't overlap.
        /// </summary>
        public void Intersect(Rect rect)
        {
            if (IsEmpty || rect.IsEmpty || rect.X > X + Width || rect.X + rect.Width < X || rect.Y > Y + Height || rect.Y + rect.Height < Y)
            {
                this = Empty;
                return;
            }
            double left = Math.Max(X, rect.X);
            double top = Math.Max(Y, rect.Y);
            Width = Math.Max(Math.Min(X + Width, rect.X + rect.Width) - left, 0);
            Height = Math.Max(Math.Min(Y + Height, rect.Y + rect.Height) - top, 0);
            X = left;
            Y = top;
        }

        public bool Equals(Rect rect)
        {
            if (IsEmpty)
            {
                return rect.IsEmpty;
            }
            return X == rect.X && Y == rect.Y && Width == rect.Width && Height == rect.Height;
        }
    }

    public interface IAsyncAction
    {
        TaskAwaiter GetAwaiter();
    }

    internal sealed class AsyncAction : IAsyncAction
    {
        private readonly Task m_Task;

        internal AsyncAction(Task task)
        {
            m_Task = task;
        }

        public TaskAwaiter GetAwaiter()
        {
            return m_Task.GetAwaiter();
        }
    }
}

namespace Windows.Foundation.Metadata
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class WebHostHiddenAttribute : Attribute
    {
    }
}

namespace Windows.UI
{
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;
    }
}

// Namespaces that the library names in using directives but takes nothing from.
namespace Windows.Foundation.Collections
{
    public interface IPropertySet
    {
    }
}

namespace Windows.Graphics.Display
{
    public enum DisplayOrientations
    {
        None = 0
    }
}

namespace Windows.System
{
    public enum VirtualKey
    {
        None = 0
    }
}

namespace Windows.UI.Xaml.Documents
{
    public class Inline : Windows.UI.Xaml.DependencyObject
    {
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public struct EventRegistrationToken
    {
    }
}
