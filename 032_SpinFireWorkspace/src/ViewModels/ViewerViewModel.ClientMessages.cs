/*
 * Sends the viewer's notices to its client through the client event aggregator. Thumbnail updates,
 * idle-state changes and viewer activation are each wrapped in a message and published on the UI
 * thread. A thumbnail message carries the image bytes, the image path, the resource name and the
 * resource's version and project name, so a receiver can tell which resource the image belongs to.
 * The timer that waits on pending tasks is also configured and started on the UI thread, using an
 * application-wide timeout setting.
 */
using Caliburn.Micro;
using Core.CAD.Interfaces;
using Core.UI.Graphics.ViewModels;
using Core.UI.Graphics.Views;
using Drawing;
using MahApps.Metro.Controls.Dialogs;
using Services;
using SpinFire.Common;
using SpinFire.Common.DataInterfaces;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Compatibility;
using SpinFire.Compatibility.Utils;
using SpinFire.Composition;
using SpinFire.Controls.BusyIndicator;
using SpinFire.Graphics;
using SpinFire.Graphics.CAD;
using SpinFire.Graphics.Items;
using SpinFire.Graphics.Utilities;
using SpinFire.IO;
using SpinFire.Messages;
using SpinFire.UI.Graphics.Util;
using System;
using System.Security;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = Core.UI.Graphics.DragEventArgs;
using Screen = Caliburn.Micro.Screen;
using SpinFire.Common.Messages.Export;
using Keyboard = System.Windows.Input.Keyboard;
using SpinFire.Common.Messages.Scripting;
using MahApps.Metro;
using SpinFire.Common.Structures;
using Image = System.Windows.Controls.Image;
using SpinFire.Common.Messages;
using SpinFire.UI.Options;
using Point = System.Windows.Point;
using SpinFire.Compatibility.ViewerSaveFile;
using System.IO.Compression;
using SpinFire.Compatibility.ViewerSaveFile.DataStructures;
using SpinFire.Core.Interfaces;
using SpinFire.Graphics.AppWindows;
using static SpinFire.Common.Utilities.ApplicationProperties;

namespace SpinFire.Workspace.ViewModels
{
    public partial class ViewerViewModel: Screen, 
        ISlaveToMasterCommunication,
        IDisposable,
        IGetBusyIndicatorViewModel,
        IHandle<ExportCADMessage>,
        IHandle<ExportImageMessage>,
        IHandle<ExportHardcopyMessage>,
        IHandle<ExportPartsListMessage>,
        IHandle<Export3DPDFMessage>,
        IHandle<ExportAutoCADMessage>,
        IHandle<ExportHSFMessage>,
        IHandle<ExportPRCMessage>,
        IHandle<SaveFileMessage>,
        IHandle<PrintMessage>,
        IHandle<ImportFilesMessage>,
        IHandle<SnapshotMessage>,
        IHandle<StopPythonNETScriptMessage>
    {
        /// <summary>
        /// Reads the thumbnail bytes from the file at imagePath, then sends them with that path and
        /// the current resource name.
        /// </summary>
        public void GetThumbnail(byte[] data, string imagePath)
        {
            SendThumbnail(TryReadThumbnailFromFile(imagePath), imagePath, _resource.Name);
        }

        /// <summary>
        /// Decodes the thumbnail from the supplied byte array instead of from a file; imagePath
        /// only travels along in the message.
        /// </summary>
        public void GetThumbnailFromDataStream(byte[] data, string imagePath)
        {
            SendThumbnail(TryReadThumbnailFromData(data), imagePath, _resource.Name);
        }

        /// <summary>
        /// The resource version and project name are read when the message is built, so they
        /// reflect the resource state at send time.
        /// </summary>
        private async Task SendThumbnail(byte[] data, string imagePath, string resourceName)
        {
            await _eventAggregatorClient.PublishOnUIThreadAsync(new ThumbnailUpdatedMessage(imagePath, data, resourceName, ResourceVersionNumber, ResourceProjectName));
        }

        private async Task PublishIdleDetection(bool isIdle)
        {
            // The null-coalescing fallback keeps the await valid if the publish call returns no
            // task.
            await (_eventAggregatorClient.PublishOnUIThreadAsync(new IdleDetectionMessage(isIdle)) ?? Task.CompletedTask);
        }

        private async Task PublishViewerActivated()
        {
            await (_eventAggregatorClient.PublishOnUIThreadAsync(new ViewerActivatedMessage()) ?? Task.CompletedTask);
        }

        private async Task StartAwaitTasksTimer()
        {
            // The interval is read again from ApplicationProperties on each call, so a changed
            // timeout applies from the next start.
            await Execute.OnUIThreadAsync(
                () =>
                {
                    // For example, a SecondsAwaitTasksTimeout of 30 gives a 30-second interval.
                    _awaitTasksTimer.Interval = TimeSpan.FromSeconds(ApplicationProperties.Instance.SecondsAwaitTasksTimeout);
                    _awaitTasksTimer.Enabled = true;
                    _awaitTasksTimer.Start();
                });
        }
    }
}
