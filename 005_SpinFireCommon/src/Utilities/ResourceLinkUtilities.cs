/*
 * Builds the launch link for a shared resource file and decides whether a catalog file entry
 * qualifies for such a link.
 */
using System;
using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.Common.Utilities
{
    public static class ResourceLinkUtilities
    {
        public static string GetFileShareLink(string resourceKey, string tenantId)
        {
            // A null tenantId becomes an empty query value. Neither argument is URL-escaped here.
            return $"https://launch.pellenix.example/?type=desktop&resourceFileInfoKey={resourceKey}&tenantId={tenantId ?? string.Empty}";
        }

        /// <summary>
        /// Requires a non-null model whose type is flagged as supported and whose MIME type equals
        /// the expected value, ignoring case.
        /// </summary>
        public static bool IsFileShareLinkSupported(ResourceFileInfoModel resourceFileInfoModel)
        {
            return resourceFileInfoModel != null
                && resourceFileInfoModel.CentroType.IsSpinFireSupported
                && resourceFileInfoModel.MimeType.Equals("centro-spinfire/act3d", StringComparison.OrdinalIgnoreCase);
        }
    }
}
