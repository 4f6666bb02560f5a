using Windows.Foundation;
using Windows.UI.Core;
using System;

namespace Ellaza.Framework.Common.Helpers
{
    /// <summary>
    /// The following method is used to simplify the pattern below where we need
    /// to "switch to the UI thread" before running code.
    /// <code>
    /// await ThreadHelper.InvokeOnMainThread(this, () => { title.Text = saying; });
    /// </code>
    /// </summary>
    public static class ThreadHelper
    {
        public static IAsyncAction InvokeOnMainThread(object sender, Action action)
        {
            // The sender argument is not used; the action always runs at Normal priority on the
            // application's dispatcher.
            return ApplicationBase.CurrentApplication.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, action.Invoke);
        }
    }
}
