/*
 * Records where and when one response was cached; subclasses override the data accessors for their
 * own payload types.
 */
using System;
using Ellaza.Framework.Common.Helpers;

namespace Ellaza.Framework.Common.Services.Caching
{
    public class CachedDataBase
    {
        public DateTime Date { get; set; }

        public DateTime? ExpirationDate { get; set; }

        public string RequestUrl { get; set; }

        public string ResponseLocation { get; set; }


        /// <summary>
        /// The base handles only string, loading it from ResponseLocation; any other type, or a
        /// missing location, gives null.
        /// </summary>
        public virtual T GetCachedData<T>() where T : class
        {
            if( ( typeof( T ) == typeof( string ) ) && !String.IsNullOrEmpty( ResponseLocation ) )
            {
                return (T)(Object)StorageXmlHelper.LoadObject<String>( ResponseLocation );
            }

            return null;
        }

        public virtual void SetCachedData<T>( T value ) where T : class
        {
        }

        /// <summary>
        /// Writes back whatever GetCachedData returns; in the base, for a non-string type that is
        /// null.
        /// </summary>
        public virtual void UpdateSavedData<T>() where T : class
        {
            StorageXmlHelper.SaveObject<T>( GetCachedData<T>(), ResponseLocation );
        }
    }
}
