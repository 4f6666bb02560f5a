/*
 * Turns a SkinItemBase into a value XAML can use. When ResourceKey is set, it returns that
 * application resource. Otherwise it uses the item's Type to return a SolidColorBrush, a
 * BitmapImage, an ImageBrush, a string or a Uri. Anything that is not a skin item gives null, and
 * ConvertBack always throws NotSupportedException.
 */
using Ellaza.Framework.Common.Controls.CtrSkins.Models;
using Windows.UI;
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace Ellaza.Framework.Common.Controls.CtrSkins
{
    public class CvtSkinResourceDecoder : IValueConverter
    {
        #region Methods

        public object Convert(object value, System.Type targetType, Object parameter,
          string language)
        {
            SkinItemBase skinItem = value as SkinItemBase;

            if (skinItem == null)
                return null;

            // ResourceKey wins over the item's own data. Example: a SkinColorItem with ResourceKey
            // set returns the application resource, and its Color is ignored.
            if (!string.IsNullOrEmpty(skinItem.ResourceKey))
            {
                return Application.Current.Resources[skinItem.ResourceKey];
            }

            switch (skinItem.Type)
            {
                // Each cast relies on Type matching the subclass that reports it.
                case SkinItemType.Brush:
                    SkinColorItem skinBrushItem = (SkinColorItem)skinItem;
                    return new SolidColorBrush(skinBrushItem.Color);

                case SkinItemType.Image:
                    SkinImageItem skinImageItem = (SkinImageItem)skinItem;
                    // RelativeOrAbsolute accepts both package-relative and full addresses.
                    return new BitmapImage(new Uri(skinImageItem.ImageUri, UriKind.RelativeOrAbsolute));

                // SkinImageBrushItem derives from SkinImageItem, so the cast to SkinImageItem
                // succeeds for it.
                case SkinItemType.ImageBrush:
                    SkinImageItem skinImageBrushItem = (SkinImageItem)skinItem;
                    ImageBrush imageBrush = new ImageBrush();
                    imageBrush.ImageSource = new BitmapImage(new Uri(skinImageBrushItem.ImageUri, UriKind.RelativeOrAbsolute));
                    return imageBrush;

                case SkinItemType.String:
                    SkinStringItem skinStringItem = (SkinStringItem)skinItem;
                    return skinStringItem.Value;

                case SkinItemType.Uri:
                    SkinUriItem skinUriItem = (SkinUriItem)skinItem;
                    return skinUriItem.Uri;

                default:
                    return null;
            }
        }

        public object ConvertBack(object value, System.Type targetType, Object parameter,
          string language)
        {
            throw new NotSupportedException();
        }

        #endregion Methods
    }
}
