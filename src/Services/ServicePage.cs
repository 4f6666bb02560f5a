using System.Collections.Generic;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Ellaza.Framework.Common.Services;

namespace Ellaza.Framework.Common.Services
{
    /// <summary>
    /// Base page that drives a ServiceViewModel through the navigation lifecycle. DataContext must
    /// hold a ServiceViewModel before navigation, or the casts below throw.
    /// </summary>
    public class ServicePage : PageBase
    {
        public ServicePage()
            : base()
        {
        }

        private NavigationMode? m_NavigationMode;
        /// <summary>
        /// The NavigationMode in wich the page was navigated to
        /// </summary>
        protected NavigationMode? NavigationMode
        {
            get { return m_NavigationMode; }
            // Setting the mode also pushes it to the view model, so DataContext must already be a
            // ServiceViewModel here, including when it is reset to null on unload.
            private set
            {
                m_NavigationMode = value;
                ViewModelBase.NavigationMode = value;
            }
        }

        /// <summary>
        /// Typed access to the page's ViewModelBase.
        /// </summary>
        protected ServiceViewModel ViewModelBase
        {
            get { return (ServiceViewModel)DataContext; }
        }

        /// <summary>
        /// Refreshes the data in the ViewModelBase.
        /// </summary>
        protected virtual void OnRefreshData()
        {
            ViewModelBase.RefreshData();
        }

        /// <summary>
        /// Refreshes the data in the ViewModelBase.
        /// </summary>
        public override void RefreshPage()
        {
            // The base refresh runs before the view model data is refreshed.
            base.RefreshPage();
            OnRefreshData();
        }
        #region Events

        /// <summary>
        /// This method is invoked when the page navigation service has navigated to this page.
        /// </summary>
        /// 
        /// <param name="e">Event data containing navigation service type and target page. If it is the first time this page is navigated to, any navigation parameter will also be passed along.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The view model gets its parameters before the mode is stored, so OnInitialize sees
            // the mode from the previous visit, or null.
            base.OnNavigatedTo(e);

            // Initialize the ViewModelBase.
            ViewModelBase.OnInitialize(e.Parameter as Dictionary<string, object> ?? new Dictionary<string, object>());

            // Save the page's navigation mode for later use
            NavigationMode = e.NavigationMode;

            // A page that is already loaded won't raise OnPageLoaded again, so a new navigation to
            // it initializes here. Back and forward navigations to a loaded page skip
            // initialization.
            if (IsPageLoaded && e.NavigationMode == Windows.UI.Xaml.Navigation.NavigationMode.New)
            {
                InitializeServicePage(e.NavigationMode);
            }
            ViewModelBase.OnPageNavigatedTo(e);
        }

        /// <summary>
        /// This method is invoked when the page is loaded for the first time.
        /// </summary>
        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            // Initializes only when a navigation happened before load. The mode is null after an
            // unload until the next navigation.
            if (NavigationMode != null)
            {
                InitializeServicePage(NavigationMode.Value);
            }

            ViewModelBase.OnPageLoaded();
        }

        /// <summary>
        /// This method is invoked when the page is is no longer visible.
        /// </summary>
        protected override void OnPageUnloaded()
        {
            base.OnPageUnloaded();
            // Notify the ViewModelBase that the page was unloaded
            ViewModelBase.OnPageUnloaded();
            // Cleared after the view model is told, so a later load without a new navigation does
            // not initialize again.
            NavigationMode = null;
        }

        #endregion

        /// <summary>
        /// Navigates the current frame back to its previous page.
        /// </summary>
        /// 
        /// <param name="frame">The Frame that contains the page in its Content property</param>
        public virtual void GoBack(Frame frame)
        {
            frame.GoBack();
        }

        /// <summary>
        /// Ovveride this method to intialize the service page
        /// </summary>
        /// <param name="navigationMode"></param>
        protected virtual void InitializeServicePage(NavigationMode navigationMode)
        {
        }
    }
}
