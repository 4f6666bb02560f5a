using System.Collections.Generic;
using Ellaza.Framework.Common.Localization;
using Windows.UI.Popups;
using Windows.UI.Xaml.Navigation;
using Ellaza.Framework.Common.Helpers;
using System.Threading;
using System.Net.NetworkInformation;

namespace Ellaza.Framework.Common.Services
{
    /// <summary>
    /// Base view model holding the navigation parameters and mode and the error flag, and showing
    /// service errors to the user.
    /// </summary>
    public class ServiceViewModel : ViewModelBase
    {
        private bool m_ErrorOccured;
        public bool ErrorOccured
        {
            get { return m_ErrorOccured; }
            set { SetProperty(ref m_ErrorOccured, value); }
        }

        private NavigationMode? m_NavigationMode;
        /// <summary>
        /// The NavigationMode in wich the page was navigated to
        /// </summary>
        public NavigationMode? NavigationMode
        {
            get { return m_NavigationMode; }
            set { SetProperty(ref m_NavigationMode, value); }
        }

        private string m_PageTitle;
        public string PageTitle
        {
            get { return m_PageTitle; }
            set { SetProperty(ref m_PageTitle, value); }
        }

        public Dictionary<string, object> Parameters { get; private set; }

        /// <summary>
        /// Parameters is never null when called from ServicePage, which passes an empty dictionary
        /// when the navigation parameter is not a dictionary.
        /// </summary>
        public virtual void OnInitialize(Dictionary<string, object> parameters)
        {
            Parameters = parameters;
        }
        public virtual void OnPageLoaded()
        {
        }
        public virtual void OnPageNavigatedTo(NavigationEventArgs e)
        {
        }
        public virtual void OnPageUnloaded()
        {
        }

        protected virtual void OnServiceError<T>(ResponseContainer<T> responseContainer)
        {
        }

        /// <summary>
        /// A missing network takes precedence over the given message, then the response's own error
        /// message, and a generic message is the last fallback. The dialog is not awaited, so this
        /// returns before the user closes it.
        /// </summary>
        protected virtual void OnServiceErrorShow<T>(ResponseContainer<T> responseContainer, string messageIfError = null)
        {
            string message;

            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                message = CmnLocalizedResources.Instance.GetString("Application_NoNetwork_Error");
            }
            else if (!string.IsNullOrEmpty(messageIfError))
            {
                message = messageIfError;
            }
            else if (responseContainer != null && !string.IsNullOrEmpty(responseContainer.ErrorMessage))
            {
                message = responseContainer.ErrorMessage;
            }
            else
            {
                message = CmnLocalizedResources.Instance.GetString("ServiceViewModel_ServiceErrorOccured_GeneralMessage");
            }

            //show the message
            MessageDialog dialog = new MessageDialog(message, CmnLocalizedResources.Instance.GetString("ServiceViewModel_ServiceErrorOccured_MessageCaption"));
            dialog.ShowAsync();
        }

        /// <summary>
        /// Refresh the page context (after navigation from other pages).
        /// Default implementation is to refresh the page's ViewModelBase.
        /// </summary>
        public virtual void RefreshData()
        {
            // Clearing the flag lets the next failed call show its dialog again.
            ErrorOccured = false;
        }

        #region Handle async methods

        /// <summary>
        /// Trigger for all async methods to be executed. Call this method from all async method wich 
        /// must return in the UI Thread and handle the errors
        /// 
        /// This method must be locked to avoid race conditions
        /// </summary>
        /// <typeparam name="T">Type of response data</typeparam>
        /// <param name="responseContainer">The response</param>
        /// <param name="messageIfError">The message to show to the user in case of error</param>
        protected void AsyncMethodCompleted<T>(ResponseContainer<T> responseContainer, string messageIfError = null, bool alwaysShowErrors = false)
        {
            // The lock makes error handling run one call at a time, so two failures together show
            // only one dialog.
            bool _lockTaken = false;
            try
            {
                Monitor.Enter(m_LockObj, ref _lockTaken);
                HandleErrors(responseContainer, messageIfError, alwaysShowErrors);
            }
            finally
            {
                if (_lockTaken)
                {
                    Monitor.Exit(m_LockObj);
                }
            }
        }

        // a lock object to use when accesing shared resources through async code
        // use this to avoid race conditions
        private readonly object m_LockObj = new object();

        /// <summary>
        /// The view model has done an async method that may return errors. Handle it.
        /// 
        /// In case of error flag the view model with the error and call the appropiate methods
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="responseContainer"></param>
        /// <param name="messageIfError"></param>
        /// <param name="alwaysShowErrors"></param>
        protected virtual void HandleErrors<T>(ResponseContainer<T> responseContainer, string messageIfError, bool alwaysShowErrors)
        {
            // OnServiceError runs on every failure, even when no dialog is shown.
            bool showError;
            if (IsReponseFailed(responseContainer, alwaysShowErrors, out showError))
            {
                OnServiceError(responseContainer);
            }

            if (showError)
            {
                // Errors forced to show do not set the flag, so they don't hide later dialogs.
                if (!alwaysShowErrors)
                {
                    ErrorOccured = true;
                }
                OnServiceErrorShow(responseContainer, messageIfError);
            }
        }

        protected virtual bool IsReponseFailed<T>(ResponseContainer<T> responseContainer, bool alwaysShowErrors, out bool showError)
        {
            // responseContainer must not be null here. A failure is a non-null Exception or
            // Success set to false.
            if (responseContainer.Exception != null || !responseContainer.Success)
            {
                // Only the first failure shows until ErrorOccured is cleared by RefreshData,
                // unless alwaysShowErrors is set.
                showError = !ErrorOccured || alwaysShowErrors;
                return true;
            }
            else
            {
                showError = false;
            }
            return false;
        }
        #endregion
    }
}
