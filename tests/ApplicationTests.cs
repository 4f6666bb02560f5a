/*
 * These xUnit tests start a TestApp through TestHost, drive it with Host.Launch,
 * Host.SearchActivate and Host.Suspend, and check the root Frame, the persisted data, the cache
 * holder and the dispatcher. TestViewModel and TestPage record each lifecycle hook they receive in
 * lists, so a test can assert both which hooks ran and in what order as pages are navigated,
 * revisited, refreshed and reached by going back. Service errors are checked by redirecting
 * Console.Out and comparing the text that was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Ellaza.Framework.Common.Helpers;
using Ellaza.Framework.Common.Services;
using Ellaza.Framework.Common.Services.Caching;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    /// <summary>
    /// Records the page hooks in Calls, counts OnServiceError calls in ServiceErrors, and exposes
    /// the protected AsyncMethodCompleted through Complete.
    /// </summary>
    public class TestViewModel : ServiceViewModel
    {
        public readonly List<string> Calls = new List<string>();

        public int ServiceErrors;

        public override void OnPageLoaded()
        {
            Calls.Add("Loaded");
        }

        public override void OnPageUnloaded()
        {
            Calls.Add("Unloaded");
        }

        public override void RefreshData()
        {
            base.RefreshData();
            // "Refresh" is added after base.RefreshData, which puts it after "OnRefreshData" in
            // the order the assertion in ServicePageDrivesItsViewModelThroughNavigation expects.
            Calls.Add("Refresh");
        }

        public void Complete<T>(ResponseContainer<T> response, bool alwaysShowErrors = false, string messageIfError = null)
        {
            // Complete takes alwaysShowErrors before messageIfError, but this call passes them to
            // AsyncMethodCompleted in the opposite order.
            AsyncMethodCompleted(response, messageIfError, alwaysShowErrors);
        }

        protected override void OnServiceError<T>(ResponseContainer<T> responseContainer)
        {
            ServiceErrors++;
        }
    }

    /// <summary>
    /// The constructor sets DataContext, so Model is a TestViewModel unless DataContext is replaced
    /// later; Initialized records each navigation mode passed to InitializeServicePage.
    /// </summary>
    public class TestPage : ServicePage
    {
        public readonly List<NavigationMode> Initialized = new List<NavigationMode>();

        public TestPage()
        {
            DataContext = new TestViewModel();
        }

        public TestViewModel Model
        {
            get { return (TestViewModel)DataContext; }
        }

        protected override void InitializeServicePage(NavigationMode navigationMode)
        {
            Initialized.Add(navigationMode);
        }

        protected override void OnRefreshData()
        {
            // The record is added before base.OnRefreshData runs, which gives the order
            // "OnRefreshData" then "Refresh" that the navigation test checks.
            Model.Calls.Add("OnRefreshData");
            base.OnRefreshData();
        }
    }

    public class CachedTestPage : TestPage
    {
        public CachedTestPage()
        {
            // With NavigationCacheMode.Required, navigating to this page again returns the same
            // instance, as ALoadedPageNavigatedToAgainInitializesAtOnce asserts.
            NavigationCacheMode = NavigationCacheMode.Required;
        }
    }

    public class ApplicationTests
    {
        private static Frame RootFrame
        {
            // The cast throws if the window content is not a Frame.
            get { return (Frame)Window.Current.Content; }
        }

        [Fact]
        public void LaunchRestoresDataAndShowsTheStartPage()
        {
            TestApp app = TestHost.Start<TestApp>();
            app.PersistedData.Data["user"] = "ada";
            app.PersistedData.Save();
            // The in-memory data is cleared after saving, so the check below passes only if Launch
            // reloads the saved data.
            app.PersistedData.Data.Clear();

            Host.Launch("");

            Assert.Equal("ada", app.PersistedData.Data["user"]);
            Assert.IsType<TestCacheHolder>(CacheHolderBase.Instance);
            Assert.Same(Window.Current.Dispatcher, app.Dispatcher);
            Assert.Equal(typeof(TestApp).Assembly.GetName().Version.ToString(), app.Version);
            Frame frame = RootFrame;
            TestPage first = Assert.IsType<TestPage>(frame.Content);
            Assert.True(first.IsPageLoaded);
            Assert.Empty(first.Model.Parameters);

            // A second launch keeps the same Frame but shows a new page, and the first page is no
            // longer loaded.
            Host.Launch("");
            Assert.Same(frame, RootFrame);
            Assert.NotSame(first, frame.Content);
            Assert.False(first.IsPageLoaded);

            Host.SearchActivate("tea");
            Assert.Same(frame, RootFrame);
            // A search activation pushes a page onto the existing frame, so the frame can go back
            // to the launch page.
            Assert.True(frame.CanGoBack);
        }

        [Fact]
        public void ALaunchAfterASearchStartKeepsTheFrameAndData()
        {
            TestApp app = TestHost.Start<TestApp>();
            app.PersistedData.Data["user"] = "ada";
            app.PersistedData.Save();

            Host.SearchActivate("tea");
            Frame frame = RootFrame;
            app.PersistedData.Data["user"] = "grace";
            // The change to "grace" is never saved, so the check below shows that a launch after a
            // search start keeps the in-memory data and does not reload "ada".
            Host.Launch("");

            Assert.Same(frame, RootFrame);
            Assert.Equal("grace", app.PersistedData.Data["user"]);
        }

        [Fact]
        public void SuspendSavesDataAndCacheForTheNextStart()
        {
            TestApp app = TestHost.Start<TestApp>();
            Host.Launch("");
            app.PersistedData.Data["user"] = "ada";
            CacheHolderBase.Instance.DataContainer = new CacheDataContainer();
            ((TestCacheHolder)CacheHolderBase.Instance).Update("response", "http://host/items", DateTime.Now.AddDays(1));

            Assert.True(Host.Suspend());

            // A new process starts with an empty cache.
            CacheHolderBase.Instance.DataContainer = new CacheDataContainer();
            TestApp next = TestHost.Restart<TestApp>();
            Host.Launch("");
            Assert.Equal("ada", next.PersistedData.Data["user"]);
            CachedDataBase cached = CacheHolderBase.Instance.GetCachedResponse("http://host/items");
            Assert.IsType<TestCachedData>(cached);
            Assert.Equal("response", cached.GetCachedData<string>());
        }

        [Fact]
        public void ServicePageDrivesItsViewModelThroughNavigation()
        {
            TestHost.Start<TestApp>();
            Host.Launch("");
            Frame frame = RootFrame;
            TestPage first = (TestPage)frame.Content;
            Assert.Equal(new[] { NavigationMode.New }, first.Initialized);
            Assert.Equal(new[] { "Loaded" }, first.Model.Calls);
            Assert.Equal(NavigationMode.New, first.Model.NavigationMode);

            var parameters = new Dictionary<string, object> { { "id", 7 } };
            frame.Navigate(typeof(TestPage), parameters);
            TestPage second = (TestPage)frame.Content;
            Assert.Equal(new[] { "Loaded", "Unloaded" }, first.Model.Calls);
            // After navigating away, the first model's NavigationMode is null and it has received
            // "Unloaded".
            Assert.Null(first.Model.NavigationMode);
            Assert.Same(parameters, second.Model.Parameters);

            second.GoBack(frame);
            TestPage back = (TestPage)frame.Content;
            Assert.Equal(NavigationMode.Back, back.Model.NavigationMode);
            Assert.Equal(new[] { NavigationMode.Back }, back.Initialized);

            back.Model.ErrorOccured = true;
            back.RefreshPage();
            Assert.False(back.Model.ErrorOccured);
            // GetRange picks the last two calls, so entries recorded earlier do not affect the
            // check.
            Assert.Equal(new[] { "OnRefreshData", "Refresh" }, back.Model.Calls.GetRange(back.Model.Calls.Count - 2, 2));
        }

        [Fact]
        public void ALoadedPageNavigatedToAgainInitializesAtOnce()
        {
            TestHost.Start<TestApp>();
            Host.Launch("");
            Frame frame = RootFrame;
            frame.Navigate(typeof(CachedTestPage), null);
            CachedTestPage page = (CachedTestPage)frame.Content;

            // Navigating again to the cached, already loaded page records a second New in
            // Initialized but no second "Loaded".
            frame.Navigate(typeof(CachedTestPage), null);

            Assert.Same(page, frame.Content);
            Assert.Equal(new[] { NavigationMode.New, NavigationMode.New }, page.Initialized);
            Assert.Equal(new[] { "Loaded" }, page.Model.Calls);
        }

        [Fact]
        public void ServiceErrorsShowOneDialogUntilRefreshed()
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                var model = new TestViewModel();
                // The expected dialog text depends on the network: with a connection it is the
                // response's own message, otherwise it is the fixed no-connection text.
                string message = NetworkInterface.GetIsNetworkAvailable() ? "Boom" : "No network connection is available. Check your connection and try again.";

                model.Complete(new ResponseContainer<Item>());
                // A ResponseContainer with nothing set writes nothing.
                Assert.Equal("", output.ToString());

                model.Complete(new ResponseContainer<Item> { Success = false, ErrorMessage = "Boom" });
                model.Complete(new ResponseContainer<Item> { Exception = new Exception() });
                Assert.Equal(2, model.ServiceErrors);
                Assert.True(model.ErrorOccured);
                // Both failures are counted, but only one "Error" dialog is written, and it
                // carries the first failure's message.
                Assert.Equal("Error" + Environment.NewLine + message + Environment.NewLine, output.ToString());

                model.RefreshData();
                model.Complete(new ResponseContainer<Item> { Success = false }, true);
                Assert.False(model.ErrorOccured);
                // The rest of the checks depend on the service messages, so they run only when a
                // network is available.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    Assert.EndsWith("The service could not complete the request. Please try again later." + Environment.NewLine, output.ToString());
                    model.Complete(new ResponseContainer<Item> { Success = false, ErrorMessage = "Boom" }, true, "Could not load the catalogue.");
                    Assert.EndsWith("Could not load the catalogue." + Environment.NewLine, output.ToString());
                }
            }
            finally
            {
                // Console.Out is restored even when an assertion fails, so later tests write to
                // the real console.
                Console.SetOut(console);
            }
        }

        [Fact]
        public async Task ThreadHelperRunsTheActionOnTheAppDispatcher()
        {
            TestHost.Start<TestApp>();
            Host.Launch("");
            bool ran = false;

            // The test class instance is passed as the first argument.
            await ThreadHelper.InvokeOnMainThread(this, () => ran = true);

            Assert.True(ran);
        }
    }
}
