/*
 * Attaches a list of property-to-skin-item mappings to an element and keeps those properties in
 * step with a SkinManager's current skin key. SkinManager.SetSkinDescriptor sets Owner. If no
 * manager is bound yet, the descriptor waits for the owner's first LayoutUpdated, or for Loaded
 * when no UserControl is found yet, and then takes the first SkinManager in that UserControl's
 * Resources. Once it has a manager it subscribes to CurrentSkinKeyChanged. A change of owner, of
 * the PropertyDescriptors collection reference, of the manager or of the key reruns
 * SetSkinOnElement, which writes each described property on the owner; it does nothing until owner
 * and manager are both present.
 */
namespace Ellaza.Framework.Common.Controls.CtrSkins
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Helpers;

    /// <summary>
    /// Skin描述器
    /// </summary>
    public class SkinDescriptor : DependencyObject
    {
        #region ==字段==
        /// <summary>
        /// Registration names for the dependency properties below; each must match its CLR
        /// wrapper's name.
        /// </summary>
        private const string PROPERTY_DESCRIPTORS_PROPERTY_NAME = "PropertyDescriptors";
        private const string SKIN_MANAGER_PROPERTY_NAME = "SkinManager";
        #endregion

        #region ==属性==
        #region  -- Owner 获取 / 设置 附加属性所属的DependencyObject --
        /// <summary>
        /// A plain field, not a dependency property, so only the setter below reacts to a change.
        /// </summary>
        private DependencyObject m_Owner;
        /// <summary>
        /// 获取 / 设置 附加属性所属的DependencyObject
        /// </summary>
        internal DependencyObject Owner
        {
            get
            {
                return m_Owner;
            }
            set
            {
                // Assigning the same owner again only stores it: no handlers move and the skin is
                // not reapplied.
                bool isOwnerChanged = !object.Equals(m_Owner, value);
                // Taken before the overwrite so the old element's LayoutUpdated handler can still
                // be removed.
                FrameworkElement oldElement = m_Owner as FrameworkElement;
                m_Owner = value;
                if (isOwnerChanged)
                {
                    // The previous owner's lookup is no longer wanted.
                    if (oldElement != null)
                    {
                        oldElement.LayoutUpdated -= Owner_LayoutUpdated;
                    }
                    FrameworkElement element = Owner as FrameworkElement;
                    // The layout hook is only needed to discover a manager; when one is already
                    // set, for example by binding, SetSkinOnElement below can apply the skin at
                    // once.
                    if (element != null && SkinManager == null)
                    {
                        // Removing before adding keeps exactly one subscription on this element.
                        element.LayoutUpdated -= Owner_LayoutUpdated;
                        element.LayoutUpdated += Owner_LayoutUpdated;
                    }
                    // Returns early while the manager is still unknown; the discovery path applies
                    // the skin later.
                    SetSkinOnElement();
                }
            }
        }
        #endregion

        #region  -- PropertyDescriptors 获取 / 设置 属性描述器集合 --
        /// <summary>
        /// The change callback fires only when the whole collection is replaced. No
        /// CollectionChanged handler is attached, so items added later take effect on the next skin
        /// application.
        /// </summary>
        public static readonly DependencyProperty PropertyDescriptorsProperty = DependencyProperty.Register(
            PROPERTY_DESCRIPTORS_PROPERTY_NAME,
            typeof(ObservableCollection<SkinPropertyDescriptor>),
            typeof(SkinDescriptor),
            new PropertyMetadata(null, OnPropertyDescriptorsPropertyChanged));
        public ObservableCollection<SkinPropertyDescriptor> PropertyDescriptors
        {
            get
            {
                return (ObservableCollection<SkinPropertyDescriptor>)GetValue(PropertyDescriptorsProperty);
            }
            set
            {
                SetValue(PropertyDescriptorsProperty, value);
            }
        }
        #endregion

        #region  -- SkinManager 获取 / 设置 **上下文SkinManager **  --
        /// <summary>
        /// Either set directly or filled in by SetSkinManager from the page resources; either way
        /// the change callback below moves the key-change subscription.
        /// </summary>
        public static readonly DependencyProperty SkinManagerProperty = DependencyProperty.Register(
            SKIN_MANAGER_PROPERTY_NAME,
            typeof(SkinManager),
            typeof(SkinDescriptor),
            new PropertyMetadata(null, OnSkinManagerPropertyChanged));
        public SkinManager SkinManager
        {
            get
            {
                return (SkinManager)GetValue(SkinManagerProperty);
            }
            set
            {
                SetValue(SkinManagerProperty, value);
            }
        }
        #endregion
        #endregion

        #region ==构造函数==
        /// <summary>
        /// 构造函数
        /// </summary>
        public SkinDescriptor()
        {
            // A fresh collection per instance, because a reference default in metadata would be
            // shared by every descriptor. The callback this raises finds no owner and returns.
            PropertyDescriptors = new ObservableCollection<SkinPropertyDescriptor>();
        }
        #endregion

        #region ==静态方法==
        /// <summary>
        /// PropertyDescriptors属性值发生变化后调用
        /// </summary>
        /// <param name="d">依赖对象（注：对象类型为<see cref="SkinDescriptor"/>）</param>
        /// <param name="e">事件参数</param>
        private static void OnPropertyDescriptorsPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var _this = (SkinDescriptor)d;
            _this.SetSkinOnElement();
        }

        /// <summary>
        /// SkinManager属性值发生变化后调用
        /// </summary>
        /// <param name="d">依赖对象（注：对象类型为<see cref="SkinDescriptor"/>）</param>
        /// <param name="e">事件参数</param>
        private static void OnSkinManagerPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SkinManager oldManager = (SkinManager)e.OldValue;
            SkinManager newManager = (SkinManager)e.NewValue;

            var _this = (SkinDescriptor)d;

            // Unhooking the old manager stops a replaced manager's key changes from still
            // reskinning this owner.
            if (oldManager != null)
            {
                oldManager.CurrentSkinKeyChanged -= _this.SkinManager_CurrentSkinKeyChanged;
            }
            if (newManager != null)
            {
                newManager.CurrentSkinKeyChanged += _this.SkinManager_CurrentSkinKeyChanged;
            }

            // Applies the new manager's current key immediately rather than waiting for its next
            // change.
            _this.SetSkinOnElement();
        }
        #endregion

        #region ==事件处理==
        /// <summary>
        /// 当页面的布局确认以后，获取**上下文SkinManager**
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">事件参数</param>
        private void Owner_LayoutUpdated(object sender, object e)
        {
            FrameworkElement element = Owner as FrameworkElement;
            if (element != null)
            {
                // LayoutUpdated fires on every layout pass; the lookup is only wanted once, so the
                // handler detaches itself first.
                element.LayoutUpdated -= Owner_LayoutUpdated;
            }

            // A manager may have arrived in the meantime, or the owner may no longer be a
            // FrameworkElement.
            if (SkinManager != null || element == null)
            {
                return;
            }

            var page = element.GetVisualParent<UserControl>();
            // With no UserControl found yet, the lookup is retried once on Loaded.
            if (page == null)
            {
                element.Loaded += Owner_Loaded;
                return;
            }

            SetSkinManager(page);
        }

        /// <summary>
        /// Loaded事件处理程序
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">事件参数</param>
        private void Owner_Loaded(object sender, RoutedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)sender;
            // One-shot as well: if there is still no UserControl, SetSkinManager returns and no
            // further attempt is made.
            frameworkElement.Loaded -= Owner_Loaded;

            var page = frameworkElement.GetVisualParent<UserControl>();
            SetSkinManager(page);
        }

        /// <summary>
        /// Skin值发生变化后引发该变化
        /// </summary>
        /// <param name="sender">引发事件的对象</param>
        /// <param name="e">事件参数</param>
        private void SkinManager_CurrentSkinKeyChanged(object sender, EventArgs e)
        {
            SetSkinOnElement();
        }
        #endregion

        #region ==内部方法==
        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="propertyDescriptor">属性描述器</param>
        /// <param name="converter">Skin转化器</param>
        private void SetProperty(SkinPropertyDescriptor propertyDescriptor, CvtSkinDecoder converter)
        {
            // Example: PropertyName "Background" with SkinItemKey "PageBrush" resolves the owner's
            // Background property by its runtime type, and sets it to whatever the converter
            // returns for value "Default" and parameter "PageBrush".
            DependencyProperty property = ReflectionHelper.GetDependencyProperty(m_Owner.GetType(), propertyDescriptor.PropertyName);
            var value = converter.Convert(SkinManager.CurrentSkinKey, null, propertyDescriptor.SkinItemKey, null);
            m_Owner.SetValue(property, value);
        }

        private void SetSkinManager(UserControl page)
        {
            if (page == null)
            {
                return;
            }
            // Takes the first SkinManager in the resource values' enumeration order; with none,
            // the property is left unchanged. Setting it runs OnSkinManagerPropertyChanged, which
            // subscribes and applies the skin.
            SkinManager manager = page.Resources.Values.OfType<SkinManager>().FirstOrDefault();
            if (manager != null)
            {
                this.SkinManager = manager;
            }
        }

        private void SetSkinOnElement()
        {
            // All three are needed: a target, a key source and the mappings.
            if (m_Owner == null || SkinManager == null || PropertyDescriptors == null)
            {
                return;
            }

            // One converter instance serves every descriptor in this pass.
            var converter = new CvtSkinDecoder();
            foreach (SkinPropertyDescriptor propertyDescriptor in PropertyDescriptors)
            {
                SetProperty(propertyDescriptor, converter);
            }
        }
        #endregion
    }
}
