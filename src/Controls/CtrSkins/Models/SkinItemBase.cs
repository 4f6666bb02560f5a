/*
 * Base for skin entries. Key identifies an entry within a schema, and ResourceKey can point to an
 * application resource instead. Type is computed by each subclass and excluded from XML, and it
 * decides how the decoder builds the value.
 */
using System;
using Windows.UI;
using System.Xml.Serialization;

namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    public abstract class SkinItemBase
    {
        #region Properties

        public string Key
        {
            get;
            set;
        }

        public string ResourceKey
        {
            get;
            set;
        }

        [XmlIgnore]
        public abstract SkinItemType Type
        {
            get;
        }

        #endregion Properties
    }
}
