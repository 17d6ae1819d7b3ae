using System;

namespace SpinFire.UI.Graphics.Utilities
{
    /// <summary>
    /// Checks the addresses typed into URL options: one must be given, and it must be an absolute
    /// web address (http or https).
    /// </summary>
    public static class SharedUriUtilities
    {
        public enum UriValidationResult
        {
            IsValid,
            IsNotValidEmpty,
            IsNotValid
        }

        public static UriValidationResult IsValidUri(string uri, out string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                errorMessage = "No address is given.";
                return UriValidationResult.IsNotValidEmpty;
            }

            if (Uri.TryCreate(uri.Trim(), UriKind.Absolute, out var parsed) && (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps))
            {
                errorMessage = null;
                return UriValidationResult.IsValid;
            }

            errorMessage = $"'{uri}' is not an absolute http or https address.";
            return UriValidationResult.IsNotValid;
        }
    }
}
