using System;
using Ellaza.Framework.Common.EventArguments;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Helpers
{
    /// <summary>
    /// Raises ValueChanged, with the old and the new value, each time one dependency property of the
    /// source changes.
    /// </summary>
    public class DependencyPropertyChangedListener
    {
        private readonly DependencyProperty m_Property;

        private object m_Value;

        public event EventHandler<DependencyPropertyValueChangedEventArgs> ValueChanged;

        private DependencyPropertyChangedListener(DependencyObject source, DependencyProperty property)
        {
            m_Property = property;
            m_Value = source.GetValue(property);
            source.RegisterPropertyChangedCallback(property, Source_PropertyChanged);
        }

        /// <summary>
        /// The property is found by name with ReflectionHelper on the source's runtime type.
        /// </summary>
        public static DependencyPropertyChangedListener Create(DependencyObject source, string propertyName)
        {
            return new DependencyPropertyChangedListener(source, ReflectionHelper.GetDependencyProperty(source.GetType(), propertyName));
        }

        private void Source_PropertyChanged(DependencyObject sender, DependencyProperty dp)
        {
            object oldValue = m_Value;
            m_Value = sender.GetValue(m_Property);

            if (ValueChanged != null)
            {
                ValueChanged(this, new DependencyPropertyValueChangedEventArgs(oldValue, m_Value));
            }
        }
    }
}
