/*
 * Keeps a process-wide index of cached responses whose payloads are each stored in their own file
 * under app storage. The index lives in a CacheDataContainer and is loaded or saved as one XML
 * file, with the serializer told about every CachedDataBase subclass found in the application's
 * assembly. The single instance is built lazily from the type named by CacheHolderTypeAttribute on
 * the application class. Subclasses add entries through UpdateCacheWithData, which writes the
 * payload file and the item's metadata under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Ellaza.Framework.Common.Helpers;
using Windows.UI.Xaml;


namespace Ellaza.Framework.Common.Services.Caching
{
    public class CacheHolderBase
    {
        #region Constants

        /// <summary>
        /// Paths are relative to app storage. {0} takes a new Guid for each newly cached response.
        /// </summary>
        protected const string CACHE_INDEX_LOCATION = @"CacheHolder\CacheData.xml";

        protected const string CACHE_SERIALIZED_RESPONSES_LOCATION = @"CacheHolder\CachedSerializedResponses\{0}";

        #endregion

        #region Fields

        /// <summary>
        /// Set only by CreateInstance; when the application class lacks the attribute it stays
        /// null, so Instance returns null and tries again on every access.
        /// </summary>
        private static CacheHolderBase m_Instance;

        private readonly object m_LockObject = new Object();

        #endregion


        public static CacheHolderBase Instance
        {
            get
            {
                if( m_Instance == null )
                {
                    CreateInstance();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// Reads through DataContainer, so a list reference taken before LoadAsync replaces the
        /// container keeps pointing at the old list.
        /// </summary>
        public List<CachedDataBase> CachedResponses
        {
            get
            {
                return DataContainer.CachedResponses;
            }
        }

        public CacheDataContainer DataContainer { get; set; }

        public List<CachedDataBase> FavoritesResponses
        {
            get
            {
                return DataContainer.FavoritesResponses;
            }
        }

        protected List<Type> KnownTypes { get; private set; }


        /// <summary>
        /// FillKnownTypes is virtual and runs here, so an override executes before a derived
        /// constructor's body.
        /// </summary>
        public CacheHolderBase()
        {
            DataContainer = new CacheDataContainer();
            KnownTypes = new List<Type>();

            FillKnownTypes();
        }


        #region Public methods

        public bool ContainsCacheResponse( string requestUrl, bool isFavorite = false )
        {
            return GetCachedResponse( requestUrl, isFavorite ) != null;
        }

        /// <summary>
        /// Exact string match on RequestUrl; returns null when no item matches.
        /// </summary>
        public CachedDataBase GetCachedResponse( string url, bool isFavorite = false )
        {
            return GetResponsesList( isFavorite ).FirstOrDefault( response => response.RequestUrl == url );
        }

        /// <summary>
        /// Looks only in CachedResponses and measures from Date, not ExpirationDate. For example,
        /// Date 10:00:00 with 60 seconds is fresh until just before 10:01:00; at exactly 10:01:00
        /// the comparison is zero and the result is false.
        /// </summary>
        public bool HasResponseUpToDate( string url, int cacheExpirationTimeSec )
        {
            if( ContainsCacheResponse( url ) )
            {
                CachedDataBase response = GetCachedResponse( url );
                DateTime date = response.Date;

                return date.AddSeconds( cacheExpirationTimeSec ).CompareTo( DateTime.Now ) > 0;
            }

            return false;
        }

        /// <summary>
        /// Runs LoadAsync through AsyncHelper.RunSync and returns once it has finished.
        /// </summary>
        public void Load()
        {
            AsyncHelper.RunSync( LoadAsync );
        }

        /// <summary>
        /// When the helper yields null, the current container, possibly empty, is kept.
        /// </summary>
        public async Task LoadAsync()
        {
            CacheDataContainer containerFromFile = await StorageXmlHelper.LoadObjectAsync<CacheDataContainer>( CACHE_INDEX_LOCATION, KnownTypes.ToArray() );
            if( containerFromFile != null )
            {
                DataContainer = containerFromFile;
            }
        }

        public void Save()
        {
            AsyncHelper.RunSync( SaveAsync );
        }

        /// <summary>
        /// Writes both lists together into the one index file.
        /// </summary>
        public async Task SaveAsync()
        {
            await StorageXmlHelper.SaveObjectAsync<CacheDataContainer>( DataContainer, CACHE_INDEX_LOCATION, KnownTypes.ToArray() );
        }
        #endregion


        #region Protected methods

        /// <summary>
        /// New items only ever go to CachedResponses; nothing here adds to FavoritesResponses.
        /// </summary>
        protected void AddToCachedResponses( CachedDataBase dataToCache )
        {
            CachedResponses.Add( dataToCache );
        }

        /// <summary>
        /// IsSubclassOf matches direct and indirect subclasses but not CachedDataBase itself, and
        /// only types in the application's assembly are found.
        /// </summary>
        protected virtual void FillKnownTypes()
        {
            Assembly assembly = Application.Current.GetType().GetTypeInfo().Assembly;
            IEnumerable<TypeInfo> visibleSubClasses = assembly.DefinedTypes.Where( ti => ti.IsSubclassOf( typeof( CachedDataBase ) ) );
            foreach( TypeInfo ti in visibleSubClasses )
            {
                KnownTypes.Add( ti.AsType() );
            }
        }

        protected List<CachedDataBase> GetResponsesList( bool isFavorite )
        {
            return isFavorite ? FavoritesResponses : CachedResponses;
        }

        /// <summary>
        /// Null data returns null without touching the cache. If expirationDate has already passed,
        /// a fresh G is built, its payload written and returned, but it is never added to the
        /// index. Otherwise the item for the URL is reused or created and added.
        /// </summary>
        protected virtual CachedDataBase UpdateCacheWithData<T, G>( T data, Uri url, DateTime expirationDate ) where T : class where G : CachedDataBase
        {
            if( data == null )
            {
                return null;
            }

            // OriginalString keeps the URL exactly as given, so two spellings of one address
            // become separate keys.
            String key = url.OriginalString;
            String location = null;
            CachedDataBase cachedItem = null;

            lock( m_LockObject )
            {
                if( DateTime.Now.CompareTo( expirationDate ) > 0 )
                {
                    cachedItem = (CachedDataBase)ReflectionHelper.GetDefaultInstance( typeof( G ) );
                }
                else
                {
                    // The lock keeps lookup, add and the writes below together, so two callers for
                    // one URL neither both add an item nor mix their values in it.
                    if( ContainsCacheResponse( key ) )
                    {
                        cachedItem = GetCachedResponse( key );
                    }
                    else
                    {
                        cachedItem = (CachedDataBase)ReflectionHelper.GetDefaultInstance( typeof( G ) );
                        AddToCachedResponses( cachedItem );
                    }
                }

                // An item already cached overwrites its own file; a new item gets a new file name.
                location = cachedItem.ResponseLocation ?? string.Format( CACHE_SERIALIZED_RESPONSES_LOCATION, Guid.NewGuid() );
                // The payload is written synchronously inside the lock, before the item's metadata
                // is updated.
                StorageXmlHelper.SaveObject<T>( data, location );

                // HasResponseUpToDate counts its expiration seconds from this time.
                cachedItem.Date = DateTime.Now;
                cachedItem.RequestUrl = key;
                cachedItem.ResponseLocation = location;
                cachedItem.ExpirationDate = expirationDate;
                // The base SetCachedData does nothing; subclasses decide what to hold in memory.
                cachedItem.SetCachedData( data );
            }

            return cachedItem;
        }
        #endregion


        #region Private methods

        /// <summary>
        /// Reads the attribute's first constructor argument directly; the cast fails unless the
        /// named type derives from CacheHolderBase.
        /// </summary>
        private static void CreateInstance()
        {
            CustomAttributeData attr =
                Application.Current.GetType().GetTypeInfo().CustomAttributes.FirstOrDefault( att => att.AttributeType == typeof( CacheHolderTypeAttribute ) );

            if( attr != null && attr.ConstructorArguments.Count > 0 )
            {
                Type cacheHolderType = (Type)attr.ConstructorArguments[0].Value;

                m_Instance = (CacheHolderBase)ReflectionHelper.GetDefaultInstance( cacheHolderType );
            }
        }
        #endregion
    }
}
