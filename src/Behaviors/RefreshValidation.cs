/*
 * Validates a ValidationControl when the behavior attaches, passing false and IgnoreInitialMode to
 * Validate; for any other element type it does nothing extra. The base class calls OnAttached
 * again when an unloaded element is loaded, so validation repeats on each such reload but not on
 * the first Loaded after attaching.
 */
using Ellaza.Framework.Common.Behaviors.Base;
using Ellaza.Framework.Common.Controls;
using Windows.ApplicationModel;
using Windows.UI.Xaml;

namespace Ellaza.Framework.Common.Behaviors
{
    /// <summary>
    /// Executes validation for a specified <see cref="ValidationControl"/>.
    /// </summary>
    public class RefreshValidation : Behavior<FrameworkElement>
    {
        #region Constants and Fields

        /// <summary>
        /// Defaults to true and is handed unchanged as the second argument of Validate.
        /// </summary>
        public static readonly DependencyProperty IgnoreInitialModeProperty = DependencyProperty.Register("IgnoreInitialMode",
                                                                                                  typeof (bool),
                                                                                                  typeof (RefreshValidation),
                                                                                                  new PropertyMetadata
                                                                                                      (true));

        private const string IGNORE_INITIAL_MODE_PROPERTY_NAME = "IgnoreInitialMode";

        #endregion

        #region Properties

        public bool IgnoreInitialMode
        {
            get { return (bool) GetValue(IgnoreInitialModeProperty); }
            set { SetValue(IgnoreInitialModeProperty, value); }
        }

        #endregion

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();
            // The 'as' cast yields null for elements that are not a ValidationControl, and those
            // are skipped.
            var control = AssociatedObject as ValidationControl;
            if (control != null)
            {
                control.Validate(false, IgnoreInitialMode);
            }
        }
        #endregion
    }
}
