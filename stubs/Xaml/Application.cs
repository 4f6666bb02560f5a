// Stand-in for the Windows Runtime's application model and window (Windows.UI.Xaml); the host's
// acts on the app are methods of Host. Not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public sealed class ApplicationInitializationCallbackParams
    {
    }

    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public delegate void WindowSizeChangedEventHandler(object sender, WindowSizeChangedEventArgs e);

    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; }

        public event SuspendingEventHandler Suspending;

        /// <summary>
        /// Starts a new app process: a new window, the app created by the callback, and the app
        /// assembly's folder as the current directory, as a packaged app's install folder is.
        /// </summary>
        public static void Start(ApplicationInitializationCallback callback)
        {
            // Start returns as soon as the app object exists, unlike Windows, where Start runs the
            // app's message loop and returns only when the app ends.
            Window.Reset();
            callback(new ApplicationInitializationCallbackParams());
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Current.GetType().GetTypeInfo().Assembly.Location));
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        protected virtual void OnSearchActivated(SearchActivatedEventArgs args)
        {
        }

        internal void RaiseLaunched(LaunchActivatedEventArgs args)
        {
            OnLaunched(args);
        }

        internal void RaiseSearchActivated(SearchActivatedEventArgs args)
        {
            OnSearchActivated(args);
        }

        internal bool RaiseSuspending()
        {
            SuspendingEventArgs args = new SuspendingEventArgs();
            if (Suspending != null)
            {
                Suspending(this, args);
            }
            // Completion is read the moment the handlers return, and nothing waits, unlike
            // Windows, which lets deferred work run until its deadline.
            return args.SuspendingOperation.IsCompleted;
        }
    }

    public sealed class Window
    {
        private static Window s_Current;

        private UIElement m_Content;

        private bool m_Activated;

        private Window()
        {
            // The window is a fixed 1366 by 768 until Resize changes it, unlike Windows, where
            // Bounds follow the real window.
            Bounds = new Rect(0, 0, 1366, 768);
            Dispatcher = new CoreDispatcher();
        }

        public static Window Current
        {
            get { return s_Current ?? (s_Current = new Window()); }
        }

        public Rect Bounds { get; private set; }

        public CoreDispatcher Dispatcher { get; private set; }

        public UIElement Content
        {
            get { return m_Content; }
            set
            {
                UIElement oldContent = m_Content;
                m_Content = value;
                if (m_Activated && oldContent != value)
                {
                    if (oldContent != null)
                    {
                        Host.Leave(oldContent);
                    }
                    if (value != null)
                    {
                        Host.Enter(value);
                    }
                }
            }
        }

        public event WindowSizeChangedEventHandler SizeChanged;

        public void Activate()
        {
            if (m_Activated)
            {
                return;
            }
            m_Activated = true;
            if (m_Content != null)
            {
                Host.Enter(m_Content);
            }
        }

        internal static void Reset()
        {
            s_Current = new Window();
            Host.FocusedElement = null;
        }

        internal void Resize(double width, double height)
        {
            Bounds = new Rect(0, 0, width, height);
            if (SizeChanged != null)
            {
                SizeChanged(this, new WindowSizeChangedEventArgs());
            }
            FrameworkElement content = m_Content as FrameworkElement;
            if (content != null)
            {
                content.RaiseSizeChanged(false);
            }
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority
    {
        Idle = -2,
        Low = -1,
        Normal = 0,
        High = 1
    }

    public delegate void DispatchedHandler();

    public sealed class CoreDispatcher
    {
        internal CoreDispatcher()
        {
        }

        /// <summary>
        /// Runs the handler at once, on the caller's thread, and returns the finished action.
        /// </summary>
        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            // The priority is ignored and nothing is queued, unlike Windows, where the handler
            // waits its turn on the UI thread.
            try
            {
                agileCallback();
                return new AsyncAction(Task.CompletedTask);
            }
            catch (Exception e)
            {
                return new AsyncAction(Task.FromException(e));
            }
        }
    }

    public sealed class WindowSizeChangedEventArgs
    {
    }
}

namespace Windows.UI.ViewManagement
{
    public enum ApplicationViewState
    {
        FullScreenLandscape,
        Filled,
        Snapped,
        FullScreenPortrait
    }

    public sealed class ApplicationView
    {
        /// <summary>
        /// Snapped while the window is 320 wide or less.
        /// </summary>
        public static ApplicationViewState Value
        {
            get { return Windows.UI.Xaml.Window.Current.Bounds.Width <= 320 ? ApplicationViewState.Snapped : ApplicationViewState.FullScreenLandscape; }
        }
    }
}

namespace Windows.UI.Popups
{
    public sealed class MessageDialog
    {
        public MessageDialog(string content, string title)
        {
            Content = content;
            Title = title;
        }

        public string Content { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Writes the title and the content to standard output.
        /// </summary>
        public Task ShowAsync()
        {
            Console.WriteLine(Title);
            Console.WriteLine(Content);
            return Task.CompletedTask;
        }
    }
}
