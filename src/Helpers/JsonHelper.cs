using System;
using Newtonsoft.Json;

namespace Ellaza.Framework.Common.Helpers
{
    public static class JsonHelper
    {
        /// <summary>
        /// Content that is not valid JSON for T returns the default of T unless throwError is true.
        /// </summary>
        public static T Deserialize<T>(string content, bool throwError = false, JsonConverter[] converters = null)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(content, converters);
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
    }
}
