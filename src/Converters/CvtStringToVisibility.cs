using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

namespace Ellaza.Framework.Common.Converters
{
    /// <summary>
    /// Converter for string (if null, String.IsNullOrEmpty(value) or parameter cannot be parsed to bool will return Collapsed)
    /// Convertion "inverse" - this converter can return Collapsed (reverse convertion) or Visible object instead of Visible(inverse) or Collapsed(natural) visibility
    /// you can set natural convertion by set ConverterParameter to "false"
    /// </summary>
    public class CvtStringToVisibility : IValueConverter
    {
        /// <summary>
        /// convert string to visibility
        /// </summary>
        /// <param name="value">object to convert</param>
        /// <param name="targetType">target type</param>
        /// <param name="parameter">"true" to inverse the convertion</param>
        /// <param name="language">language to use</param>
        /// <returns>object</returns>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            var inverse = false;
            
            // The cast throws InvalidCastException if the ConverterParameter is not a string; null
            // passes through as empty.
            if (!string.IsNullOrEmpty((string)parameter))
            {
                // A failed parse leaves inverse false, so text such as "yes" gives the natural
                // mapping.
                bool.TryParse((string)parameter, out inverse);                
            }

            // The cast throws InvalidCastException for a bound value that is not a string, for
            // example a number. Null and "" both count as empty.
            if (!string.IsNullOrEmpty((string)value))
            {
                return inverse ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                return inverse ? Visibility.Visible : Visibility.Collapsed;
            }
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
