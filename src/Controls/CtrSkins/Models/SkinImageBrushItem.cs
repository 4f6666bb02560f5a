/*
 * Holds the same data as SkinImageItem but reports ImageBrush, so the decoder wraps the bitmap in
 * an ImageBrush.
 */
namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    public class SkinImageBrushItem : SkinImageItem
    {
        #region Properties

        public override SkinItemType Type
        {
            get
            {
                return SkinItemType.ImageBrush;
            }
        }
        #endregion Properties
    }
}
