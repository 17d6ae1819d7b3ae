using System;

namespace SpinFire.Common.Utilities
{
    public static class ValidationUtilities
    {
        public enum ValidateUrlStringResult
        {
            Success,
            Empty,
            InvalidUrl
        }

        /// <summary>
        /// Checks a server address typed by the user: surrounding blanks are dropped and an
        /// address without a scheme gets https://. Only absolute http or https addresses pass;
        /// the corrected address is given back (null when it does not pass).
        /// </summary>
        public static ValidateUrlStringResult ValidateAndCorrectUrlString(string urlString, out string correctedUrlString)
        {
            correctedUrlString = null;
            if (string.IsNullOrWhiteSpace(urlString))
                return ValidateUrlStringResult.Empty;

            string url = urlString.Trim();
            if (url.IndexOf("://", StringComparison.Ordinal) < 0)
                url = Uri.UriSchemeHttps + "://" + url;

            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || string.IsNullOrEmpty(uri.Host))
                return ValidateUrlStringResult.InvalidUrl;

            correctedUrlString = url;
            return ValidateUrlStringResult.Success;
        }
    }
}
