using Caliburn.Micro;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Common.Models;
using SpinFire.IO.Centro.Results;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Managers;
using SpinFire.Scripting.Models;
using SpinFire.ViewModels;
using System.Threading.Tasks;
using System.Windows;

namespace SpinFire
{
    /// <summary>
    /// The main program's window manager. Files, the cloud and the recent files belong to the main
    /// view model, so those requests go to the one instance the bootstrapper displays.
    /// </summary>
    public class CustomMainWindowManager : BaseCustomMainWindowManager, IScriptWindowManager
    {
        public override MinimizableWindowsHandler MinimizableWindowsHandler { get; } = new MinimizableWindowsHandler();

        public override void EnableMainWindow()
        {
            Application.Current.MainWindow.IsEnabled = true;
        }

        public override void DisableMainWindow()
        {
            Application.Current.MainWindow.IsEnabled = false;
        }

        public override Task<OpenFileResult> OpenFile(string filePath)
        {
            return Main.OpenFileAsync(filePath);
        }

        public override Task<OperationResult<bool>> CanSaveToCloudAsync(string partKey, string resourceVersionKey, string centroFolder)
        {
            return Main.CanSaveToCloudAsync(partKey, resourceVersionKey, centroFolder);
        }

        public override Task<OperationResult<bool>> SaveToCloudAsync(IScreen screen, string partKey, string resourceVersionKey, bool shareLink)
        {
            return Main.SaveToCloudAsync(screen, partKey, resourceVersionKey, shareLink);
        }

        public override void DeleteRecentFile(string filePath)
        {
            Main.DeleteRecentFile(filePath);
        }

        public override void SetConsoleVisibility(bool isVisible)
        {
            IoC.Get<IEventAggregator>().PublishOnUIThread(new SetPanelVisibilityMessage(UpdatePanelVisibilityMessage.PanelType.Console, isVisible));
        }

        public override void CancelFocusAndMeasurements()
        {
            IoC.Get<IEventAggregator>().PublishOnUIThread(new Viewer.Messages.CancelMeasurementsMessage());
        }

        /// <summary>
        /// A script opens the file in a viewer and goes on in that viewer's script context, which
        /// reaches the viewer process by its id; a file that did not open gets no context.
        /// </summary>
        public async Task<OpenFileScriptResult> OpenFileScript(string filePath)
        {
            OpenFileResult result = await Main.OpenFileAsync(filePath);
            return new OpenFileScriptResult(result.OpenFileStatus, result.OpenFileStatus == OpenFileStatus.Opened ? new ExternalViewerScriptContextManager(this, result.ViewerId) : null, result.ViewerId);
        }

        public Task Close()
        {
            MainViewModel.Exit();
            return Task.CompletedTask;
        }

        private static MainViewModel Main => IoC.Get<MainViewModel>();
    }
}
