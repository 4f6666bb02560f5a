using System;
using System.Linq;
using Ellaza.Framework.Common.Controls.CtrSkins.Models;
using Windows.UI.Xaml.Data;
using Windows.ApplicationModel;
using Ellaza.Framework.Common.Helpers;

namespace Ellaza.Framework.Common.Controls.CtrSkins
{
    /// <summary>
    /// Binding converter: the bound value is a schema key and ConverterParameter is an item key. It
    /// returns the decoded resource, or null.
    /// </summary>
    public class CvtSkinDecoder : IValueConverter
    {
        #region Fields

        private readonly SkinDataContainer m_SkinData;
        private readonly CvtSkinResourceDecoder m_CvtSkinResourceDecoder;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CvtSkinDecoder"/> class.
        /// </summary>
        public CvtSkinDecoder()
        {
            this.m_SkinData = SkinDataContainer.Instance;
            this.m_CvtSkinResourceDecoder = new CvtSkinResourceDecoder();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// In the designer, or while no skin file is set, no skin data is loaded, so null is
        /// returned there; a converter created before the skin file was set reads it once it is.
        /// </summary>
        private object GetSkinItemObject(string skinSchemaKey, string skinItemKey)
        {
            SkinDataContainer skinData = this.m_SkinData ?? SkinDataContainer.Instance;
            if (DesignMode.DesignModeEnabled || skinData == null)
                return null;
            SkinSchema schema = skinData.Schemas.FirstOrDefault(schemaWhere => schemaWhere.Key == skinSchemaKey);
            // An unknown schema key falls back to the schema keyed "Default". If that is also
            // missing, the result is null.
            if (schema == null && skinSchemaKey != "Default")
            {
                schema = skinData.Schemas.FirstOrDefault(schemaWhere => schemaWhere.Key == "Default");
            }
            if (schema == null)
                return null;
            // A missing item gives null here, and the resource decoder then returns null for it.
            SkinItemBase skinResource = schema.Items.FirstOrDefault(item => item.Key == skinItemKey);
            return this.m_CvtSkinResourceDecoder.Convert(skinResource, null, null, null);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="language">The language.</param>
        /// <returns>The result.</returns>
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            string skinSchemaKey = value as string;
            string skinItemKey = parameter as string;

            if (skinSchemaKey == null || skinItemKey == null)
            {
                return null;
            }

            return this.GetSkinItemObject(skinSchemaKey, skinItemKey);
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="language">The language.</param>
        /// <returns>Not support.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }

        #endregion Methods
    }
}
