using Windows.ApplicationModel;
using Windows.System;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Behaviors.Base
{
    /// <summary>
    /// A base class for behavior, which doesn't require generic argument.
    /// </summary>
    public abstract class Behavior : DependencyObject
    {
        #region Constants and Fields
        private FrameworkElement m_AssociatedObject;
        /// <summary>
        /// Non-null only while the hooks are attached to the current element; Loaded and Unloaded
        /// use it to avoid running attach or detach twice.
        /// </summary>
        private FrameworkElement m_LastAssociatedObject;
        #endregion

        #region Properties

        /// <summary>
        /// The associated object for this behavior instance.
        /// </summary>
        public FrameworkElement AssociatedObject
        {
            get
            {
                return m_AssociatedObject;
            }
            set
            {
                // OnDetaching runs while the old element is still assigned, so overrides can
                // unhook from it; the old element's Loaded and Unloaded then no longer reach this
                // behavior. Assigning null only detaches.
                if (m_AssociatedObject != null)
                {
                    OnDetaching();
                    m_AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
                    m_AssociatedObject.Loaded -= AssociatedObjectLoaded;
                }
                m_AssociatedObject = value;
                if (value != null)
                {
                    OnAttached();
                }
            }
        }
        #endregion

        #region Methods

        protected virtual void OnAttached()
        {
            m_LastAssociatedObject = m_AssociatedObject;
            // Removing first keeps one subscription when OnAttached runs again from Loaded.
            m_AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            m_AssociatedObject.Unloaded += AssociatedObjectUnloaded;
            m_AssociatedObject.Loaded -= AssociatedObjectLoaded;
            m_AssociatedObject.Loaded += AssociatedObjectLoaded;
        }

        protected virtual void OnDetaching()
        {
            m_LastAssociatedObject = null;
        }

        #region Event handlers

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // Only a Loaded that follows an Unloaded re-runs OnAttached; the first Loaded after
            // the setter does not.
            if (Equals(m_LastAssociatedObject, m_AssociatedObject) == false)
            {
                OnAttached();
            }
            m_LastAssociatedObject = m_AssociatedObject;
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            // A repeated Unloaded does not detach a second time.
            if (Equals(m_LastAssociatedObject, m_AssociatedObject))
            {
                OnDetaching();
            }
            m_LastAssociatedObject = null;
        }

        #endregion
        #endregion
    }
}
