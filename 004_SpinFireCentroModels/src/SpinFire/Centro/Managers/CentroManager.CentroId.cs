namespace SpinFire.Centro.Managers {
    using Core.Diagnostics;
    using IO.Centro.Models.Catalog;
    using IO.Data.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using ZetaLongPaths;

    /// <summary>
    /// What a Centro id update follows: SaveOperator when the local file was just saved to Centro as
    /// a new version, so the id files record the resource's latest version.
    /// </summary>
    public enum CentroOperationSpecialAction {
        None,
        SaveOperator
    }

    public static class MiveniaConstants {
        public static class CentroService {
            /// <summary>
            /// The extension of the Centro id file kept beside a downloaded resource ("part.step.CentroId").
            /// </summary>
            public const string CentroIdFileExtension = "CentroId";
        }
    }

    /// <summary>
    /// The Centro id file: the information of a resource version (its data doc) as XML beside the
    /// local copy of the resource, read back by CentroResourceInfoViewModel through GetCentroIdFilePath.
    /// </summary>
    public sealed partial class CentroManager {
        /// <summary>
        /// Writes the id file of the resource version for the file into the Centro folder (the
        /// file's own folder when none is given) and gives back the file and its id file; empty,
        /// with the error, when the version information cannot be read.
        /// </summary>
        public List<string> ExtractCentroFile(string filePath, string resourceVersionKey, string centroFolder,
            out string centroIdFilePath, out DataDocContainerModel<ResourceFileInfoModel> resourceFileInfo, out ErrorData errorData) {
            var folder = string.IsNullOrWhiteSpace(centroFolder) ? ZlpPathHelper.GetDirectoryPathNameFromFilePath(filePath) : centroFolder;
            centroIdFilePath = ZlpPathHelper.Combine(folder,
                $"{ZlpPathHelper.GetFileNameFromFilePath(filePath)}.{MiveniaConstants.CentroService.CentroIdFileExtension}");
            resourceFileInfo = null;
            if (!TryWriteCentroIdFile(resourceVersionKey, new[] { centroIdFilePath }, false, out errorData, out resourceFileInfo)) {
                return new List<string>();
            }
            return new List<string> { filePath, centroIdFilePath };
        }

        /// <summary>
        /// The id files among the paths that exist and hold a resource version's information.
        /// </summary>
        public string[] GetValidCentroIdFiles(IEnumerable<string> centroFilePaths, string filePath) {
            return centroFilePaths
                .Where(path => path.EndsWith("." + MiveniaConstants.CentroService.CentroIdFileExtension, StringComparison.OrdinalIgnoreCase)
                    && ReadCentroIdFile(path)?.Data != null)
                .ToArray();
        }

        /// <summary>
        /// Rewrites the id files with the resource version's information (with SaveOperator, the
        /// resource's latest version); the error is set before the task is handed back.
        /// </summary>
        public Task<bool> CentroIdUpdateAsync(string resourceVersionKey, string[] centroIdFilePaths,
            CentroOperationSpecialAction specialAction, string centroFolder, CancellationTokenSource cancellationTokenSource,
            out ErrorData errorData, bool skipUnchanged) {
            errorData = default;
            var versionKey = resourceVersionKey;
            if (specialAction == CentroOperationSpecialAction.SaveOperator) {
                var latest = Task.Run(() => GetLatestResourceVersionAsync(resourceVersionKey, cancellationTokenSource)).GetAwaiter().GetResult();
                if (!latest.IsSuccess) {
                    errorData = latest.ErrorData;
                    return Task.FromResult(false);
                }
                versionKey = GetResourceVersionKey(latest.ReturnValue.ResourceId);
            }
            cancellationTokenSource?.Token.ThrowIfCancellationRequested();
            return Task.FromResult(TryWriteCentroIdFile(versionKey, centroIdFilePaths, skipUnchanged, out errorData, out _));
        }

        /// <summary>
        /// The version information stored in an id file; null when it is missing or unreadable.
        /// </summary>
        public static DataDocContainerModel<ResourceFileInfoModel> ReadCentroIdFile(string centroIdFilePath) {
            try {
                return ZlpIOHelper.FileExists(centroIdFilePath)
                    ? SerializationUtilities.DeserializeFromXML<DataDocContainerModel<ResourceFileInfoModel>>(ZlpIOHelper.ReadAllText(centroIdFilePath))
                    : null;
            }
            catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Reads the version's information from the server and writes it to each id file (with
        /// skipUnchanged, only to those not already holding that version).
        /// </summary>
        private bool TryWriteCentroIdFile(string resourceVersionKey, IEnumerable<string> centroIdFilePaths, bool skipUnchanged,
            out ErrorData errorData, out DataDocContainerModel<ResourceFileInfoModel> resourceFileInfo) {
            var result = Task.Run(() => GetResourceVersionInfo(resourceVersionKey, new CancellationTokenSource())).GetAwaiter().GetResult();
            resourceFileInfo = result.ReturnValue;
            errorData = result.ErrorData;
            if (!result.IsSuccess) {
                return false;
            }
            try {
                var xml = SerializationUtilities.SerializeToXML(result.ReturnValue);
                foreach (var path in centroIdFilePaths) {
                    if (!skipUnchanged || ReadCentroIdFile(path)?.Data?.Key != result.ReturnValue.Data?.Key) {
                        ZlpIOHelper.WriteAllText(path, xml);
                    }
                }
                return true;
            }
            catch (Exception ex) {
                errorData = ex;
                return false;
            }
        }
    }
}
