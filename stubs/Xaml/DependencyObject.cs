// Stand-in for the Windows Runtime's XAML property system (Windows.UI.Xaml), written from the
// library's calls; not the real host.
using System;
using System.Collections.Generic;
using System.Reflection;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public delegate void DependencyPropertyChangedCallback(DependencyObject sender, DependencyProperty dp);

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public sealed class DependencyProperty
    {
        private readonly PropertyMetadata m_Metadata;

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            m_Metadata = metadata;
        }

        internal string Name { get; private set; }

        internal Type PropertyType { get; private set; }

        internal Type OwnerType { get; private set; }

        internal PropertyChangedCallback Callback
        {
            get { return m_Metadata == null ? null : m_Metadata.PropertyChangedCallback; }
        }

        /// <summary>
        /// The metadata default, else the default of the property type (never null for a value type).
        /// </summary>
        internal object DefaultValue
        {
            get
            {
                if (m_Metadata != null && m_Metadata.DefaultValue != null)
                {
                    return m_Metadata.DefaultValue;
                }
                return PropertyType.GetTypeInfo().IsValueType ? Activator.CreateInstance(PropertyType) : null;
            }
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
        }

        /// <summary>
        /// The public static "name + Property" field or property of the type or a base type.
        /// </summary>
        internal static DependencyProperty Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.GetTypeInfo().BaseType)
            {
                FieldInfo field = t.GetTypeInfo().GetDeclaredField(name + "Property");
                if (field != null && field.IsStatic && field.IsPublic)
                {
                    return (DependencyProperty)field.GetValue(null);
                }
                PropertyInfo property = t.GetTypeInfo().GetDeclaredProperty(name + "Property");
                if (property != null && property.GetMethod.IsStatic && property.GetMethod.IsPublic)
                {
                    return (DependencyProperty)property.GetValue(null);
                }
            }
            return null;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> m_Values = new Dictionary<DependencyProperty, object>();

        private readonly List<KeyValuePair<DependencyProperty, DependencyPropertyChangedCallback>> m_Callbacks =
            new List<KeyValuePair<DependencyProperty, DependencyPropertyChangedCallback>>();

        /// <summary>
        /// Set on objects made from a template: the control it belongs to, and the names in it.
        /// </summary>
        internal DependencyObject TemplatedParent;

        internal Dictionary<string, object> NameScope;

        public CoreDispatcher Dispatcher
        {
            // Every object returns the current window's dispatcher here; on the platform it is the
            // dispatcher of the thread the object was created on.
            get { return Window.Current.Dispatcher; }
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            // Only a local value or the default is read: no styles, inheritance, bindings or
            // animations take part in the value, as they do on the platform.
            return m_Values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        internal bool HasLocalValue(DependencyProperty dp)
        {
            return m_Values.ContainsKey(dp);
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue = GetValue(dp);
            m_Values[dp] = value;
            RaiseChanged(dp, oldValue, value);
        }

        public long RegisterPropertyChangedCallback(DependencyProperty dp, DependencyPropertyChangedCallback callback)
        {
            m_Callbacks.Add(new KeyValuePair<DependencyProperty, DependencyPropertyChangedCallback>(dp, callback));
            // There is no UnregisterPropertyChangedCallback here to take the returned token back,
            // as the platform has.
            return m_Callbacks.Count;
        }

        /// <summary>
        /// What the host itself does when one of its properties changes (layout, events).
        /// </summary>
        internal virtual void OnHostPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
        }

        private void RaiseChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (object.Equals(oldValue, newValue))
            {
                return;
            }
            OnHostPropertyChanged(dp, oldValue, newValue);
            if (dp.Callback != null)
            {
                dp.Callback(this, new DependencyPropertyChangedEventArgs(dp, oldValue, newValue));
            }
            foreach (var callback in m_Callbacks.ToArray())
            {
                if (callback.Key == dp)
                {
                    callback.Value(this, dp);
                }
            }
        }
    }
}
