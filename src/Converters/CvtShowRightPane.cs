using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Ellaza.Framework.Common.Converters
{
    /// <summary>
    /// Custom converter for ShowRightPane mode.
    /// </summary>
    public class CvtShowRightPane : IValueConverter
    {
        /// <summary>
        /// Converts boolean value to Thickness used in SnackBar to show right pane.
        /// </summary>
        /// <param name="value">bool vaule</param>
        /// <param name="targetType">target type</param>
        /// <param name="parameter">not used</param>
        /// <param name="language">language to use</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is bool)
            {
                // True gives a zero margin. False gives a right margin of -325, which moves the
                // element 325 pixels past the right edge.
                return (bool)value == true
                    ? new Thickness(0)
                    : new Thickness(0, 0, -325, 0);
            }

            // Null, or any value that is not a bool, throws here instead of falling back to a
            // default Thickness.
            throw new ArgumentException();
        }

        /// <summary>
        /// convert back to object (not implemented)
        /// </summary>
        /// <param name="value">object to convert</param>
        /// <param name="targetType">target type</param>
        /// <param name="parameter">not used</param>
        /// <param name="language">language to use</param>
        /// <returns>object</returns>
        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
