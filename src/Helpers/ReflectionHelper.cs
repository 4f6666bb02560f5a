using System;
using System.Reflection;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Helpers
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// A new instance made by the type's parameterless constructor.
        /// </summary>
        public static object GetDefaultInstance(Type type)
        {
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// The DependencyProperty that the type or a base type exposes as a public static field or
        /// property named name + "Property"; null when there is none.
        /// </summary>
        public static DependencyProperty GetDependencyProperty(Type type, string name)
        {
            string memberName = name + "Property";

            for (Type current = type; current != null; current = current.GetTypeInfo().BaseType)
            {
                FieldInfo field = current.GetTypeInfo().GetDeclaredField(memberName);
                if (field != null && field.IsStatic && field.IsPublic)
                {
                    return (DependencyProperty)field.GetValue(null);
                }

                PropertyInfo property = current.GetTypeInfo().GetDeclaredProperty(memberName);
                if (property != null && property.GetMethod.IsStatic && property.GetMethod.IsPublic)
                {
                    return (DependencyProperty)property.GetValue(null);
                }
            }

            return null;
        }
    }
}
