/*
 * Checks four value converters by calling Convert and ConvertBack directly with null target type
 * and culture. A string parameter is passed only where the test checks how it changes the result.
 */
using System;
using System.Collections.Generic;
using Ellaza.Framework.Common.Converters;
using Windows.UI.Xaml;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void BoolInverterNegatesBoolsAndRejectsTheRest()
        {
            var converter = new CvtBoolInverter();
            // Both directions negate the value. A null input throws ArgumentException rather than
            // being taken as false.
            Assert.Equal(false, converter.Convert(true, null, null, null));
            Assert.Equal(true, converter.ConvertBack(false, null, null, null));
            Assert.Throws<ArgumentException>(() => converter.Convert(null, null, null, null));
        }

        [Fact]
        public void CollectionToVisibility()
        {
            var converter = new CvtCollectionToVisibility();
            // A non-empty collection gives Visible and an empty one gives Collapsed. With
            // parameter "true", null gives Visible, which fits the parameter inverting the result.
            Assert.Equal(Visibility.Visible, converter.Convert(new List<int> { 1 }, null, null, null));
            Assert.Equal(Visibility.Collapsed, converter.Convert(new List<int>(), null, null, null));
            Assert.Equal(Visibility.Visible, converter.Convert(null, null, "true", null));
        }

        [Fact]
        public void StringToVisibility()
        {
            var converter = new CvtStringToVisibility();
            // Non-empty text is Visible and empty text is Collapsed. Parameter "true" turns "x"
            // into Collapsed.
            Assert.Equal(Visibility.Visible, converter.Convert("x", null, null, null));
            Assert.Equal(Visibility.Collapsed, converter.Convert("", null, null, null));
            Assert.Equal(Visibility.Collapsed, converter.Convert("x", null, "true", null));
        }

        [Fact]
        public void ShowRightPane()
        {
            var converter = new CvtShowRightPane();
            // true gives no margin, and false gives a right margin of -325.
            Assert.Equal(new Thickness(0), converter.Convert(true, null, null, null));
            Assert.Equal(new Thickness(0, 0, -325, 0), converter.Convert(false, null, null, null));
        }
    }
}
