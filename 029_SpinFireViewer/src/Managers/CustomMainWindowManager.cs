using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Common.Models;
using SpinFire.IO.Centro.Results;
using SpinFire.Viewer.Messages;
using System;
using System.Threading.Tasks;
using System.Windows;
using PanelType = SpinFire.Common.Messages.UpdatePanelVisibilityMessage.PanelType;

namespace SpinFire.Viewer
{
    /// <summary>
    /// The viewer process's window manager. Files, the cloud and the panels belong to the main
    /// program, so those requests go to it through the slave-to-master channel; without that
    /// channel (the viewer started on its own) they are refused.
    /// </summary>
    public class CustomMainWindowManager : BaseCustomMainWindowManager
    {
        /// <summary>
        /// Set by the main view model once it has connected to the main program's pipe.
        /// </summary>
        public ISlaveToMasterCommunication SlaveToMasterCommunication { get; set; }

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
            return Master.OpenFile(filePath);
        }

        public override Task<OperationResult<bool>> CanSaveToCloudAsync(string partKey, string resourceVersionKey, string centroFolder)
        {
            return Master.CanSaveToCloud(partKey, resourceVersionKey, centroFolder);
        }

        public override Task<OperationResult<bool>> SaveToCloudAsync(IScreen screen, string partKey, string resourceVersionKey, bool shareLink)
        {
            // The main program saves and reports the outcome itself; the request is only handed on.
            Master.SaveToCloud(partKey, resourceVersionKey, shareLink);
            return Task.FromResult(new OperationResult<bool>(true));
        }

        /// <summary>
        /// The recent files list lives in the main program; nothing in the viewer holds it.
        /// </summary>
        public override void DeleteRecentFile(string filePath)
        {
            throw new NotSupportedException();
        }

        public override void SetConsoleVisibility(bool isVisible)
        {
            _ = isVisible ? Master.ShowPanel(PanelType.Console) : Master.HidePanel(PanelType.Console);
        }

        public override void CancelFocusAndMeasurements()
        {
            IoC.Get<IEventAggregator>().PublishOnUIThread(new CancelMeasurementsMessage());
        }

        private ISlaveToMasterCommunication Master => SlaveToMasterCommunication ?? throw new InvalidOperationException("The viewer is not connected to the main program.");
    }
}
