// Stand-in for the Windows Runtime's application model (Windows.ApplicationModel): package
// identity, suspension, activation arguments and string resources. Not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.UI.Xaml;

namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }

    public sealed class PackageId
    {
        /// <summary>
        /// The version of the app's assembly.
        /// </summary>
        public PackageVersion Version
        {
            get
            {
                Version version = Application.Current.GetType().GetTypeInfo().Assembly.GetName().Version;
                return new PackageVersion
                {
                    Major = (ushort)version.Major,
                    Minor = (ushort)version.Minor,
                    Build = (ushort)version.Build,
                    Revision = (ushort)version.Revision
                };
            }
        }
    }

    public sealed class Package
    {
        private static readonly Package s_Current = new Package();

        public static Package Current
        {
            get { return s_Current; }
        }

        public PackageId Id
        {
            get { return new PackageId(); }
        }
    }

    public static class DesignMode
    {
        public static bool DesignModeEnabled
        {
            // This is always false here, unlike Windows, which gives true while the code runs
            // inside a XAML designer.
            get { return false; }
        }
    }

    public sealed class SuspendingDeferral
    {
        internal bool IsCompleted;

        public void Complete()
        {
            IsCompleted = true;
        }
    }

    public sealed class SuspendingOperation
    {
        private readonly List<SuspendingDeferral> m_Deferrals = new List<SuspendingDeferral>();

        internal bool IsCompleted
        {
            get { return m_Deferrals.All(deferral => deferral.IsCompleted); }
        }

        public SuspendingDeferral GetDeferral()
        {
            SuspendingDeferral deferral = new SuspendingDeferral();
            m_Deferrals.Add(deferral);
            return deferral;
        }
    }

    public sealed class SuspendingEventArgs
    {
        internal SuspendingEventArgs()
        {
            SuspendingOperation = new SuspendingOperation();
        }

        public SuspendingOperation SuspendingOperation { get; private set; }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public interface IActivatedEventArgs
    {
    }

    public sealed class LaunchActivatedEventArgs : IActivatedEventArgs
    {
        internal LaunchActivatedEventArgs(string arguments)
        {
            Arguments = arguments;
        }

        public string Arguments { get; private set; }
    }

    public sealed class SearchActivatedEventArgs : IActivatedEventArgs
    {
        internal SearchActivatedEventArgs(string queryText)
        {
            QueryText = queryText;
        }

        public string QueryText { get; private set; }
    }
}

namespace Windows.ApplicationModel.Resources
{
    /// <summary>
    /// Reads a resource map: "Assembly/Map" is the Map.resw that the assembly of that name embeds,
    /// a bare "Map" is the app's.
    /// </summary>
    public sealed class ResourceLoader
    {
        private readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>();

        public ResourceLoader(string name)
        {
            string[] parts = name.Split('/');
            Assembly assembly = parts.Length > 1
                ? Assembly.Load(new AssemblyName(parts[0]))
                : Application.Current.GetType().GetTypeInfo().Assembly;
            string map = parts[parts.Length - 1];
            // The first embedded .resw whose name ends with the map is read, with no choice by
            // language, unlike Windows, which picks the resources for the user's languages.
            string resourceName = assembly.GetManifestResourceNames().First(resource => resource.EndsWith("." + map + ".resw") || resource == map + ".resw");
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                foreach (XElement data in XDocument.Load(stream).Root.Elements("data"))
                {
                    m_Strings[(string)data.Attribute("name")] = (string)data.Element("value");
                }
            }
        }

        /// <summary>
        /// The string, or an empty string for a key the map lacks.
        /// </summary>
        public string GetString(string resource)
        {
            string value;
            return m_Strings.TryGetValue(resource, out value) ? value : string.Empty;
        }
    }
}
