using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SpinFire.Common.Utilities
{
    public static class UriExtensions
    {
        /// <summary>
        /// Gets the page at the URI with the parameters added to its query. Null credentials send
        /// none; with useProxy a null proxy means the system's.
        /// </summary>
        public static async Task<HttpResponseMessage> GetResponse(this Uri uri, Dictionary<string, string> parameterValuesByKey, ICredentials credentials, IWebProxy proxy, bool useProxy)
        {
            var handler = new HttpClientHandler { Credentials = credentials, UseProxy = useProxy };
            if (proxy != null)
                handler.Proxy = proxy;
            using (var client = new HttpClient(handler))
            {
                return await client.GetAsync(SpinFire.IO.Utilities.UriExtensions.Append(uri, parameterValuesByKey)).ConfigureAwait(false);
            }
        }
    }
}
