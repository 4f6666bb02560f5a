/*
 * Negates a boolean in both binding directions; any non-bool value, null included, throws
 * ArgumentException.
 */
namespace Ellaza.Framework.Common.Converters
{
    using System;
    using Windows.UI.Xaml.Data;

    public class CvtBoolInverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            if (value is bool)
            {
                return !((bool)value);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Applies the same negation, so converting back undoes Convert.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            if (value is bool)
            {
                return !((bool)value);
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
