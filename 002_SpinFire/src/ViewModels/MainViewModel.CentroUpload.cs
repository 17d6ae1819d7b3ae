using System.IO;
using System.Threading.Tasks;
using System.Windows;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.IO.Centro.Results;
using SpinFire.Services;
using SpinFire.Workspace.ViewModels;

namespace SpinFire.ViewModels
{
    public partial class MainViewModel
    {
        private WCFServiceViewModel _wcfServiceViewModel;

        /// <summary>
        /// The Centro web service the save to Centro goes through; made on first use.
        /// </summary>
        public WCFServiceViewModel WCFServiceViewModel => _wcfServiceViewModel ??= new WCFServiceViewModel();

        /// <summary>
        /// The main window, once its view has loaded.
        /// </summary>
        private Window MainWindow => (Window)_mainView ?? Application.Current.MainWindow;

        /// <summary>
        /// The scene tree and its icons live in each viewer process, which loads them itself; the
        /// main window has none to load.
        /// </summary>
        private void LoadSceneTreeItemDefaultIcons()
        {
        }

        /// <summary>
        /// The home page's recent files panel opens as the user last left it.
        /// </summary>
        private void SetRecentOpenInitialValue()
        {
            HomeViewModel.IsRecentFilesExpanded = Settings.Default.ShowRecentFiles;
        }

        /// <summary>
        /// The viewer writes its document to the given file as one monolithic file; the document
        /// keeps its own path and unsaved state.
        /// </summary>
        private async Task<OperationResult<bool>> SaveToFileAsync(ViewerViewModel viewer, string filePath)
        {
            bool saved = await viewer.SaveFileAsync(SaveFileMessage.SaveType.SaveMonolithicFile, filePath, setSavedStatus: false, awaitTask: true) && File.Exists(filePath);
            return new OperationResult<bool>(saved)
            {
                Success = saved,
                Message = saved ? string.Empty : Application.Current.TryFindResource(Constants.HomeScreenSaveCentroErrorTextKey)?.ToString()
            };
        }

        /// <summary>
        /// Uploads the file to Centro through the web service, with its share link when asked.
        /// </summary>
        private async Task<OperationResult<bool>> SaveToCloudAsync(string filePath, bool shareLink)
        {
            var result = new OperationResult<bool> { Message = Application.Current.TryFindResource(Constants.HomeScreenSaveCentroErrorTextKey)?.ToString() };
            try
            {
                byte[] content = File.ReadAllBytes(filePath);
                result.Success = await Task.Run(() => WCFServiceViewModel.Client.UploadFile(Path.GetFileName(filePath), content, shareLink));
                if (result.Success)
                {
                    result.Message = Application.Current.TryFindResource(Constants.SuccessTextKey)?.ToString();
                }
            }
            catch (System.Exception exception)
            {
                result.Message = exception.Message;
            }

            return result;
        }
    }
}
