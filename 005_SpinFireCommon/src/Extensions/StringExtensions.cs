using System;

namespace SpinFire.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>True when the text is an absolute http or https address.</summary>
        public static bool IsHttpUrl(this string text)
        {
            return Uri.TryCreate(text, UriKind.Absolute, out var uri) &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
