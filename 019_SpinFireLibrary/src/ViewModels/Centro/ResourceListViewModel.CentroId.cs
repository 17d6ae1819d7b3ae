using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SpinFire.Centro.Managers;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Centro.Models.Catalog;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// The resource list's Centro id file steps (see CentroManager's id file members): a newer
    /// version downloaded, its version information stored and both filed in the part's folder, and
    /// a resource's local and server copies deleted.
    /// </summary>
    public partial class ResourceListViewModel
    {
        /// <summary>
        /// The newer version is downloaded into a folder of its own on Temp; saving its id info
        /// files it into the part's folder and removes the download.
        /// </summary>
        private Task<bool> GetLatestVersionAsync(ResourceItemViewModel resource)
        {
            if (resource == null)
                return Task.FromResult(false);

            var downloadPath = ZlpPathHelper.Combine(
                Utilities.DirectoryUtilities.CreateUniqueDirectoryOnTemp(LibraryDownloadTemporaryFiles), resource.Name);
            // The three-argument form takes the version key, the downloaded file and the part key.
            return GetLatestVersionAsync(resource.ResourceVersionKey, downloadPath, resource.PartKey);
        }

        private MessageBoxResult PromptUpdateLocalVersion()
        {
            return _mainWindowManager.Show(Application.Current.TryFindResource("DownloadResource").ToString(),
                Application.Current.TryFindResource("CentroFileUpdate").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// Downloads the resource version into the file; false when the download failed.
        /// </summary>
        private async Task<bool> QueueVersionChangesFile(string resourceVersionKey, string filePath, CancellationToken cancellationToken)
        {
            var result = await CentroManager.DownloadResourceByVersion(resourceVersionKey, filePath,
                CancellationTokenSource.CreateLinkedTokenSource(cancellationToken));
            if (!result.IsSuccess && !cancellationToken.IsCancellationRequested)
                LibraryViewModel.ShowCentroError(Application.Current.TryFindResource("DownloadResourcesFailed").ToString(), result.ErrorData);
            return result.IsSuccess;
        }

        /// <summary>
        /// Writes the version's information into the id file when it holds another version, and
        /// hands the error (empty on success) and the information to the callback, whose answer is
        /// the result; false when the information could not be read.
        /// </summary>
        private async Task<bool> CentroIdUpdateAndSaveResourceDiffToDiskAsync(string resourceVersionKey, string centroIdFilePath,
            string centroFolder, Func<Tuple<ErrorData, DataDocContainerModel<ResourceFileInfoModel>>, bool> onUpdated,
            CancellationTokenSource cancellationTokenSource)
        {
            var path = ZlpPathHelper.Combine(centroFolder, ZlpPathHelper.GetFileNameFromFilePath(centroIdFilePath));
            ErrorData error = default;
            var updated = await Task.Run(() => CentroManager.CentroIdUpdateAsync(resourceVersionKey, new[] { path },
                CentroOperationSpecialAction.None, centroFolder, cancellationTokenSource, out error, true), cancellationTokenSource.Token);
            var stored = CentroManager.ReadCentroIdFile(path);
            return onUpdated(Tuple.Create(error, stored)) && updated;
        }

        /// <summary>
        /// Files the Centro files (the file and its id files) in the Centro folder, replacing the
        /// copies there; a file already in the folder stays where it is.
        /// </summary>
        private Task<(bool isSuccess, ErrorData errorData)> ArchiveUpdateAsync(string partKey, List<string> centroFilePaths, string centroFolder)
        {
            try
            {
                foreach (var path in centroFilePaths)
                {
                    var archivedPath = ZlpPathHelper.Combine(centroFolder, ZlpPathHelper.GetFileNameFromFilePath(path));
                    if (!string.Equals(ZlpPathHelper.GetFullPath(path), ZlpPathHelper.GetFullPath(archivedPath), StringComparison.OrdinalIgnoreCase))
                        ZlpIOHelper.CopyFile(path, archivedPath, true);
                }
                return Task.FromResult((true, default(ErrorData)));
            }
            catch (Exception ex)
            {
                return Task.FromResult((false, (ErrorData)ex));
            }
        }

        /// <summary>
        /// Removes the local copy of the resource version and its id file; false (the error shown)
        /// when it could not be removed.
        /// </summary>
        private Task<bool> DeleteLocalVersionAsync(string resourceVersionKey, string partKey, string localPath)
        {
            if (TryRemoveOpenedFile(partKey, localPath, out var errorData))
                return Task.FromResult(true);

            LibraryViewModel.ShowCentroError($"{Application.Current.TryFindResource("ResourcesRemoveFailed")}{Environment.NewLine}{ZlpPathHelper.GetFileNameFromFilePath(localPath)}",
                errorData, false);
            return Task.FromResult(false);
        }

        /// <summary>
        /// Deletes the resource from the part on the server, then reads the part's resources again
        /// under the folder.
        /// </summary>
        private async Task DeleteCentroResourceAsync(string partKey, string resourceName, string localFolder)
        {
            var resource = _fileList.FirstOrDefault(item => item.PartKey == partKey && item.Name == resourceName);
            if (resource == null)
                return;

            var cancellationTokenSource = new CancellationTokenSource();
            var result = await CentroManager.DeletePartResourceAsync(partKey, resource.ResourceKey, cancellationTokenSource);
            if (!result.IsSuccess)
            {
                LibraryViewModel.ShowCentroError($"{Application.Current.TryFindResource("DeleteResourcesFailed")}{Environment.NewLine}{resourceName}",
                    result.ErrorData);
                return;
            }

            await GetPartResourcesAsync(partKey, cancellationTokenSource, _partKeyName == partKey, localFolder);
        }
    }
}
