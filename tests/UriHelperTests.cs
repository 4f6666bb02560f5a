/*
 * Tests the UriBuilder extensions that append query parameters and resolve relative and absolute
 * forms, and UriHelper.ParseParams, which turns a query back into a dictionary. The asserts pin
 * the exact query text, including separators and percent-encoding.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Ellaza.Framework.Common.Helpers;
using Xunit;

namespace Ellaza.Framework.Common.Tests
{
    public class UriHelperTests
    {
        [Fact]
        public void AddParamBuildsTheQuery()
        {
            var builder = new UriBuilder("http://host/api/");
            builder.AddParam("a", 1);
            Assert.Equal("?a=1", builder.Query);

            // List items are joined with commas, and an empty string value adds the key alone with
            // no equals sign.
            builder.AddParam("ids", new List<int> { 1, 2 });
            builder.AddParam("flag", "");
            Assert.Equal("?a=1&ids=1,2&flag", builder.Query);

            var bare = new UriBuilder("http://host/api/");
            bare.AddParam("flag", null);
            Assert.Equal("?flag", bare.Query);

            var reserved = new UriBuilder("http://host/api/");
            // Reserved characters are percent-encoded, so a space becomes %20 and & becomes %26.
            // Commas inside list items become %2C, which leaves only the separator commas literal.
            reserved.AddParam("q", "tea & cake=1+1#2");
            reserved.AddParam("tags", new List<string> { "a,b", "c&d" });
            Assert.Equal("?q=tea%20%26%20cake%3D1%2B1%232&tags=a%2Cb,c%26d", reserved.Query);
            // ParseParams hands back the value still percent-encoded, not decoded.
            Assert.Equal("tea%20%26%20cake%3D1%2B1%232", UriHelper.ParseParams(reserved.Uri.Query)["q"]);
        }

        [Fact]
        public void RelativeAndAbsoluteUris()
        {
            var builder = new UriBuilder("http://host/api/");
            builder.AddParam("a", 1);

            Assert.Equal("api/?a=1", builder.GetRelativeUri());
            var client = new HttpClient { BaseAddress = new Uri("http://server/") };
            // A client that has a BaseAddress takes the builder's host; the next line expects a
            // client without one to keep the builder's own host.
            Assert.Equal("http://server/api/?a=1", builder.GetAbsoluteUri(client).ToString());
            Assert.Equal("http://host/api/?a=1", builder.GetAbsoluteUri(new HttpClient()).ToString());

            // Without a trailing slash the last segment stays in the relative path, for example
            // "api/orders?id=7".
            var noSlash = new UriBuilder("http://host/api/orders");
            noSlash.AddParam("id", 7);
            Assert.Equal("api/orders?id=7", noSlash.GetRelativeUri());
            Assert.Equal("http://server/api/orders?id=7", noSlash.GetAbsoluteUri(client).ToString());
        }

        [Fact]
        public void ParseParamsReadsKeysAndValues()
        {
            // Only the text after "?" is parsed, and a key with an empty value maps to null.
            Dictionary<string, string> withQuestionMark = UriHelper.ParseParams("http://host/x?a=1&b=");
            Assert.Equal("1", withQuestionMark["a"]);
            Assert.Null(withQuestionMark["b"]);

            Dictionary<string, string> bare = UriHelper.ParseParams("a&b=2");
            Assert.Null(bare["a"]);
            Assert.Equal("2", bare["b"]);

            // For a repeated key the last value wins, so "a=1&a=2" gives "2".
            Assert.Equal("2", UriHelper.ParseParams("a=1&a=2")["a"]);
        }
    }
}
