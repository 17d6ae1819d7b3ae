using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.IO.Utilities
{
    public static class UriExtensions
    {
        /// <summary>
        /// The URI with the parameters added to its query ("?key=value&amp;..."), each escaped; no
        /// parameters give the URI unchanged. Relative URIs stay relative.
        /// </summary>
        public static Uri Append(this Uri uri, Dictionary<string, string> parameterValuesByKey)
        {
            if (parameterValuesByKey == null || parameterValuesByKey.Count == 0)
                return uri;
            var query = string.Join("&", parameterValuesByKey.Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            var text = uri.OriginalString;
            return new Uri(text + (text.Contains("?") ? "&" : "?") + query, uri.IsAbsoluteUri ? UriKind.Absolute : UriKind.Relative);
        }
    }
}
