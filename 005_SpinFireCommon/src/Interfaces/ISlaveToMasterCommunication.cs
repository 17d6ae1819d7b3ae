using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Services;
using SpinFire.IO.Centro.Results;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using static SpinFire.Common.Messages.OpenFileMessage;
using static SpinFire.Common.Messages.UpdatePanelVisibilityMessage;

namespace SpinFire.Common.Interfaces;

/// <summary>
/// Interface for communication between slave and master instances.
/// Defines the WCF service contract for bidirectional communication.
/// </summary>
[ServiceContract]
public interface ISlaveToMasterCommunication
{
    /// <summary>
    /// Updates the thumbnail image for a file in the master instance.
    /// </summary>
    /// <param name="filePath">Path to the file.</param>
    /// <param name="imageData">Thumbnail image data as byte array.</param>
    /// <param name="centroResourceVersionKey">Centro resource version key associated with the thumbnail.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateThumbnail(string filePath, byte[] imageData, string centroResourceVersionKey);

    /// <summary>
    /// Requests the master instance to open a file.
    /// </summary>
    /// <param name="filePath">Path to the file to open.</param>
    /// <returns>Result indicating success or failure with error message.</returns>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task<OpenFileResult> OpenFile(string filePath);

    /// <summary>
    /// Notifies the master instance that files were dropped onto the slave application.
    /// </summary>
    /// <param name="files">Array of dropped file paths.</param>
    /// <param name="preset">Optional performance preset to apply when opening the files.</param>
    /// <param name="optionsData">List of option model data used during file import.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task OpenFilesOnDrop(string[] files, PerformanceMode? preset, List<OptionModelData> optionsData);

    /// <summary>
    /// Notifies the master instance that a file was successfully opened.
    /// </summary>
    /// <param name="filePath">Path to the file that was opened.</param>
    /// <param name="centroPartKey">Centro part key to associate with the file.</param>
    /// <param name="centroResourceVersionKey">Centro resource version key to associate with the file.</param>
    /// <param name="centroVersionNumber">Centro version number to associate with the file.</param>
    /// <param name="centroResourceProjectName">Centro project name associated with the file resource.</param>
    /// <param name="loadingTime">Time taken to load the file.</param>
    /// <param name="isReadOnlyMode">Determines if the file is requested for read-only purposes.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task OpenedFile(string filePath, string centroPartKey, string centroResourceVersionKey, string centroVersionNumber, string centroResourceProjectName, TimeSpan loadingTime = default, bool isReadOnlyMode = false);

    /// <summary>
    /// Notifies the master instance that file opening was cancelled.
    /// </summary>
    /// <param name="filePath">Path to the file that was being opened.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    void OpenFileCancelled(string filePath);

    /// <summary>
    /// Notifies the master instance that file opening failed.
    /// </summary>
    /// <param name="filePath">Path to the file that failed to open.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    void OpenFileFailed(string filePath);

    /// <summary>
    /// Notifies the master instance that a file was successfully saved.
    /// </summary>
    /// <param name="filePath">Path to the file that was saved.</param>
    /// <param name="imageData">Thumbnail image data as byte array.</param>
    /// <param name="centroPartKey">Centro part key associated with the file.</param>
    /// <param name="centroResourceVersionKey">Centro resource version key to associate with the file.</param>
    /// <param name="centroVersionNumber">Centro version number to associate with the file.</param>
    /// <param name="centroResourceProjectName">Centro project name associated with the file resource.</param>
    /// <param name="savingTime">Time taken to save the file.</param>
    /// <param name="updateTitle">Indicates whether the master title should be updated.</param>
    /// <param name="closeTab">Indicates whether the viewer tab should be closed after saving.</param>
    /// <param name="isReadOnlyMode">Determines if the file is requested for read-only purposes.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    void SavedFile(string filePath, byte[] imageData, string centroPartKey, string centroResourceVersionKey, string centroVersionNumber, string centroResourceProjectName, TimeSpan savingTime = default, bool updateTitle = true, bool closeTab = false, bool isReadOnlyMode = false);

    /// <summary>
    /// Notifies the master instance to enable/disable the window to prevent interactions while loading.
    /// </summary>
    /// <param name="enable">True to disable to window and show the loading process; false to enable the window and finish loading.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task EnableWindow(bool enable);

    /// <summary>
    /// Notifies the master instance to start processing a dropped file.
    /// This event is raised because we take care about the connection dropping out in the middle of importing a file so the master instance can deal with it.
    /// </summary>
    /// <param name="headerMessage">The message to be shown at the header.</param>
    /// <param name="isIndeterminate">To define if the progress bar is indeterminate or not.</param>
    /// <param name="canBeCanceled">To define if the user can access the cancel button.</param>
    /// <param name="isImportProcessing">To define if the processing operation is due to an import process started by a user.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ProcessingStarted(string headerMessage, bool isIndeterminate, bool canBeCanceled, bool isImportProcessing);

    /// <summary>
    /// Notifies the master instance to finish processing a dropped file.
    /// </summary>
    /// <param name="isToFinishInViewer"> True to send the viewer to background mode and only then finish the process.
    /// This is mainly used to let the user have a visual response to the mouse drop before the application becomes blocked.
    /// False to finish the process with the viewer in the foreground.</param>
    /// <param name="information">The custom message of what happened during the process. It could return some issues that happened during data curation.</param>
    /// <param name="showAsNotification">True to show the information as a notification, false to show it as a dialog.</param>
    /// <param name="showNotificationOnce">True to show the notification once, false to show it every time.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ProcessingFinished(bool isToFinishInViewer = false, string information = null, bool showAsNotification = false, bool showNotificationOnce = false);

    /// <summary>
    /// Notifies the master instance to update the processing value.
    /// </summary>
    /// <param name="processingValue">The percentage done from 0 to 100.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ProcessingValue(double processingValue);

    /// <summary>
    /// Notifies the master instance to show, in a more detail iformation, the processing message.
    /// </summary>
    /// <param name="message">The string of the message to show.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ProcessingMessage(string message);

    /// <summary>
    /// Notifies the master instance to update the export features based on document type.
    /// </summary>
    /// <param name="is3DDocument">True if the document is 3D, false if it's 2D.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateExportFeatures(bool is3DDocument);

    /// <summary>
    /// Notifies the master instance to update the visibility of the cancel button in the processing overlay.
    /// </summary>
    /// <param name="visibility">The visibility state to set for the cancel button (Visible or Hidden).</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateCancelButtonVisibility(Visibility visibility);

    /// <summary>
    /// Notifies the master instance to update the enabled state of the cancel button in the processing overlay.
    /// </summary>
    /// <param name="isEnabled">The enabled state to set for the cancel button (True or False).</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateCancelButtonIsEnabled(bool isEnabled);

    /// <summary>
    /// Notifies the master instance to update the indeterminate state of the processing overlay.
    /// </summary>
    /// <param name="value">The indeterminate state to set for the processing overlay (True or False).</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateIsIndeterminate(bool value);

    /// <summary>
    /// Notifies the master instance to update the requires user input state of the processing overlay.
    /// </summary>
    /// <param name="value">The requires user input state to set for the processing overlay (True or False).</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateRequiresUserInput(bool value);

    /// <summary>
    /// Notifies the master instance to update the is shattered state.
    /// </summary>
    /// <param name="value">The shattered state to set (True or False).</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateIsShattered(bool value);

    /// <summary>
    /// Notifies the master instance that a Keyboard Shortcut was executed in the slave part of SpinFire,
    /// and we need to execute it in the master instance application.
    /// </summary>
    /// <param name="key">The key to send to the master instance.</param>
    /// <param name="isRepeat">Whether the key is repeated.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ExecuteKeyboardShortcut(Key key, bool isRepeat);

    /// <summary>
    /// Notifies the master instance to create a new interprocess communication channel between the master and the slave,
    /// to exchange messages and events between the viewer and the application for this viewer id.
    /// </summary>
    /// <param name="processMainWindowHandle">The handle of the new viewer to apply the application overlay in.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task<bool> CreateChannel(int processMainWindowHandle);

    /// <summary>
    /// Notifies the master instance to check if the active document in the slave process has any changes,
    /// and if so, show the save prompt.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task CheckForChanges();

    /// <summary>
    /// Notifies the master instance to enable/disable the idle timer in the slave process,
    /// so that we send the proper messages to scene render mode.
    /// </summary>
    /// <param name="enable">True to enable the idle timer, false to disable it.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateIdleDetection(bool enable);

    /// <summary>
    /// Gets the main window handle of the master instance.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    IntPtr GetMainWindowHandle();

    /// <summary>
    /// Updates the undo and redo queue items from the currently active document of the slave process.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateUndoRedoLists();

    /// <summary>
    /// Notifies the master instance that the slave instance is closing.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    void OnClosing();

    /// <summary>
    /// Notifies the master instance that the slave instance is activated and a file is opened.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ViewerActivated();

    /// <summary>
    /// Toggles the visibility of only the graphics panel.
    /// </summary>
    /// <param name="isVisible">True to show only the graphics panel, false to show graphics with other panels.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ToggleOnlyGraphics(bool isVisible);

    /// <summary>
    /// Toggles the visibility of one of the secondary panels.
    /// </summary>
    /// <param name="panelType">The side panel to toggle.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task ShowPanel(PanelType panelType);

    /// <summary>
    /// Toggles the visibility of one of the secondary panels.
    /// </summary>
    /// <param name="panelType">The side panel to toggle.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task HidePanel(PanelType panelType);

    /// <summary>
    /// Updates the visibility of the secondary panels.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task RequestPanelsVisibility();

    /// <summary>
    /// Notifies the master application to refresh the settings in the viewers.
    /// </summary>
    /// <param name="settingsSectionName">Section of the settings to update.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task RequestRefreshSettings(string settingsSectionName);

    /// <summary>
    /// Notify to enable data curation menu according to the document type.
    /// </summary>
    /// <param name="isEnabled">Is enabled or not.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task EnableDocumentImport(bool isEnabled);

    /// <summary>
    /// Verifies if the file path is new to the Cloud (return false), it is an existing file (return true),
    /// ask the user if wants to save in the Cloud.
    /// Also asks the user if wanted to overwrite if file already exists in the Cloud that has same file name.
    /// </summary>
    /// <param name="partKey">Centro part key to save (set string.empty if wants to ask to the user).</param>
    /// <param name="resourceVersionKey">Centro version key to save (set string.empty if wants to ask to the user).</param>
    /// <param name="centroFolder">Centro folder to use, if possible.</param>
    /// <returns>
    /// If the file path is new to the Cloud (return false),
    /// it is an existing file (return true),
    /// ask the user if wants to save in the Cloud.
    /// Also asks the user if wanted to overwrite if file already exists in the Cloud that has same file name.
    /// </returns>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task<OperationResult<bool>> CanSaveToCloud(string partKey, string resourceVersionKey, string centroFolder);

    /// <summary>
    /// Notifies the master instance to save the file to Centro Cloud.
    /// </summary>
    /// <param name="partKey">Centro part key to save (set string.empty if wants to ask to the user).</param>
    /// <param name="resourceVersionKey">Centro version key to save (set string.empty if wants to ask to the user).</param>
    /// <param name="shareLink">Shares the file link after saving.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    void SaveToCloud(string partKey, string resourceVersionKey, bool shareLink);

    /// <summary>
    /// Notifies the master instance to update the current file's version number and key.
    /// </summary>
    /// <param name="partKey">Centro part key for the file.</param>
    /// <param name="versionNumber">Centro version number for the file.</param>
    /// <param name="versionKey">Centro version key for the file.</param>
    /// <param name="filePath">Path to the file that was versioned the versioned.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task UpdateCentroFileVersion(string partKey, string versionNumber, string versionKey, string filePath);

    /// <summary>
    /// Notifies the master instance to set the file path to use when executing operations like Save As.
    /// </summary>
    /// <param name="filePath">Path to the file to save.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    void SetFilePath(string filePath);

    /// <summary>
    /// Notifies the master instance to delete a temp file.
    /// </summary>
    /// <param name="filePath">Path to the file to delete.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    void DeleteTempFile(string filePath);

    /// <summary>
    /// Notifies the master instance to remove a script from the scripts menu.
    /// </summary>
    /// <param name="scriptPath">Path of the script to remove.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task RemoveScript(string scriptPath);

    /// <summary>
    /// Notifies the master instance to add a script to the scripts menu.
    /// </summary>
    /// <param name="scriptPath">Path of the script to include.</param>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task AddScript(string scriptPath);

    /// <summary>
    /// Gets the current performance mode (preset) applied in the opened files.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    PerformanceMode GetPreset();

    /// <summary>
    /// Sets the current performance mode (preset) applied in the opened files.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(ServiceFault))]
    Task SetPreset(PerformanceMode preset);
}
