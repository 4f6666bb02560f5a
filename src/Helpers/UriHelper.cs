using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;

namespace Ellaza.Framework.Common.Helpers
{
    public static class UriHelper
    {
        public static void AddParam(this UriBuilder uriBuilder, string key, object value)
        {
            //Set value
            string valueString = null;

            //Check For List Type
            var listValue = value as IList;

            //If List
            if (listValue != null)
            {
                //Add each value
                foreach (var item in listValue)
                {
                    // Each item is escaped before the commas join them, so a comma inside an item
                    // stays apart from the separator.
                    valueString += Uri.EscapeDataString(Convert.ToString(item)) + ",";
                }

                //Remove last comma
                if (valueString != null)
                {
                    // Drops the trailing comma; an empty list leaves valueString null, so only the
                    // key is written.
                    valueString = valueString.Remove(valueString.Length - 1, 1);
                }
            }
            else
            {
                //Else set value string from value
                valueString = value != null ? Uri.EscapeDataString(value.ToString()) : string.Empty;
            }

            //IF NO Value Set Yet
            if (string.IsNullOrEmpty(uriBuilder.Query))
            {
                //If value is not empty
                if (!string.IsNullOrEmpty(valueString))
                {
                    //Set querystring
                    uriBuilder.Query = string.Format("{0}={1}", Uri.EscapeDataString(key), valueString);
                }
                else
                {
                    // A null or empty value adds the bare key with no equals sign.
                    uriBuilder.Query = Uri.EscapeDataString(key);                
                }
            }
            else
            {
                //Append
                var existingQuery = uriBuilder.Query;

                //Remove Inital ?
                if (existingQuery.StartsWith("?"))
                {
                    // UriBuilder.Query returns the leading question mark, and setting Query adds
                    // one again, so it is stripped first to avoid "??".
                    existingQuery = existingQuery.Substring(1);
                }

                //If value is not empty
                if (!string.IsNullOrEmpty(valueString))
                {
                    //Append to querystring
                    uriBuilder.Query = existingQuery + string.Format("&{0}={1}", Uri.EscapeDataString(key), valueString);
                }
                else
                {
                    //Append to querystring
                    uriBuilder.Query = existingQuery + string.Format("&{0}", Uri.EscapeDataString(key));
                }
            }
        }

        /// <remarks>
        /// We have to do this as the new relative Uris do not support query strings and so the HTTP extensions 
        /// bomb out so we have to actually create an absolute URL
        /// </remarks>
		public static Uri GetAbsoluteUri(this UriBuilder uriBuilder, HttpClient httpClient)
        {
            var uriString = GetRelativeUri(uriBuilder);

            //If there is a base address
            if (httpClient.BaseAddress != null)
            {
                // Joined by plain string concatenation, so the base address must end where the
                // relative path can follow directly.
                return new Uri(httpClient.BaseAddress.OriginalString + uriString, UriKind.Absolute);
            }
            else
            {
                return uriBuilder.Uri;
            }
        }

        public static string GetRelativeUri(this UriBuilder uriBuilder)
        {
            var path = uriBuilder.Path;
            if (uriBuilder.Path != null && uriBuilder.Path.StartsWith("/"))
            {
                // The leading "/" is removed, e.g. "/api/" becomes "api/".
                path = uriBuilder.Path.Substring(1);
            }

            // Query still carries its leading question mark, e.g. "api/items?a=1".
            return path + uriBuilder.Query;
        }

        /// <summary>
        /// Converts a string querystring of uri into a dictionary of key values
        /// </summary>
        /// <param name="uri">The Uri which contains querystring values</param>
        /// <returns>Dictionary of vars</returns>
        public static Dictionary<string, string> ParseParams(string uri)
        {
            Dictionary<string, string> queryStringVars = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(uri))
            {
                return queryStringVars;
            }

            // A string with no question mark is parsed whole, as if it were already a query
            // string.
            if (uri.Contains("?"))
            {
                // A trailing question mark leaves the whole string in place, so it is then parsed
                // as one key.
                if (uri[uri.Length - 1].ToString() != "?")
                {
                    uri = uri.Substring(uri.IndexOf("?") + 1);
                }
            }

            foreach (string keyValue in uri.Split('&'))
            {
                int index = keyValue.IndexOf("=");

                string key = index >= 0 ? keyValue.Substring(0, index) : keyValue;

                string value = null;
                // "a=" and "a" both give a null value, not an empty string.
                if (index >= 0 && keyValue.Length > index + 1)
                {
                    value = keyValue.Substring(index + 1);
                }

                // A key that appears twice keeps its last value, e.g. "a=1&a=2" gives "2".
                queryStringVars[key] = value;
            }

            return queryStringVars;
        }
    }
}
