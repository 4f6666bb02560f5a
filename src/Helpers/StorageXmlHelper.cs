/*
 * Reads and writes objects as XML files in the app's local folder with XmlSerializer, passing
 * knownTypes to the serializer as extra types. The synchronous methods wrap their async
 * counterparts through AsyncHelper.RunSync. Any exception is swallowed unless throwError is true;
 * a failed load then returns default(T) and a failed save returns quietly.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Windows.Storage;

namespace Ellaza.Framework.Common.Helpers
{
    public static class StorageXmlHelper
    {
        public static T LoadObject<T>(string fileName, Type[] knownTypes = null, bool throwError = false)
        {
            return AsyncHelper.RunSync(() => LoadObjectAsync<T>(fileName, knownTypes, throwError));
        }

        public static async Task<T> LoadObjectAsync<T>(string fileName, Type[] knownTypes = null, bool throwError = false)
        {
            try
            {
                // GetFileAsync throws when the file does not exist, so a missing file lands in the
                // catch block and yields default(T) unless throwError is set.
                var file = await ApplicationData.Current.LocalFolder.GetFileAsync(fileName);

                if (file == null)
                {
                    return default(T);
                }

                using (var inputStream = await file.OpenSequentialReadAsync())
                {
                    var serialiser = new XmlSerializer(typeof(T), knownTypes);
                    return (T)serialiser.Deserialize(inputStream.AsStreamForRead());
                }
            }
            catch (Exception)
            {
                if (throwError)
                {
                    // A bare throw rethrows the original exception with its stack trace intact.
                    throw;
                }

                return default(T);
            }
        }

        public static void SaveObject<T>(T obj, string fileName, Type[] knownTypes = null, bool throwError = false)
        {
            AsyncHelper.RunSync(() => SaveObjectAsync(obj, fileName, knownTypes, throwError));
        }

        public static async Task SaveObjectAsync<T>(T obj, string fileName, Type[] knownTypes = null, bool throwError = false)
        {
            try
            {
                // ReplaceExisting empties an existing file of the same name before the new XML is
                // written.
                var file = await ApplicationData.Current.LocalFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

                using (var outputStream = await file.OpenAsync(FileAccessMode.ReadWrite))
                using (var stream = outputStream.AsStreamForWrite())
                {
                    var serialiser = new XmlSerializer(typeof(T), knownTypes);
                    serialiser.Serialize(stream, obj);
                    // Flushing before the using blocks dispose the streams makes sure buffered XML
                    // reaches the file.
                    await stream.FlushAsync();
                }
            }
            catch (Exception)
            {
                if (throwError)
                {
                    throw;
                }
            }
        }
    }
}
