/*
 * A named skin. Key selects it, Items holds its entries looked up by key, SkinIcon is a separate
 * item, and DisplayName is filled at load time from DisplayNameResourceKey. Setters go through
 * SetProperty, so bindings are notified when a property is replaced. Adding or removing entries in
 * Items raises nothing, because it is a plain List.
 */
using System.Collections.Generic;
using Windows.UI;
using System.Xml.Serialization;

namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    public class SkinSchema : ViewModelBase
    {
        #region Fields

        private string m_DisplayName;
        private string m_DisplayNameResourceKey;
        private List<SkinItemBase> m_Items;
        private string m_Key;
        private SkinItemBase m_SkinIcon;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Excluded from XML, so the display name comes only from localization when the skin file
        /// is loaded.
        /// </summary>
        [XmlIgnore]
        public string DisplayName
        {
            get
            {
                return this.m_DisplayName;
            }
            set
            {
                this.SetProperty(ref this.m_DisplayName, value);
            }
        }

        public string DisplayNameResourceKey
        {
            get
            {
                return this.m_DisplayNameResourceKey;
            }
            set
            {
                this.SetProperty(ref this.m_DisplayNameResourceKey, value);
            }
        }

        public List<SkinItemBase> Items
        {
            get
            {
                return this.m_Items;
            }
            set
            {
                this.SetProperty(ref this.m_Items, value);
            }
        }

        public string Key
        {
            get
            {
                return this.m_Key;
            }
            set
            {
                this.SetProperty(ref this.m_Key, value);
            }
        }

        public SkinItemBase SkinIcon
        {
            get
            {
                return this.m_SkinIcon;
            }
            set
            {
                this.SetProperty(ref this.m_SkinIcon, value);
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Starts with an empty list, so a schema built in code can be searched before any items
        /// are added.
        /// </summary>
        public SkinSchema()
        {
            this.Items = new List<SkinItemBase>();
        }

        #endregion Constructors
    }
}
