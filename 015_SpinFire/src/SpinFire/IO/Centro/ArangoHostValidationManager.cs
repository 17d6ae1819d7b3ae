using System;

namespace SpinFire.IO.Centro
{
    /// <summary>
    /// Checks a Centro server address and brings it to the one form the clients are shared by:
    /// an absolute http or https URI (https is assumed when no scheme is given) ending with "/".
    /// </summary>
    public static class ArangoHostValidationManager
    {
        public enum Result
        {
            Success,
            EmptyAddress,
            InvalidAddress
        }

        public static Result Validate(string serverAddress, out string validatedServerAddress)
        {
            validatedServerAddress = null;
            var address = serverAddress?.Trim();
            if (string.IsNullOrEmpty(address))
                return Result.EmptyAddress;

            if (!address.Contains("://"))
                address = Uri.UriSchemeHttps + "://" + address;
            if (!address.EndsWith("/"))
                address += "/";

            if (!Uri.TryCreate(address, UriKind.Absolute, out var uri) ||
                (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) || string.IsNullOrEmpty(uri.Host))
                return Result.InvalidAddress;

            validatedServerAddress = uri.AbsoluteUri;
            return Result.Success;
        }
    }
}
