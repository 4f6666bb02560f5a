/*
 * A skin item that keeps an image address as a string. The decoder parses it as relative or
 * absolute and returns a BitmapImage.
 */
namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    public class SkinImageItem : SkinItemBase
    {
        #region Properties

        public string ImageUri
        {
            get;
            set;
        }

        public override SkinItemType Type
        {
            get
            {
                return SkinItemType.Image;
            }
        }
        #endregion Properties
    }
}
