using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Behaviors.Base
{
    /// <summary>
    /// A base class for behavior with a strongly typed associated object.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : FrameworkElement
    {
        #region Properties

        /// <summary>
        /// A <typeparamref name="T"/> instance.
        /// </summary>
        public new T AssociatedObject
        {
            get
            {
                // Throws InvalidCastException if the base property was given an element that is
                // not a T.
                return (T) base.AssociatedObject;
            }
            set
            {
                // Goes through the base setter so detach and attach still run.
                base.AssociatedObject = value;
            }
        }
        #endregion
    }
}
