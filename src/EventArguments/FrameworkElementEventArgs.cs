using System;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.EventArguments
{
    /// <summary>
    /// EventArgs with Element
    /// </summary>
    public class FrameworkElementEventArgs : EventArgs
    {
        /// <summary>
        /// Gets Element
        /// </summary>
        public FrameworkElement Element { get; private set; }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="element">framework element</param>
        public FrameworkElementEventArgs(FrameworkElement element)
        {
            // The element is stored as passed in; null is not rejected.
            this.Element = element;
        }
    }
}
