/*
 * Wraps a service call's result with its source, request URL, outcome and any error, plus a
 * free-form dictionary for caller data.
 */
using System;
using System.Collections.Generic;

namespace Ellaza.Framework.Common.Services
{
    public class ResponseContainer<T> : ViewModelBase
    {
        public string ErrorMessage { get; set; }

        public Exception Exception { get; set; }

        public bool FromCache { get; set; }

        public Uri RequestUrl { get; set; }

        public T ResponseData { get; set; }

        public bool Success { get; set; }

        public Dictionary<string, object> UserData { get; set; }


        /// <summary>
        /// ResponseData gets default(T), yet Success is still true until a caller sets it.
        /// </summary>
        public ResponseContainer()
            : this( default( T ) )
        {
        }

        public ResponseContainer( T responseData )
        {
            Success = true;
            ResponseData = responseData;
            UserData = new Dictionary<string, object>();
        }
    }
}
