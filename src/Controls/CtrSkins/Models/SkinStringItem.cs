/*
 * A skin item holding a plain string, which the decoder returns unchanged for the String type.
 */
namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    public class SkinStringItem : SkinItemBase
    {
        #region Properties

        public string Value
        {
            get;
            set;
        }

        public override SkinItemType Type
        {
            get
            {
                return SkinItemType.String;
            }
        }
        #endregion Properties
    }
}
