/*
 * Holds the current skin key, persists it through StorageXmlHelper under one fixed storage key,
 * and defines the SkinDescriptor attached property that skinned elements carry. When
 * CurrentSkinKey changes, the manager raises CurrentSkinKeyChanged, which SkinDescriptor instances
 * listen to, and then saves the new key if it is not empty and differs from the stored one. On
 * Loaded it adopts the stored key, so a saved choice replaces the "Default" it starts with. The
 * static GetCurrentSkinKey and SetCurrentSkinKey read and write storage without an instance. In
 * design mode storage is neither read nor written.
 */
namespace Ellaza.Framework.Common.Controls.CtrSkins
{
    using System;
    using Windows.ApplicationModel;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Helpers;

    /// <summary>
    /// Skin管理器
    /// </summary>
    public class SkinManager : Control
    {
        #region ==常量或静态字段==
        /// <summary>
        /// 当前Skin Key默认值
        /// </summary>
        public const string DEFAULT_CURRENT_SKIN_KEY = "Default";
        private const string CURRENT_SKIN_KEY_PROPERTY_NAME = "CurrentSkinKey";
        /// <summary>
        /// Storage key under which the chosen skin key is saved and loaded.
        /// </summary>
        private const string ISOLATED_STORAGE_DATA_KEY = "Ellaza.Framework.Common.Controls.CtrSkins.Data";
        private const string SKIN_DESCRIPTOR_PROPERTY_NAME = "SkinDescriptor";
        /// <summary>
        /// Static, so saves from every manager instance in the process are serialized on the same
        /// lock.
        /// </summary>
        private static readonly object m_LockObj = new object();        
        #endregion

        #region ==属性==
        #region  -- CurrentSkinKey 获取 / 设置 当前的Skin Key --
        /// <summary>
        /// A new manager reports "Default" until its Loaded handler reads a stored key.
        /// </summary>
        public static readonly DependencyProperty CurrentSkinKeyProperty = DependencyProperty.Register(
           CURRENT_SKIN_KEY_PROPERTY_NAME,
           typeof(string),
           typeof(SkinManager),
           new PropertyMetadata(DEFAULT_CURRENT_SKIN_KEY, OnCurrentSkinKeyPropertyChanged));
        public string CurrentSkinKey
        {
            get
            {
                return (string)GetValue(CurrentSkinKeyProperty);
            }
            set
            {
                SetValue(CurrentSkinKeyProperty, value);
            }
        }
        #endregion
        #endregion

        public SkinManager()
        {
            // Storage is read on Loaded, not in the constructor.
            Loaded += SkinManagerControl_Loaded;
        }

        #region ==事件==
        #region  -- CurrentSkinKeyChanged 事件：当Skin Key变化后激发该事件 --
        /// <summary>
        /// Raised after every CurrentSkinKey change, before the key is saved.
        /// </summary>
        public event EventHandler CurrentSkinKeyChanged;
        #endregion
        #endregion

        #region ==附加属性==
        #region  -- SkinDescriptor 获取/设置**SkinDescriptor**附加属性 --
        /// <summary>
        /// The change callback routes through SetSkinDescriptor, so a descriptor set in XAML also
        /// gets its Owner. The nested SetValue stores the same value and raises no second change.
        /// </summary>
        public static readonly DependencyProperty SkinDescriptorProperty = DependencyProperty.RegisterAttached(
            SKIN_DESCRIPTOR_PROPERTY_NAME,
            typeof(SkinDescriptor),
            typeof(SkinManager),
            new PropertyMetadata(null, OnSkinDescriptorPropertyChanged));
        #endregion
        #endregion

        #region ==静态方法==
        /// <summary>
        /// CurrentSkinKey属性值发生变化后调用
        /// </summary>
        /// <param name="dependencyObject">依赖对象（注：对象类型为<see cref="SkinManager"/>）</param>
        /// <param name="e">事件参数</param>
        private static void OnCurrentSkinKeyPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            var _this = (SkinManager)dependencyObject;
            // Listeners run first and already see the new CurrentSkinKey.
            _this.OnCurrentSkinKeyChanged(EventArgs.Empty);
            string storageSkinKey = LoadSkinKey();
            // Compares with storage to skip redundant writes. Example: Loaded assigns a stored
            // "Blue", storage already holds "Blue", so nothing is saved. A null or empty key is
            // never saved, so storage keeps its previous value.
            if (storageSkinKey != (string)e.NewValue
                && !string.IsNullOrEmpty((string)e.NewValue))
            {
                SaveSkinKey((string)e.NewValue);
            }
        }

        /// <summary>
        /// SkinDescriptor属性值发生变化后调用
        /// </summary>
        /// <param name="d">依赖对象（注：对象类型为<see cref="SkinManager"/>）</param>
        /// <param name="e">事件参数</param>
        private static void OnSkinDescriptorPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SetSkinDescriptor(d, (SkinDescriptor)e.NewValue);
        }

        /// <summary>
        /// 得到当前的Skin Key
        /// </summary>
        /// <returns>当前的Skin Key字符串（注：如果没有Skin则返回默认值）</returns>
        public static string GetCurrentSkinKey()
        {
            // Null comes back when nothing is stored or in design mode; both yield "Default".
            var storageSkinKey = LoadSkinKey();
            if (string.IsNullOrEmpty(storageSkinKey))
            {
                return DEFAULT_CURRENT_SKIN_KEY;
            }
            else
            {
                return storageSkinKey;
            }
        }

        /// <summary>
        /// 获取附加属性SkinDescriptor的Value
        /// </summary>
        /// <param name="obj">属性所属的对象</param>
        /// <returns>附加属性SkinDescriptor的Value</returns>
        public static SkinDescriptor GetSkinDescriptor(DependencyObject obj)
        {
            return (SkinDescriptor)obj.GetValue(SkinDescriptorProperty);
        }

        /// <summary>
        /// 设置当前的Skin Key
        /// </summary>
        /// <param name="skinKey">当前的Skin Key（注：为NULL时不设置）</param>
        public static void SetCurrentSkinKey(String skinKey)
        {
            // Writes storage only. A live manager does not change its CurrentSkinKey until its
            // next Loaded reads the stored value.
            if (!string.IsNullOrEmpty(skinKey))
            {
                SaveSkinKey(skinKey);
            }
        }

        /// <summary>
        /// 设置附加属性SkinDescriptor的Value
        /// </summary>
        /// <param name="obj">属性所属的对象</param>
        /// <param name="skinDescriptor">附加属性SkinDescriptor的Value</param>
        public static void SetSkinDescriptor(DependencyObject obj, SkinDescriptor skinDescriptor)
        {
            // Owner must be set before the value is stored, because setting it triggers the skin
            // lookup; a null descriptor (the property cleared) has no owner to set.
            if (skinDescriptor != null)
            {
                skinDescriptor.Owner = obj;
            }
            obj.SetValue(SkinDescriptorProperty, skinDescriptor);
        }

        /// <summary>
        /// 读取Skin Key
        /// </summary>
        /// <returns>读取到的Skin Key字符串</returns>
        private static string LoadSkinKey()
        {
            // Returning null makes callers fall back to the default key.
            if (DesignMode.DesignModeEnabled)
            {
                return null;
            }
            return StorageXmlHelper.LoadObject<string>(ISOLATED_STORAGE_DATA_KEY);
        }

        /// <summary>
        /// 保存Skin Key
        /// </summary>
        /// <param name="skinKey">被保存的Skin Key</param>
        private static void SaveSkinKey(string skinKey)
        {
            if (DesignMode.DesignModeEnabled)
            {
                return;
            }
            // The lock covers only the write; LoadSkinKey reads without it.
            lock (m_LockObj)
            {
                StorageXmlHelper.SaveObject(skinKey, ISOLATED_STORAGE_DATA_KEY);
            }
        }
        #endregion

        #region ==内部方法==
        /// <summary>
        /// 激发事件CurrentSkinKeyChanged
        /// </summary>
        /// <param name="e">事件参数</param>
        protected virtual void OnCurrentSkinKeyChanged(EventArgs e)
        {
            if (CurrentSkinKeyChanged != null)
            {
                CurrentSkinKeyChanged(this, e);
            }
        }
        #endregion

        #region ==事件处理==
        /// <summary>
        /// Loaded事件处理程序
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">事件参数</param>
        private void SkinManagerControl_Loaded(object sender, RoutedEventArgs e)
        {
            var loadedSkinKey = LoadSkinKey();
            // A null stored key leaves the default in place. Assigning a different key runs
            // OnCurrentSkinKeyPropertyChanged, which raises CurrentSkinKeyChanged and refreshes
            // every subscribed descriptor; the save there is skipped because storage already
            // matches.
            if (loadedSkinKey != null && loadedSkinKey != CurrentSkinKey)
            {
                CurrentSkinKey = loadedSkinKey;
            }
        }
        #endregion
    }
}
