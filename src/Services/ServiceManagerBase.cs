/*
 * Offers subclasses JSON deserialization into a ResponseContainer and a way to await a task that
 * records failure on the container instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Ellaza.Framework.Common.Helpers;
using Newtonsoft.Json;

namespace Ellaza.Framework.Common.Services
{
    public class ServiceManagerBase
    {
        protected virtual void DeserializeResponse<T>( ResponseContainer<T> container, string content, JsonConverter[] converters = null )
        {
            container.ResponseData = JsonHelper.Deserialize<T>( content, false, converters );
        }

        /// <summary>
        /// Any exception from the awaited task is stored on the container, Success is set false and
        /// default(G) is returned; Success is never set true here.
        /// </summary>
        protected async Task<G> SafeExecuteAsync<T, G>( ResponseContainer<T> container, Task<G> task )
        {
            try
            {
                return await task;
            }
            catch( Exception e )
            {
                container.Exception = e;
                container.Success = false;
            }

            return default( G );
        }
    }
}
