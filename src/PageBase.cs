/*
 * Turns a page's Loaded and Unloaded events into the IsPageLoaded flag and the OnPageLoaded and
 * OnPageUnloaded overrides. The flag changes before the override runs, so a subclass sees
 * IsPageLoaded true inside OnPageLoaded and false inside OnPageUnloaded. RefreshPage does nothing
 * here and is left for subclasses to override.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Ellaza.Framework.Common
{
    /// <summary>
    /// A page that handles its own Loaded and Unloaded events.
    /// </summary>
    public class PageBase : Page
    {
        public PageBase()
        {
            Loaded += PageBase_Loaded;
            Unloaded += PageBase_Unloaded;
        }

        public bool IsPageLoaded { get; private set; }

        protected virtual void OnPageLoaded()
        {
        }

        protected virtual void OnPageUnloaded()
        {
        }

        public virtual void RefreshPage()
        {
        }

        private void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            IsPageLoaded = true;
            OnPageLoaded();
        }

        private void PageBase_Unloaded(object sender, RoutedEventArgs e)
        {
            IsPageLoaded = false;
            OnPageUnloaded();
        }
    }
}
