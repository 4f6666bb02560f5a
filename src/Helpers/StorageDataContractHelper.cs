/*
 * Saves an object as a DataContractSerializer document in a file of the app's local folder and
 * reads it back as T. Every failure is swallowed unless throwError is true, so a missing file or
 * an unreadable document gives default(T) on load, and a failed save just returns. The knownTypes
 * given on load must cover the runtime types that were written on save.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Windows.Storage;

namespace Ellaza.Framework.Common.Helpers
{
    /// <summary>
    /// The DataContractSerializer twin of StorageXmlHelper, in the same local folder.
    /// </summary>
    public static class StorageDataContractHelper
    {
        public static async Task<T> LoadObjectAsync<T>(string fileName, Type[] knownTypes = null, bool throwError = false)
        {
            try
            {
                var file = await ApplicationData.Current.LocalFolder.GetFileAsync(fileName);

                using (var inputStream = await file.OpenSequentialReadAsync())
                {
                    var serializer = new DataContractSerializer(typeof(T), knownTypes);
                    // A document whose root is not the contract of T throws here, which ends in
                    // default(T) unless throwError is set.
                    return (T)serializer.ReadObject(inputStream.AsStreamForRead());
                }
            }
            catch (Exception)
            {
                if (throwError)
                {
                    throw;
                }

                return default(T);
            }
        }

        public static async Task SaveObjectAsync<T>(T obj, string fileName, Type[] knownTypes = null, bool throwError = false)
        {
            try
            {
                // ReplaceExisting starts from an empty file, so a shorter object leaves none of
                // the earlier bytes behind.
                var file = await ApplicationData.Current.LocalFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);

                using (var outputStream = await file.OpenAsync(FileAccessMode.ReadWrite))
                using (var stream = outputStream.AsStreamForWrite())
                {
                    var serializer = new DataContractSerializer(typeof(T), knownTypes);
                    serializer.WriteObject(stream, obj);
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
