/*
 * Holds the two lists of cached-response records that CacheHolderBase serializes as a single XML
 * index.
 */
using System.Collections.Generic;


namespace Ellaza.Framework.Common.Services.Caching
{
    public class CacheDataContainer
    {
        public List<CachedDataBase> CachedResponses { get; set; }

        public List<CachedDataBase> FavoritesResponses { get; set; }

        
        public CacheDataContainer()
        {
            CachedResponses = new List<CachedDataBase>();
            FavoritesResponses = new List<CachedDataBase>();
        }
    }
}
