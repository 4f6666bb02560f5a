using System;
using System.IO;
using Windows.UI.Xaml;
using Xunit;

// The stand-in host's state is static, as on the real host: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ellaza.Framework.Common.Tests
{
    internal static class TestHost
    {
        /// <summary>
        /// Starts a new app process on the stand-in, with its local folder in a new temporary folder.
        /// </summary>
        public static T Start<T>() where T : Application, new()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ellaza-tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("WINDOWS_LOCAL_FOLDER", folder);
            return Restart<T>();
        }

        /// <summary>
        /// Starts the app again on the same local folder.
        /// </summary>
        public static T Restart<T>() where T : Application, new()
        {
            T app = null;
            Application.Start(p => app = new T());
            return app;
        }

        public static string LocalFolder
        {
            get { return Environment.GetEnvironmentVariable("WINDOWS_LOCAL_FOLDER"); }
        }
    }
}
