using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Plain GET of a web page, as the news check reads its page without a web view.
    /// </summary>
    public static class UriResponseExtensions
    {
        /// <summary>
        /// Sends a GET with the given headers; given credentials or proxy are used, otherwise the
        /// process's default ones when useDefaultCredentials is set.
        /// </summary>
        public static async Task<HttpResponseMessage> GetResponse(this Uri uri, Dictionary<string, string> headers, ICredentials credentials, IWebProxy proxy, bool useDefaultCredentials)
        {
            var handler = new HttpClientHandler { UseDefaultCredentials = useDefaultCredentials && credentials == null };
            if (credentials != null)
            {
                handler.Credentials = credentials;
            }

            if (proxy != null)
            {
                handler.Proxy = proxy;
            }

            using (var client = new HttpClient(handler))
            using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                return await client.SendAsync(request, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false);
            }
        }
    }
}
