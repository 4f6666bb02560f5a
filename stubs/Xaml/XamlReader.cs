// Stand-in for the Windows Runtime's XamlReader (Windows.UI.Xaml.Markup): reads the XAML that a
// Themes/Generic.xaml uses, and no more. Not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace Windows.UI.Xaml.Markup
{
    /// <summary>
    /// Element types from the presentation namespace and "using:" namespaces, x:Name, x:Key, plain
    /// attribute values converted to the property type, attached Owner.Property attributes,
    /// property elements and content properties. Templates stay unread until used; in a template,
    /// {TemplateBinding Name} follows the templated control's Name property, and other values in
    /// braces are left unset.
    /// </summary>
    public static class XamlReader
    {
        private const string PRESENTATION_NAMESPACE = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private const string XAML_NAMESPACE = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static object Load(string xaml)
        {
            return new Reader(null, new Dictionary<string, object>()).Create(XDocument.Parse(xaml).Root);
        }

        internal static object LoadTemplateContent(XElement content, DependencyObject templatedParent, Dictionary<string, object> names)
        {
            return new Reader(templatedParent, names).Create(content);
        }

        private static Type ResolveType(string namespaceName, string localName)
        {
            if (namespaceName == PRESENTATION_NAMESPACE)
            {
                return typeof(XamlReader).GetTypeInfo().Assembly.GetTypes().First(type => type.Name == localName && type.Namespace.StartsWith("Windows.UI.Xaml"));
            }
            string clrNamespace = namespaceName.Substring("using:".Length);
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(clrNamespace + "." + localName))
                .First(type => type != null);
        }

        private static Type ResolveType(XElement context, string prefixedName)
        {
            int colon = prefixedName.IndexOf(':');
            XNamespace ns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(prefixedName.Substring(0, colon));
            return ResolveType(ns.NamespaceName, prefixedName.Substring(colon + 1));
        }

        private sealed class Reader
        {
            private readonly DependencyObject m_TemplatedParent;

            private readonly Dictionary<string, object> m_Names;

            private Type m_StyleTargetType;

            internal Reader(DependencyObject templatedParent, Dictionary<string, object> names)
            {
                m_TemplatedParent = templatedParent;
                m_Names = names;
            }

            internal object Create(XElement element)
            {
                object instance = Activator.CreateInstance(ResolveType(element.Name.NamespaceName, element.Name.LocalName));
                DependencyObject dependencyObject = instance as DependencyObject;
                if (dependencyObject != null)
                {
                    dependencyObject.TemplatedParent = m_TemplatedParent;
                    dependencyObject.NameScope = m_Names;
                }
                foreach (XAttribute attribute in element.Attributes())
                {
                    SetAttribute(instance, element, attribute);
                }
                FrameworkTemplate template = instance as FrameworkTemplate;
                if (template != null)
                {
                    template.Content = element.Elements().FirstOrDefault();
                    return instance;
                }
                Type outerStyleTargetType = m_StyleTargetType;
                if (instance is Style)
                {
                    m_StyleTargetType = ((Style)instance).TargetType;
                }
                foreach (XElement child in element.Elements())
                {
                    if (child.Name.LocalName.Contains("."))
                    {
                        SetPropertyElement(instance, child);
                    }
                    else if (instance is IDictionary)
                    {
                        Add(instance, child);
                    }
                    else
                    {
                        ContentPropertyAttribute content = instance.GetType().GetTypeInfo().GetCustomAttribute<ContentPropertyAttribute>(true);
                        PropertyInfo property = instance.GetType().GetRuntimeProperty(content.Name);
                        object current = property.GetValue(instance);
                        if (current is IList || current is IDictionary)
                        {
                            Add(current, child);
                        }
                        else
                        {
                            property.SetValue(instance, Create(child));
                        }
                    }
                }
                m_StyleTargetType = outerStyleTargetType;
                return instance;
            }

            private void Add(object collection, XElement child)
            {
                object value = Create(child);
                IDictionary dictionary = collection as IDictionary;
                if (dictionary != null)
                {
                    object key = (string)child.Attribute(XName.Get("Key", XAML_NAMESPACE));
                    dictionary[key ?? ((Style)value).TargetType] = value;
                }
                else
                {
                    ((IList)collection).Add(value);
                }
            }

            private void SetAttribute(object instance, XElement element, XAttribute attribute)
            {
                string name = attribute.Name.LocalName;
                if (attribute.Value.StartsWith("{TemplateBinding ") && m_TemplatedParent != null)
                {
                    DependencyObject target = (DependencyObject)instance;
                    DependencyProperty targetProperty = DependencyProperty.Find(instance.GetType(), name);
                    DependencyProperty source = DependencyProperty.Find(m_TemplatedParent.GetType(), attribute.Value.Substring(17).TrimEnd('}').Trim());
                    target.SetValue(targetProperty, m_TemplatedParent.GetValue(source));
                    m_TemplatedParent.RegisterPropertyChangedCallback(source, (sender, dp) => target.SetValue(targetProperty, sender.GetValue(dp)));
                    return;
                }
                // Values in braces other than {TemplateBinding} are skipped here; the real
                // XamlReader evaluates markup extensions such as {StaticResource} and {Binding}.
                if (attribute.IsNamespaceDeclaration || attribute.Value.StartsWith("{"))
                {
                    return;
                }
                if (attribute.Name.NamespaceName == XAML_NAMESPACE)
                {
                    if (name == "Name")
                    {
                        m_Names[attribute.Value] = instance;
                        PropertyInfo nameProperty = instance.GetType().GetRuntimeProperty("Name");
                        if (nameProperty != null)
                        {
                            nameProperty.SetValue(instance, attribute.Value);
                        }
                    }
                    return;
                }
                if (name.Contains("."))
                {
                    string[] parts = name.Split('.');
                    MethodInfo setter = ResolveType(element, parts[0]).GetRuntimeMethods().First(method => method.IsStatic && method.Name == "Set" + parts[1]);
                    setter.Invoke(null, new[] { instance, Convert(attribute.Value, setter.GetParameters()[1].ParameterType, element) });
                    return;
                }
                Setter styleSetter = instance as Setter;
                if (styleSetter != null && name == "Property")
                {
                    styleSetter.Property = DependencyProperty.Find(m_StyleTargetType, attribute.Value);
                    return;
                }
                if (styleSetter != null && name == "Value")
                {
                    styleSetter.Value = Convert(attribute.Value, styleSetter.Property.PropertyType, element);
                    return;
                }
                PropertyInfo property = instance.GetType().GetRuntimeProperty(name);
                property.SetValue(instance, Convert(attribute.Value, property.PropertyType, element));
            }

            /// <summary>
            /// Owner.Property: a property of the element itself, else an attached one through the
            /// owner's static Get (a collection to add to) or Set method.
            /// </summary>
            private void SetPropertyElement(object instance, XElement element)
            {
                string[] parts = element.Name.LocalName.Split('.');
                Type owner = ResolveType(element.Name.NamespaceName, parts[0]);
                if (owner.GetTypeInfo().IsAssignableFrom(instance.GetType().GetTypeInfo()))
                {
                    PropertyInfo property = instance.GetType().GetRuntimeProperty(parts[1]);
                    object current = property.GetValue(instance);
                    if (current is IList || current is IDictionary)
                    {
                        foreach (XElement child in element.Elements())
                        {
                            Add(current, child);
                        }
                    }
                    else
                    {
                        property.SetValue(instance, Create(element.Elements().First()));
                    }
                    return;
                }
                MethodInfo getter = owner.GetRuntimeMethods().FirstOrDefault(method => method.IsStatic && method.Name == "Get" + parts[1]);
                object attached = getter == null ? null : getter.Invoke(null, new[] { instance });
                if (attached is IList)
                {
                    foreach (XElement child in element.Elements())
                    {
                        Add(attached, child);
                    }
                    return;
                }
                MethodInfo setter = owner.GetRuntimeMethods().First(method => method.IsStatic && method.Name == "Set" + parts[1]);
                setter.Invoke(null, new[] { instance, Create(element.Elements().First()) });
            }

            private object Convert(string value, Type type, XElement context)
            {
                if (type == typeof(string) || type == typeof(object))
                {
                    return value;
                }
                if (type.GetTypeInfo().IsEnum)
                {
                    return Enum.Parse(type, value);
                }
                if (type == typeof(Type))
                {
                    return ResolveType(context, value);
                }
                if (type == typeof(Thickness))
                {
                    double[] lengths = value.Split(',').Select(length => double.Parse(length, CultureInfo.InvariantCulture)).ToArray();
                    // Only one or four comma-separated lengths are read here, whereas XAML also
                    // accepts two values and space-separated lists.
                    return lengths.Length == 1 ? new Thickness(lengths[0]) : new Thickness(lengths[0], lengths[1], lengths[2], lengths[3]);
                }
                if (type == typeof(KeyTime))
                {
                    return KeyTime.FromTimeSpan(TimeSpan.Parse(value, CultureInfo.InvariantCulture));
                }
                if (type == typeof(Uri))
                {
                    return new Uri(value, UriKind.RelativeOrAbsolute);
                }
                // Only hex colors are read here; the real XamlReader also accepts named colors
                // such as "Red" for a Brush.
                if (type == typeof(Brush))
                {
                    // "#AARRGGBB" or "#RRGGBB".
                    uint argb = uint.Parse(value.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    if (value.Length == 7)
                    {
                        argb |= 0xFF000000;
                    }
                    return new SolidColorBrush(new Color { A = (byte)(argb >> 24), R = (byte)(argb >> 16), G = (byte)(argb >> 8), B = (byte)argb });
                }
                return global::System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
        }
    }
}
