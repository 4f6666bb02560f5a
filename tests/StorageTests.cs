/*
 * Checks that persisted key/value data, XML object files and cached responses come back after a
 * save followed by a fresh load from the same local folder. Each test first calls TestHost.Start,
 * which points the app at a new temporary local folder, so no test sees files written by another.
 * Saving and restoring use separate instances, so only what reached disk can make the asserts
 * pass. TestCacheHolder exists to pass string URLs to UpdateCacheWithData, with TestCachedData as
 * the entry type.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Ellaza.Framework.Common.Helpers;
using Ellaza.Framework.Common.Services.Caching;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    [CacheHolderType(typeof(TestCacheHolder))]
    public class TestApp : ApplicationBase
    {
        public override Type MainFrameType
        {
            get { return typeof(TestPage); }
        }

        public override string SkinDataLocation
        {
            get { return "Skins.xml"; }
        }
    }

    [DataContract]
    public class Settings
    {
        [DataMember]
        public string Theme { get; set; }
    }

    public class Item
    {
        public string Name { get; set; }
    }

    public class TestCachedData : CachedDataBase
    {
    }

    public class TestCacheHolder : CacheHolderBase
    {
        /// <summary>
        /// Converts the string to a Uri and fixes the entry type to TestCachedData, which the cache
        /// test checks with IsType.
        /// </summary>
        public CachedDataBase Update<T>(T data, string url, DateTime expirationDate) where T : class
        {
            return UpdateCacheWithData<T, TestCachedData>(data, new Uri(url), expirationDate);
        }
    }

    public class StorageTests
    {
        [Fact]
        public void PersistedDataComesBackAfterSaveAndRestore()
        {
            TestHost.Start<TestApp>();
            var manager = new PersistedDataManager();
            // The saving manager and the restoring manager both register Settings before the data
            // is written or read.
            manager.KnownTypes.Add(typeof(Settings));
            manager.Data["count"] = 3;
            manager.Data["settings"] = new Settings { Theme = "Dark" };
            manager.Save();

            // No Start call comes between save and restore, so this second manager reads the file
            // the first one wrote.
            var restored = new PersistedDataManager();
            restored.KnownTypes.Add(typeof(Settings));
            restored.Restore();

            Assert.Equal(3, restored.Data["count"]);
            Assert.Equal("Dark", ((Settings)restored.Data["settings"]).Theme);
        }

        [Fact]
        public void PersistedDataIsEmptyWithoutAFile()
        {
            TestHost.Start<TestApp>();
            var manager = new PersistedDataManager();
            // A fresh folder holds no saved file, so Restore is expected to leave Data empty
            // rather than throw.
            manager.Restore();

            Assert.Empty(manager.Data);
        }

        [Fact]
        public void StorageXmlHelperSavesAndLoads()
        {
            TestHost.Start<TestApp>();
            // The path includes a subfolder, and loading by the same relative path must find the
            // object again.
            StorageXmlHelper.SaveObject(new Item { Name = "a" }, @"folder\item.xml");

            Assert.Equal("a", StorageXmlHelper.LoadObject<Item>(@"folder\item.xml").Name);
        }

        [Fact]
        public void StorageXmlHelperGivesDefaultOrThrowsForMissingAndBrokenFiles()
        {
            TestHost.Start<TestApp>();
            // Writes an unclosed XML fragment straight into the local folder so that the helper
            // meets a malformed file.
            File.WriteAllText(Path.Combine(TestHost.LocalFolder, "broken.xml"), "<Item><Name>");

            Assert.Null(StorageXmlHelper.LoadObject<Item>("missing.xml"));
            Assert.Null(StorageXmlHelper.LoadObject<Item>("broken.xml"));
            // With true as the third argument, a missing file throws FileNotFoundException and a
            // broken one throws InvalidOperationException, where the one-argument form returns
            // null.
            Assert.Throws<FileNotFoundException>(() => StorageXmlHelper.LoadObject<Item>("missing.xml", null, true));
            Assert.Throws<InvalidOperationException>(() => StorageXmlHelper.LoadObject<Item>("broken.xml", null, true));
        }

        [Fact]
        public void CacheStoresIndexesAndRestoresResponses()
        {
            TestHost.Start<TestApp>();
            var holder = new TestCacheHolder();
            // An expiration one day ahead makes the entry current, so it is both returned and
            // indexed.
            CachedDataBase cached = holder.Update("response", "http://host/items", DateTime.Now.AddDays(1));

            Assert.IsType<TestCachedData>(cached);
            Assert.Same(cached, holder.GetCachedResponse("http://host/items"));
            Assert.True(holder.ContainsCacheResponse("http://host/items"));
            Assert.False(holder.ContainsCacheResponse("http://host/items", true));
            Assert.Equal("response", cached.GetCachedData<string>());
            // An entry that was just stored passes with 300 as the argument and fails with -1.
            Assert.True(holder.HasResponseUpToDate("http://host/items", 300));
            Assert.False(holder.HasResponseUpToDate("http://host/items", -1));

            holder.Save();
            var restored = new TestCacheHolder();
            restored.Load();

            Assert.Equal("response", restored.GetCachedResponse("http://host/items").GetCachedData<string>());

            // Updating a URL that is already cached returns the same entry object with its data
            // replaced, and the response folder still holds one file.
            Assert.Same(cached, holder.Update("newer", "http://host/items", DateTime.Now.AddDays(1)));
            Assert.Equal("newer", cached.GetCachedData<string>());
            Assert.Single(Directory.GetFiles(Path.Combine(TestHost.LocalFolder, "CacheHolder", "CachedSerializedResponses")));
        }

        [Fact]
        public void CacheReturnsButDoesNotIndexAnExpiredResponse()
        {
            TestHost.Start<TestApp>();
            var holder = new TestCacheHolder();
            // The expiration is a day in the past, so Update still returns an entry carrying the
            // data, but CachedResponses stays empty.
            CachedDataBase cached = holder.Update("old", "http://host/old", DateTime.Now.AddDays(-1));

            Assert.Equal("old", cached.GetCachedData<string>());
            Assert.Empty(holder.CachedResponses);
        }
    }
}
