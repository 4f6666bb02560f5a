/*
 * A skin item whose address is stored as the string Value, and Value is what gets serialized. Uri
 * parses that string on every read, as relative or absolute, so each call returns a new Uri
 * object.
 */
using System;
using System.Xml.Serialization;

namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    public class SkinUriItem : SkinItemBase
    {
        #region Properties

        public override SkinItemType Type
        {
            get
            {
                return SkinItemType.Uri;
            }
        }

        [XmlIgnore]
        public Uri Uri
        {
            get
            {
                return new Uri(this.Value, UriKind.RelativeOrAbsolute);
            }
        }

        public string Value
        {
            get;
            set;
        }
        #endregion Properties
    }
}
