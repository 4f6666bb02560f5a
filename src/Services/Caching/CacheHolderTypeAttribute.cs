/*
 * Names on the application class the CacheHolderBase subtype that CacheHolderBase.Instance
 * creates.
 */
using System;


namespace Ellaza.Framework.Common.Services.Caching
{
    public class CacheHolderTypeAttribute : Attribute
    {
        public Type CacheHolderType { get; private set; }

        public CacheHolderTypeAttribute( Type type )
        {
            CacheHolderType = type;
        }
    }
}
