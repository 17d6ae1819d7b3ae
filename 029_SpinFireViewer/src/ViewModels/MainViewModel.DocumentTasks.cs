/*
 * Asynchronous steps of the main view model for opening and refreshing a document. Each step
 * either wraps synchronous work on this instance in Task.Run or hands it to the UI thread through
 * Caliburn.Micro's Execute.OnUIThreadAsync. Most steps return a bool so a caller can test whether
 * to go on. They share the instance's resource identity (ResourceVersionKey, DocumentKey,
 * DocumentInfoModel), the selected screen and the assembly tree. OpenDocumentAsync must record the
 * resource identity before it checks HasResourceKey, and it does not finish until the UI-thread
 * open signals its wait handle.
 */
namespace SpinFire.Viewer.ViewModels
{
    using Caliburn.Micro;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;
    using SpinFire.Common.Constants;
    using SpinFire.Common.Enums;
    using SpinFire.Common.Messages;
    using SpinFire.Common.Models;
    using SpinFire.Common.Utils;
    using SpinFire.Controls.Controls.Dialogs.CustomDialog;
    using SpinFire.Controls.Enums;
    using SpinFire.Controls.Utils;
    using SpinFire.Graphics;
    using SpinFire.Graphics.Models;
    using SpinFire.Graphics.Messages;
    using SpinFire.IO;
    using SpinFire.IO.Authentication;
    using SpinFire.IO.Constants;
    using SpinFire.IO.Enums;
    using SpinFire.IO.Models;
    using SpinFire.IO.Centro.Factories;
    using SpinFire.IO.Centro.Models;
    using SpinFire.IO.Centro.Models.Catalog;
    using SpinFire.IO.Centro.Models.Projects;
    using SpinFire.IO.Centro.Services;
    using SpinFire.IO.Centro.Utils;
    using SpinFire.IO.Data;
    using SpinFire.IO.Events;
    using SpinFire.IO.Exporters.SpinTZ;
    using SpinFire.IO.Exporters.SpinXLS;
    using SpinFire.IO.Factories;
    using SpinFire.IO.Options;
    using SpinFire.IO.Security;
    using SpinFire.IO.Serialization;
    using SpinFire.IO.Utils;
    using SpinFire.Scripting;
    using SpinFire.Scripting.Messages;
    using SpinFire.Scripting.Models;
    using SpinFire.UI.Constants;
    using SpinFire.UI.Enums;
    using SpinFire.UI.FileDialog.Utils;
    using SpinFire.UI.Graphics;
    using SpinFire.UI.Graphics.Controls;
    using SpinFire.UI.Graphics.Controls.TableUploaderSideMenu;
    using SpinFire.UI.Graphics.Enums;
    using SpinFire.UI.Graphics.Interfaces;
    using SpinFire.UI.Graphics.Messages;
    using SpinFire.UI.Graphics.Models;
    using SpinFire.UI.Graphics.ViewModels;
    using SpinFire.UI.Extensions;
    using SpinFire.UI.Graphics.Utils;
    using SpinFire.UI.Messages;
    using SpinFire.UI.Options.Controls.Common.Preferences;
    using SpinFire.UI.Utils;
    using SpinFire.UI.Services.Utils;
    using SpinFire.UI.Services.Constants;
    using SpinFire.UI.Services.Enums;
    using SpinFire.UI.Services.Extensions;
    using SpinFire.UI.Services.Messages;
    using SpinFire.UI.Services.Models;
    using SpinFire.UI.Settings;
    using SpinFire.UI.Settings.Granular;
    using SpinFire.UI.Settings.Models;
    using SpinFire.Viewer.Common.Models;
    using SpinFire.Viewer.Models;
    using SpinFire.Viewer.Data;
    using SpinFire.Viewer.Data.Common.Factories;
    using SpinFire.Viewer.Options.Common;
    using SpinFire.Viewer.Options.Common.Models;
    using SpinFire.Viewer.Options.Enums;
    using SpinFire.Viewer.Options.Extensions;
    using SpinFire.Workspace.Models;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using OpenFileMessage = SpinFire.Common.Messages.OpenFileMessage;
    using PerformanceLevel = SpinFire.Graphics.Models.Enums.PerformanceLevel;
    using PickSide = SpinFire.IO.Options.PickSide;
    using PickSideModel = SpinFire.IO.Options.PickSideModel;
    using TranslateMode = SpinFire.Graphics.Enums.TranslateMode;

    /// <summary>
    /// Main view model.
    /// </summary>
    public partial class MainViewModel :
        Conductor<IScreen>.Collection.OneActive,
        IMasterToSlaveCommunication,
        IMainViewModel,
        IDisposable,
        IHandle<ProcessingStartedMessage>,
        IHandle<ProcessingFinishedMessage>,
        IHandle<ProcessingValueMessage>,
        IHandle<ProcessingMessageMessage>,
        IHandle<ActivatedDocumentMessage>,
        IHandle<SelectedDocumentVersionMessage>,
        IHandle<UpdateLanguageMessage>,
        IHandle<CancelButtonEnabledMessage>,
        IHandle<SaveFileMessage>,
        IHandle<SectionAdd2DDocumentMessage>,
        IHandle<AddGraphicsModelsAsNewDocumentsMessage>,
        IHandle<UpdateShatteredMessage>,
        IHandle<NotifyOfUndoRedoChangedMessage>,
        IHandle<RefreshSettingsMessage>,
        IHandle<ScriptRemovedMessage>,
        IHandle<ScriptAddedMessage>
    {
        /// <summary>
        /// Shows the side panel and config tab of the selected section's display on a thread-pool
        /// thread and always returns true. If Selected is not a SectionViewModel, the as-cast
        /// passes null to FindDisplay.
        /// </summary>
        private async Task<bool> MakeSidePanelVisibleAsync()
        {
            return await Task.Run(() =>
            {
                var display = this.FindDisplay(this.Selected as SectionViewModel);

                // The null-conditional call yields a nullable bool, so a missing display compares
                // as not true and nothing changes. The same happens when the parameters tab cannot
                // be selected.
                if (display?.SelectParametersTab() == true)
                {
                    // When the config tab is already visible, the panel, tab and focus are left as
                    // they are.
                    if (display.ConfigTabVisibility != Visibility.Visible)
                    {
                        display.SidePanelVisibility = Visibility.Visible;
                        display.ConfigTabVisibility = Visibility.Visible;
                        display.FlyoutSideMenuHasFocus = true;
                    }
                }

                return true;
            });
        }

        /// <summary>
        /// Rebuilds AssemblyTree from the document file on disk and always returns true. With a
        /// resource key but no file at the resolved path, the existing tree is kept rather than
        /// cleared.
        /// </summary>
        private async Task<bool> UpdateDocumentHistoryAsync()
        {
            return await Task.Run(() =>
            {
                if (this.HasResourceKey)
                {
                    // The out value of the resolver is discarded; only the path is used.
                    var absoluteFilePath = DocumentInfoUtilities.ResolveAbsolutePath(this.ResourceVersionKey, this.DocumentInfoModel, out _);
                    // The backwards-compatibility manager may substitute a different file name for
                    // this version key, so the existence check below tests the adjusted path.
                    absoluteFilePath = this.ApplicationContext.BackwardsCompatibilityManager.CheckFileName(this.ResourceVersionKey, in absoluteFilePath);

                    if (File.Exists(absoluteFilePath))
                    {
                        // The file is opened as the master assembly, and the second true flag is
                        // passed positionally.
                        var assembly = AssemblyDirectoryModel.OpenFile(new WrappedServices(this.ApplicationContext), absoluteFilePath, openMasterAssembly: true, true);

                        if (assembly is not null)
                        {
                            // Stores the resolved path on the loaded assembly.
                            assembly.StupidPath = absoluteFilePath;

                            // The tree becomes a one-element collection with the opened assembly
                            // as its only root.
                            this.AssemblyTree =
                            [
                                assembly
                            ];
                        }
                        else
                        {
                            this.AssemblyTree = null;
                        }
                    }
                }
                else
                {
                    this.AssemblyTree = null;
                }

                return true;
            });
        }

        /// <summary>
        /// The lambda overwrites the captured success with ProcessGraphicsModel's result. An
        /// exception in that method propagates through the await instead of returning false.
        /// </summary>
        private async Task<bool> TryProcessGraphicsModelAsync(string path, GraphicsModel graphicsModel)
        {
            var success = true;

            // ConfigureAwait(false) lets the return continue on any thread, since nothing after
            // the await needs the UI context.
            await Task.Run(() => success = this.ProcessGraphicsModel(path, graphicsModel)).ConfigureAwait(false);

            return success;
        }

        /// <summary>
        /// Builds section settings from the viewer's self-contained flag, platform, port and markup
        /// state, then fills defaults through an API handler built on the Centro REST handler. The
        /// result is whatever the material-settings validity check returns.
        /// </summary>
        private async Task<bool> GetConfigureSectionSettingsAsync()
        {
            return await Task.Run(() =>
            {
                var settings = new SectionSettings(ApplicationInfo.Singleton.ViewerIsSelfContained, SlavePlatform, this.SlavePort, this.HasMarkup, this.HasMarkupURL);

                settings.ConfigureDefaultSectionSettings(new RainogradApiHandler(this.ApplicationContext.CentroRestHandler, this.ApplicationContext), this.DocumentInfoModel);

                return settings.MakeSureMaterialSettingsSectionIsValidAndWorking(this.Settings, this.DocumentInfoModel);
            });
        }

        /// <summary>
        /// True only for a document opened by resource key and not loaded locally. For example, a
        /// keyed document that is loaded locally gives false.
        /// </summary>
        private async Task<bool> ShouldCheckCameraForDatumClipPlaneAsync()
        {
            return await Task.Run(() =>
            {
                return this.HasResourceKey && !this.IsLoadedLocally;
            });
        }

        /// <summary>
        /// Saves clip planes only when the document is unmodified and the selected section has a
        /// clip-planes view model. Every other case returns true without saving.
        /// </summary>
        private async Task<bool> SaveClipPlanesWhenNotModifiedAsync()
        {
            return await Task.Run(() =>
            {
                if (!this.IsModified && this.Selected is SectionViewModel sectionViewModel && sectionViewModel.ClipPlanesViewModel is not null)
                {
                    // Without a ResourceVersionKey, the selected graphics model's part key is used
                    // to resolve the path instead.
                    var filePath = DocumentInfoUtilities.ResolveAbsolutePath(this.ResourceVersionKey ?? sectionViewModel.SelectedGraphicsModel.PartKey.Value, this.DocumentInfoModel, out _);

                    // For a document with no resource key, a new DocumentKey is derived from the
                    // graphics model. The path resolved above is replaced by the application
                    // cache's triangles path for that key's entity and version GUIDs.
                    if (!this.HasResourceKey)
                    {
                        this.DocumentKey = DocumentInfoUtilities.CreateDocumentFileName(sectionViewModel.SelectedGraphicsModel);
                        var keyGuid = KeyGuid.FromKey(this.DocumentKey);
                        filePath = this.ApplicationContext.ApplicationCache.GetPathForTriangles(this.DocumentKey, keyGuid.EntityGuid, keyGuid.VersionGuid);
                    }

                    // An existing file skips the write through short-circuiting. A missing file is
                    // created first, and if creation fails the method returns false and the clip
                    // planes are not saved.
                    if (!File.Exists(filePath) && !Files.WriteFile(filePath))
                    {
                        return false;
                    }

                    this.SaveClipPlanesData();
                }

                return true;
            });
        }

        private async Task OpenDocumentAsync(
            int id,
            string path,
            bool flag,
            DateTime startTime,
            OpenFileMessage.PerformanceMode? performanceMode,
            List<OptionModelData> options,
            string resourceVersionKey,
            string partKey,
            string versionNumber,
            string resourceProjectName,
            bool isLoadedLocally,
            bool isVisualize)
        {
            // These properties are assigned before anything else because the checks below read
            // them.
            this.ResourceVersionKey = resourceVersionKey;
            this.PartKey = partKey;
            this.VersionNumber = versionNumber;
            this.ResourceProjectName = resourceProjectName;
            this.IsLoadedLocally = isLoadedLocally;
            this.IsVisualize = isVisualize;

            // Version history is fetched only for a keyed, remote document opened in visualize
            // mode.
            if (this.HasResourceKey && !this.IsLoadedLocally && this.IsVisualize)
            {
                this.VersionHistory = await this.GetVersionHistoryAsync();
            }

            if (performanceMode.HasValue)
            {
                // The message's performance mode is cast to the importer preset enum by its
                // underlying value. When no mode is given, UsedPreset keeps its previous value.
                this.UsedPreset = (SpinFire.Graphics.Models.Options.ImporterPerformancePresetOptionModel.PerformanceMode)performanceMode.Value;
            }

            // The event starts unsignaled, and pendingOpenState is cleared so the new open begins
            // without leftover state.
            var opened = new ManualResetEvent(false);
            this.pendingOpenState = null;

            // The wait handle is passed to OpenDocumentOnUIThread along with the open arguments.
            await Execute.OnUIThreadAsync(() => this.OpenDocumentOnUIThread(id, path, flag, startTime, performanceMode, options, opened));

            // Blocks the calling thread until the handle is set. The returned task therefore
            // completes only after the UI-thread open signals, not merely when it has been
            // dispatched.
            opened.WaitOne();
        }

        private async Task UpdateInBackgroundAsync()
        {
            // Runs UpdateInBackground on a thread-pool thread.
            await Task.Run(this.UpdateInBackground);
        }

        private async Task ApplyOnUIThreadAsync(bool value)
        {
            // Hands ApplyOnUIThread to the UI thread with the given value and completes when that
            // call has run.
            await Execute.OnUIThreadAsync(() => this.ApplyOnUIThread(value));
        }
    }
}
