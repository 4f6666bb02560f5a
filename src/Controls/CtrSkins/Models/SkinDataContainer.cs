/*
 * Root of the XML skin file: a list of SkinSchema entries plus the type name of the localized
 * resources used to fill schema display names. Instance loads the file lazily through GetInstance,
 * from ApplicationBase.CurrentApplication.SkinDataLocation, and caches the result. The XmlInclude
 * attributes let the serializer read each SkinItemBase subclass that appears in a schema's items.
 */
using Ellaza.Framework.Common.Helpers;
using Ellaza.Framework.Common.Localization;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Windows.ApplicationModel;
using Windows.Storage;

namespace Ellaza.Framework.Common.Controls.CtrSkins.Models
{
    [XmlInclude(typeof(SkinColorItem))]
    [XmlInclude(typeof(SkinImageItem))]
    [XmlInclude(typeof(SkinUriItem))]
    [XmlInclude(typeof(SkinImageBrushItem))]
    [XmlInclude(typeof(SkinStringItem))]
    public class SkinDataContainer : ViewModelBase
    {
        #region Fields

        private static SkinDataContainer m_Instance;
        private string m_LocalizationResourcesTypeName;
        private ObservableCollection<SkinSchema> m_Schemas;

        #endregion Fields

        #region Properties

        /// <summary>
        /// A null result from GetInstance, in the designer or when no skin path is set, is not
        /// cached. Each later access tries again, so a skin path set after the first read is picked
        /// up.
        /// </summary>
        public static SkinDataContainer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = GetInstance();
                    return m_Instance;
                }
                else
                {
                    return m_Instance;
                }
            }
        }

        public string LocalizationResourcesTypeName
        {
            get
            {
                return this.m_LocalizationResourcesTypeName;
            }
            set
            {
                this.SetProperty(ref this.m_LocalizationResourcesTypeName, value);
            }
        }
        public ObservableCollection<SkinSchema> Schemas
        {
            get
            {
                return this.m_Schemas;
            }
            set
            {
                this.SetProperty(ref this.m_Schemas, value);
            }
        }

        #endregion Properties

        #region Constructors

        public SkinDataContainer()
        {
            this.Schemas = new ObservableCollection<SkinSchema>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Reads and deserializes the file on every call; only Instance keeps the result. After
        /// loading, the LocalizationResourcesTypeName is resolved to a type and a default instance
        /// is obtained. Each schema with a non-empty DisplayNameResourceKey then gets its
        /// DisplayName from that instance. Schemas without a key keep a null DisplayName, because
        /// that property is ignored by XML serialization.
        /// </summary>
        public static SkinDataContainer GetInstance()
        {
            if (DesignMode.DesignModeEnabled)
            {
                return null;
            }
            string skinFilePath = ApplicationBase.CurrentApplication.SkinDataLocation;
            if (string.IsNullOrEmpty(skinFilePath))
            {
                return null;
            }
            XDocument xDocument = XDocument.Load(skinFilePath);
            // The loaded document is turned back into a string because the serialization helper
            // takes XML text.
            SkinDataContainer skinData = Helpers.SerializationHelper.Deserialize<SkinDataContainer>(xDocument.ToString());
            if (skinData != null)
            {
                LocalizedResourcesBase localizedResources = (LocalizedResourcesBase)ReflectionHelper.GetDefaultInstance(System.Type.GetType(skinData.LocalizationResourcesTypeName));
                foreach (SkinSchema schema in skinData.Schemas.Where(skinSchema => !string.IsNullOrEmpty(skinSchema.DisplayNameResourceKey)))
                {
                    schema.DisplayName = localizedResources.GetString(schema.DisplayNameResourceKey);
                }
            }
            return skinData;
        }
        #endregion Methods
    }
}
