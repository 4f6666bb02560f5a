using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using System.Collections;

namespace Ellaza.Framework.Common.Converters
{
    /// <summary>
    /// Converter for IList collection (if null, type not IsList or Count is less then or equals to 0, will return Collapsed)
    /// Convertion "inverse" - this converter can return Collapsed (reverse convertion) or Visible object instead of Visible(inverse) or Collapsed(natural) visibility
    /// you can set natural convertion by set ConverterParameter to "false"
    /// </summary>
    public class CvtCollectionToVisibility : IValueConverter
    {
        /// <summary>
        /// convert collection to visibility
        /// </summary>
        /// <param name="value">object to convert</param>
        /// <param name="targetType">target type</param>
        /// <param name="parameter">"true" to inverse the convertion</param>
        /// <param name="language">language to use</param>
        /// <returns>object</returns>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Stays false when the parameter is missing or does not parse as a bool, so the
            // natural mapping (non-empty gives Visible) is the default.
            var inverse = false;
            var collection = value as IList;

            // The cast throws InvalidCastException if the ConverterParameter is set to a
            // non-string object, such as a bound bool.
            if (!string.IsNullOrEmpty((string)parameter))
            {
                // The TryParse result is ignored; on a failed parse inverse is set back to false.
                bool.TryParse((string)parameter, out inverse);                
            }

            // Anything that is not an IList counts as empty, so a bare IEnumerable or a lazy query
            // always maps to the empty case.
            if (collection != null && collection.Count > 0)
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
