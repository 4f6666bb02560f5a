/*
 * Carries the old and new value of a changed property to event handlers; the constructor is
 * internal, so only this assembly creates instances.
 */
using System;

namespace Ellaza.Framework.Common.EventArguments
{
    public class DependencyPropertyValueChangedEventArgs : EventArgs
    {
        public object NewValue { get; private set; }

        public object OldValue { get; private set; }

        internal DependencyPropertyValueChangedEventArgs( object oldValue, object newValue )
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
