/*
 * A skin item holding one Color. It reports the Brush type, so the resource decoder turns it into
 * a SolidColorBrush.
 */
using System;
using Windows.UI;

namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    public class SkinColorItem : SkinItemBase
    {
        #region Properties

        public Color Color
        {
            get;
            set;
        }

        public override SkinItemType Type
        {
            get
            {
                return SkinItemType.Brush;
            }
        }

        #endregion Properties
    }
}
