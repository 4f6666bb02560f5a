/*
 * Runs a small app built on the library through two starts of its process: the first puts a user
 * value in PersistedData and a catalogue response in the cache, then suspends; the second begins
 * with a fresh cache container, launches again and prints the user value, the cached response and
 * the app version. Main casts CacheHolderBase.Instance to AppCache and the window's content to a
 * Frame holding a MainPage, so it depends on App naming AppCache in its CacheHolderType attribute
 * and MainPage as its MainFrameType. Last, the page's view model reports a failed response.
 */
using System;
using Ellaza.Framework.Common;
using Ellaza.Framework.Common.Services;
using Ellaza.Framework.Common.Services.Caching;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Example
{
    [CacheHolderType(typeof(AppCache))]
    public class App : ApplicationBase
    {
        public override Type MainFrameType
        {
            get { return typeof(MainPage); }
        }
    }

    public class AppCache : CacheHolderBase
    {
        public void Store(string url, string response)
        {
            // The response is stored under its URL, which GetCachedResponse uses again in Main,
            // and it expires one hour after this call.
            UpdateCacheWithData<string, CachedDataBase>(response, new Uri(url), DateTime.Now.AddHours(1));
        }
    }

    public class MainViewModel : ServiceViewModel
    {
        public void ReportFailure()
        {
            AsyncMethodCompleted(new ResponseContainer<string> { Success = false, ErrorMessage = "The catalogue service did not answer." });
        }
    }

    public class MainPage : ServicePage
    {
        public MainPage()
        {
            DataContext = new MainViewModel();
        }
    }

    /// <summary>
    /// Plays the host (through the stand-in's Host) and a small app built on the library.
    /// </summary>
    public static class Program
    {
        private const string CATALOGUE_URL = "http://example.invalid/catalogue";

        public static void Main()
        {
            Application.Start(p => new App());
            Host.Launch("");
            ((App)Application.Current).PersistedData.Data["LastUser"] = "ada";
            ((AppCache)CacheHolderBase.Instance).Store(CATALOGUE_URL, "[\"tea\",\"coffee\"]");
            Host.Suspend();

            // The next start: a new process begins with an empty cache and restores both.
            CacheHolderBase.Instance.DataContainer = new CacheDataContainer();
            Application.Start(p => new App());
            Host.Launch("");
            App app = (App)Application.Current;
            Console.WriteLine("Restored value: " + app.PersistedData.Data["LastUser"]);
            Console.WriteLine("Cached response: " + CacheHolderBase.Instance.GetCachedResponse(CATALOGUE_URL).GetCachedData<string>());
            Console.WriteLine("Version: " + app.Version);

            // Either cast throws unless launching left a Frame that shows a MainPage in the
            // window.
            MainPage page = (MainPage)((Frame)Window.Current.Content).Content;
            ((MainViewModel)page.DataContext).ReportFailure();
        }
    }
}
