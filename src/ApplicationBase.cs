/*
 * Runs the app's lifecycle. Launching and search activation both go through Launch. On the first
 * activation, Launch restores persisted data, loads the cache if a cache holder exists, builds the
 * root Frame, records its dispatcher, navigates to the start page and shows the window. Later
 * activations only navigate the existing frame. On suspension, persisted data and the cache are
 * saved while a deferral holds the suspension open. Subclasses choose the start page and other
 * settings by overriding the virtual properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Ellaza.Framework.Common
{
    public class ApplicationBase : Application
    {
        #region Constants and Fields

        private readonly PersistedDataManager m_PersistedData;

        #endregion

        #region Construtors

        public ApplicationBase()
        {
            m_PersistedData = new PersistedDataManager();
            // Suspension is routed through the virtual OnSuspending so subclasses can extend the
            // save step.
            Suspending += ApplicationBase_Suspending;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts Application.Current, so it throws InvalidCastException if the running application
        /// does not derive from ApplicationBase.
        /// </summary>
        public static ApplicationBase CurrentApplication
        {
            get
            { return (ApplicationBase) Current; }
        }

        /// <summary>
        /// Stays null until the first Launch copies the root frame's dispatcher.
        /// </summary>
        public CoreDispatcher Dispatcher { get; private set; }

        public virtual string DisplayName
        {
            get { return null; }
        }

        public bool IsLaunched { get; private set; }

        /// <summary>
        /// The type handed to Frame.Navigate as the start page; subclasses override this null
        /// default.
        /// </summary>
        public virtual Type MainFrameType
        {
            get { return null; }
        }

        public virtual PersistedDataManager PersistedData
        {
            get { return m_PersistedData; }
        }

        public virtual string SkinDataLocation
        {
            get { return null; }
        }

        public string Version
        {
            get
            {
                PackageVersion version = Package.Current.Id.Version;
                return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            }
        }
        #endregion

        #region Methods
        protected virtual void OnSuspending(SuspendingEventArgs e)
        {
            // The deferral keeps the app from being suspended until Complete is called after both
            // saves.
            SuspendingDeferral deferral = e.SuspendingOperation.GetDeferral();
            PersistedData.Save();
            if (Services.Caching.CacheHolderBase.Instance != null)
            {
                Services.Caching.CacheHolderBase.Instance.Save();
            }
            deferral.Complete();
        }

        #region Event handlers
        private void ApplicationBase_Suspending(object sender, SuspendingEventArgs e)
        {
            OnSuspending(e);
        }
        #endregion

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            Launch(args);
            // Set only after Launch returns, so Launch sees false on the first activation alone
            // and builds the frame once.
            IsLaunched = true;
        }

        protected override void OnSearchActivated(SearchActivatedEventArgs args)
        {
            base.OnSearchActivated(args);
            Launch(args);
            IsLaunched = true;
        }

        protected virtual void Launch(IActivatedEventArgs e)
        {
            Frame rootFrame;
            // The first activation restores state and creates the frame; any later one reuses the
            // window content.
            if (IsLaunched == false)
            {
                PersistedData.Restore();
                if (Services.Caching.CacheHolderBase.Instance != null)
                {
                    Services.Caching.CacheHolderBase.Instance.Load();
                }
                rootFrame = new Frame();
                // Taken from the new frame before it becomes the window content, so Dispatcher is
                // ready before any page code runs.
                Dispatcher = rootFrame.Dispatcher;
                NavigateToStartPage(rootFrame, e);
                Window.Current.Content = rootFrame;
                Window.Current.Activate();
            }
            else
            {
                // Assumes the window content is still the Frame created on first launch; any other
                // content makes this cast throw.
                NavigateToStartPage((Frame) Window.Current.Content, e);
            }
        }

        protected virtual void NavigateToStartPage(Frame rootFrame, IActivatedEventArgs e,
                                                   Dictionary<string, object> parameters = null)
        {
            if (parameters == null)
            {
                // The start page always receives a dictionary, even an empty one, never null.
                parameters = new Dictionary<string, object>();
            }
            rootFrame.Navigate(MainFrameType, parameters);
        }
        #endregion
    }
}
