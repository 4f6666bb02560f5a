// Stand-in for the Windows Runtime's app storage (Windows.Storage) on a real folder, and for the
// stream extensions that bridge its streams to System.IO. Not the real host.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.UI.Xaml;

namespace Windows.Storage
{
    public enum CreationCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting,
        FailIfExists,
        OpenIfExists
    }

    public enum FileAccessMode
    {
        Read,
        ReadWrite
    }

    public sealed class ApplicationData
    {
        private static readonly ApplicationData s_Current = new ApplicationData();

        public static ApplicationData Current
        {
            get { return s_Current; }
        }

        /// <summary>
        /// The folder that the setting WINDOWS_LOCAL_FOLDER names, else one under the user's local
        /// application data per app.
        /// </summary>
        public StorageFolder LocalFolder
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("WINDOWS_LOCAL_FOLDER");
                if (string.IsNullOrEmpty(path))
                {
                    Assembly app = Application.Current != null ? Application.Current.GetType().GetTypeInfo().Assembly : Assembly.GetEntryAssembly();
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages", app.GetName().Name, "LocalState");
                }
                Directory.CreateDirectory(path);
                return new StorageFolder(path);
            }
        }
    }

    public sealed class StorageFolder
    {
        private readonly string m_Path;

        internal StorageFolder(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// A backslash in the name is a folder separator; the missing folders are created.
        /// </summary>
        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            string path = FullPath(desiredName);
            Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(path));
            // Only ReplaceExisting empties an existing file; GenerateUniqueName and FailIfExists
            // open the existing file here, unlike Windows, which makes a new name or throws.
            if (options == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
            {
                File.WriteAllBytes(path, new byte[0]);
            }
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string path = FullPath(name);
            // The exception is thrown by this call itself, unlike Windows, where it comes from
            // awaiting the returned operation.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The file was not found.", name);
            }
            return Task.FromResult(new StorageFile(path));
        }

        private string FullPath(string name)
        {
            return global::System.IO.Path.Combine(m_Path, name.Replace('\\', global::System.IO.Path.DirectorySeparatorChar));
        }
    }

    public sealed class StorageFile
    {
        private readonly string m_Path;

        internal StorageFile(string path)
        {
            m_Path = path;
        }

        public Task<IInputStream> OpenSequentialReadAsync()
        {
            return Task.FromResult<IInputStream>(new FileRandomAccessStream(File.OpenRead(m_Path)));
        }

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            FileAccess access = accessMode == FileAccessMode.Read ? FileAccess.Read : FileAccess.ReadWrite;
            return Task.FromResult<IRandomAccessStream>(new FileRandomAccessStream(File.Open(m_Path, FileMode.Open, access)));
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IInputStream : IDisposable
    {
    }

    public interface IOutputStream : IDisposable
    {
    }

    public interface IRandomAccessStream : IInputStream, IOutputStream
    {
    }

    internal sealed class FileRandomAccessStream : IRandomAccessStream
    {
        internal FileRandomAccessStream(Stream stream)
        {
            Stream = stream;
        }

        internal Stream Stream { get; private set; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForRead(this IInputStream windowsRuntimeStream)
        {
            return ((FileRandomAccessStream)windowsRuntimeStream).Stream;
        }

        public static Stream AsStreamForWrite(this IOutputStream windowsRuntimeStream)
        {
            return ((FileRandomAccessStream)windowsRuntimeStream).Stream;
        }
    }
}
