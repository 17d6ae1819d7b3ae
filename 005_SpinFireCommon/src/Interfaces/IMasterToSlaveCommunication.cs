namespace SpinFire.Common.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Messages;
    using Models;
    using Services;
    using Transactions;
    using static Utilities.ApplicationProperties;

    /// <summary>
    /// The interface for communication from the main application to a main view service
    /// </summary>
    [ServiceContract]
    public interface IMasterToSlaveCommunication
    {
        /// <summary>
        /// Check if the file has been saved.
        /// </summary>
        /// <returns>True or false.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> HasBeenSaved();

        /// <summary>
        /// Check if the slave is currently saving.
        /// </summary>
        /// <returns>True or false.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> IsSaving();

        /// <summary>
        /// Check if the slave has unsaved changes.
        /// </summary>
        /// <returns>True or false.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> HasUnsavedChanges();

        /// <summary>
        /// Execute window save.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task OnBeforeDocumentClose();

        /// <summary>
        /// Subscribe for parent process exited event.
        /// </summary>
        /// <param name="parentProcessId">The parent process id.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SubscribeOnParentProcessExited(int parentProcessId);

        /// <summary>
        /// Sets the visualize license, if necessary.
        /// </summary>
        /// <param name="licenseType">The licenseType.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SetLicense(string licenseType);

        /// <summary>
        /// Initializes the graphics manager.
        /// </summary>
        /// <returns>True if successful; False otherwise.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> InitializeGraphicsManager();

        /// <summary>
        /// Loads a new file to the slave.
        /// </summary>
        /// <param name="filePath">The path of the file to be loaded.</param>
        /// <param name="loadOnlyAssemblyTree">If only the assembly tree is to be loaded.</param>
        /// <param name="startTime">The start time of the loading operation</param>
        /// <param name="busyIndicatorWindowHandle">The window handle</param>
        /// <param name="resourceVersionId">The resource version id, if this is from Centro</param>
        /// <param name="partId">The part id, if this is from Centro</param>
        /// <param name="versionNumber">The version number, if this is from Centro</param>
        /// <param name="projectName">Project name for cloud files</param>
        /// <param name="isLoadedLocally">Indicates whether the resource is loaded from local storage.</param>
        /// <param name="isVisualize">The isVisualize parameter.</param>
        /// <param name="preset">Optional preset to apply (AssemblyTreeOnly, Optimum, ExtendedCapabilities).</param>
        /// <param name="optionsData">The data for options relevant for import.</param>
        [OperationContract(Name = "LoadFile")]
        [FaultContract(typeof(ServiceFault))]
        Task LoadFile(
            string filePath,
            bool loadOnlyAssemblyTree,
            System.DateTime startTime,
            int busyIndicatorWindowHandle,
            string resourceVersionId = null,
            string partId = null,
            string versionNumber = null,
            string projectName = null,
            bool isLoadedLocally = false,
            bool isVisualize = false,
            OpenFileMessage.PerformanceMode? preset = null,
            List<OptionModelData> optionsData = null);

        /// <summary>
        /// Updates resource version key.
        /// </summary>
        /// <param name="resourceVersionKey">The updated resource version key.</param>
        /// <param name="tenantId">The tenantId.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateResourceVersionKey(string resourceVersionKey, string tenantId);

        /// <summary>
        /// Updates resource file path.
        /// </summary>
        /// <param name="filePath">The updated file path.</param>
        /// <param name="resourceVersionKey">The updated resource version key.</param>
        /// <param name="resourceVersionNumber">The updated resource version number.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateResourcePath(string filePath, string resourceVersionKey, string resourceVersionNumber);

        /// <summary>
        /// Exports the loaded file
        /// </summary>
        /// <param name="exchangeExportModelName">The name of the selected output</param>
        /// <param name="saveFilePath">The path of the saving location</param>
        /// <returns>A new export file to disk task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ExportFile(string exchangeExportModelName, string saveFilePath);

        /// <summary>
        /// Exports an image of the current view
        /// </summary>
        /// <returns>A new image export task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ExportImage();

        /// <summary>
        /// Exports a hardcopy of the current view
        /// </summary>
        /// <returns>A new hardcopy export task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ExportHardcopy();

        /// <summary>
        /// Exports the parts list of the document
        /// </summary>
        /// <returns>A new task for exporting the parts list of the document</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ExportPartsList();

        /// <summary>
        /// Exports current document to the 3D PDF file
        /// </summary>
        /// <param name="saveFilePath">The path of the saving location</param>
        /// <returns>A new export 3D PDF task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task Export3DPDF(string saveFilePath);

        /// <summary>
        /// Exports current document to the AutoCAD file
        /// </summary>
        /// <param name="saveFilePath">The path of the saving location</param>
        /// <returns>A new export AutoCAD task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ExportAutoCAD(string saveFilePath);

        /// <summary>
        /// Exports current document to the HSF file
        /// </summary>
        /// <param name="saveFilePath">The path of the saving location</param>
        /// <returns>A new export HSF task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ExportHSF(string saveFilePath);

        /// <summary>
        /// Exports current document to the PRC file
        /// </summary>
        /// <param name="saveFilePath">The path of the saving location</param>
        /// <returns>A new export PRC task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ExportPRC(string saveFilePath);

        /// <summary>
        /// Notifies the client that the hosting application is about to exit
        /// and it has to stop whatever task it is currently running and free up resources
        /// as soon as possible
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Close();

        /// <summary>
        /// Refreshes settings (from the backend of the viewer) using the provided section name.
        /// </summary>
        /// <param name="settingsSectionName">The section name to refresh settings (e.g. ApplicationProperties, General, Licensing).</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task RefreshSettings(string settingsSectionName);

        /// <summary>
        /// Updates the language of the viewer.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task UpdateLanguage();

        /// <summary>
        /// Updates the theme of the viewer.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task UpdateTheme();

        /// <summary>
        /// Updates the login.
        /// </summary>
        /// <param name="isVisualize">The isVisualize parameter.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task UpdateLogin(bool isVisualize);

        /// <summary>
        /// Called when a tab is selected or deselected on a AvalonDock Document.
        /// </summary>
        /// <param name="visible">A value that is true when the tab is selected and false when it is deselected.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ViewIsVisibleChanged(bool visible);

        /// <summary>
        /// Saves the currently loaded file.
        /// </summary>
        /// <param name="saveType">The type of the save.</param>
        /// <param name="savePath">The save path (only applicable when type is 'SaveAs').</param>
        /// <param name="closeTab">Whether the tab should be closed after the save task.</param>
        /// <param name="setSavedStatus">Set if the file was saved or not</param>
        /// <param name="awaitTask">If the task should be awaited in order to avoid lock on the viewer</param>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SaveFile(SaveFileMessage.SaveType saveType, string savePath = null, bool closeTab = false, bool setSavedStatus = true, bool awaitTask = false);

        /// <summary>
        /// Saves the currently loaded file for email.
        /// </summary>
        /// <returns>Async operation with returned value a path to the saved file.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<string> SaveFileForEmail();

        /// <summary>
        /// Save changes in setting related to commands.
        /// </summary>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SetSavedStatus();

        /// <summary>
        /// Updates the version history of the loaded file (only applicable for cloud files) based on the resultant version number after saving to cloud.
        /// </summary>
        /// <param name="centroResourceVersionNumber">The resultant Centro resource version number.</param>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task UpdateVersionHistory(string centroResourceVersionNumber);

        /// <summary>
        /// Prints a hardcopy or the parts list of the document.
        /// </summary>
        /// <param name="printType">The print type (e.g. Visible Area, Full Model, Cropped Area or Parts List).</param>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task Print(PrintMessage.PrintType printType);

        /// <summary>
        /// Takes a screenshot of the current view area of the document, with or without the toolbar.
        /// </summary>
        /// <param name="snapshotType">There are two options: 'TakeSnapshot' and 'TakeWithToolbarSnapshot'.</param>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task Snapshot(SnapshotMessage.SnapshotType snapshotType);

        /// <summary>
        /// Import CAD files as mark-ups (2D)/components (3D) to the current open file.
        /// </summary>
        /// <param name="filePaths">The paths of the files to import.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ImportFiles(string[] filePaths);

        /// <summary>
        /// Adds new documents to the current Workbench.
        /// </summary>
        /// <param name="filePaths">The paths of the files to be added to the document tree.</param>
        /// <param name="addDocumentType">There are two options: 'NewWorkbench' and 'ExistingWorkbench'.</param>
        /// <returns>Async operation without returned value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task AddDocuments(string[] filePaths, AddDocumentsMessage.AddDocumentType addDocumentType);

        /// <summary>
        /// Called when the application is busy loading a document.
        /// </summary>
        /// <param name="isBusy">true if the slave instance is loading a document; false otherwise.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task OnBusyStatusChanged(bool isBusy);

        /// <summary>
        /// Disables opened windows in slave instances by dialog's visibility.
        /// </summary>
        /// <param name="disable">If set to <c>true</c> opened windows should be disabled, otherwise set it to <c>false</c>.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task DisableOpenedWindowsByDialog(bool disable);

        /// <summary>
        /// Determines whether undo redo is disabled or not.
        /// </summary>
        /// <returns>True if undo redo is disabled; otherwise false.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> IsUndoRedoDisabled();

        /// <summary>
        /// Performs an undo.
        /// </summary>
        /// <param name="count">The count of the undo states to undo.</param>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task Undo(int count);

        /// <summary>
        /// Performs a redo.
        /// </summary>
        /// <param name="count">The count of the redo states to redo.</param>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task Redo(int count);

        /// <summary>
        /// Gets the undo list.
        /// </summary>
        /// <returns>The undo list.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<List<TransactionType>> GetUndoList();

        /// <summary>
        /// Gets the redo list.
        /// </summary>
        /// <returns>The redo list.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<List<TransactionType>> GetRedoList();

        /// <summary>
        /// Cancels the processing.
        /// </summary>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task CancelProcessing();

        /// <summary>
        /// Notifies whether the processing is finished.
        /// </summary>
        /// <returns>Async operation without a result value.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ProcessingFinished();

        /// <summary>
        /// Updates the screen mode.
        /// </summary>
        /// <param name="mode">The new screen mode.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task UpdateScreenMode(ScreenMode mode);

        /// <summary>
        /// Resets the viewer layout.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ResetViewerLayout();

        /// <summary>
        /// Updates the visibility of the specified panels
        /// </summary>
        /// <param name="panelsVisibilityByType">Collection of panel types with their corresponding visibility status.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task UpdatePanelsVisibilityAsync(Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> panelsVisibilityByType);

        /// <summary>
        /// Saves the default layout settings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SaveDefaultLayoutSettingsAsync();

        /// <summary>
        /// Stops the python net script.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task StopPythonNETScript();

        /// <summary>
        /// Removes the script.
        /// </summary>
        /// <param name="scriptPath">The script path.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task RemoveScript(string scriptPath);

        /// <summary>
        /// Clears the scripts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ClearScripts();

        /// <summary>
        /// Adds a script to be selected in the graphics manager console tool window.
        /// </summary>
        /// <param name="scriptPath">The path of the script.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task AddScript(string scriptPath);

        /// <summary>
        /// Sets keyboard focus to the main viewer window.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SetKeyboardFocusToViewer();

        /// <summary>
        /// Sets a property indicating whether the main application is activated.
        /// </summary>
        /// <param name="isActivated">true if it is activated; false otherwise.</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SetMainApplicationActivated(bool isActivated);
    }
}
