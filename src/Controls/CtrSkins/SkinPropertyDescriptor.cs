/*
 * Pairs a property name on the skinned element with a skin item key. SkinDescriptor resolves
 * PropertyName to a dependency property of its owner's runtime type, and passes SkinItemKey to its
 * converter together with the current skin key. Neither property has a change callback, so editing
 * them does not reapply the skin; the new values are used the next time SkinDescriptor applies it.
 */
namespace Ellaza.Framework.Common.Controls.CtrSkins
{
    using Windows.UI.Xaml;

    /// <summary>
    /// Skin属性描述器
    /// </summary>
    public class SkinPropertyDescriptor : DependencyObject
    {
        #region ==常量或静态字段==
        private const string PROPERTY_NAME_PROPERTY_NAME = "PropertyName";
        private const string SKIN_ITEM_KEY_PROPERTY_NAME = "SkinItemKey";
        #endregion

        #region ==属性==
        #region  -- PropertyName 获取 / 设置 属性名称 --
        /// <summary>
        /// Null metadata: a null default and no change callback, for both properties here.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register(
            PROPERTY_NAME_PROPERTY_NAME,
            typeof(string),
            typeof(SkinPropertyDescriptor),
            null);
        public string PropertyName
        {
            get
            {
                return (string)GetValue(PropertyNameProperty);
            }
            set
            {
                SetValue(PropertyNameProperty, value);
            }
        }
        #endregion

        #region  -- SkinItemKey 获取 / 设置 **SkinItemKey** --
        public static readonly DependencyProperty SkinItemKeyProperty = DependencyProperty.Register(
            SKIN_ITEM_KEY_PROPERTY_NAME,
            typeof(string),
            typeof(SkinPropertyDescriptor),
            null);
        public string SkinItemKey
        {
            get
            {
                return (string)GetValue(SkinItemKeyProperty);
            }
            set
            {
                SetValue(SkinItemKeyProperty, value);
            }
        }
        #endregion
        #endregion
    }
}
