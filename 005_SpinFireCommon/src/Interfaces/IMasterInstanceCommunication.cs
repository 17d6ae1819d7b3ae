namespace SpinFire.Common.Interfaces
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Messages;
    using Services;

    /// <summary>
    /// Interface for master instance communication.
    /// </summary>
    [ServiceContract]
    public interface IMasterInstanceCommunication
    {
        /// <summary>
        /// Load files on master.
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        /// <returns>True for successful load.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> LoadFiles(List<string> filePaths);

        /// <summary>
        /// Load files with preset mode applied.
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        /// <param name="presetMode">The preset mode to apply (AssemblyTreeOnly, Optimum, or ExtendedCapabilities).</param>
        /// <returns>True for successful load.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> LoadFilesWithPreset(List<string> filePaths, OpenFileMessage.PerformanceMode presetMode);

        /// <summary>
        /// Load files to current workspace on master.
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        /// <returns>True for successful load.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> LoadFilesToCurrentWorkspace(List<string> filePaths);

        /// <summary>
        /// Import the files to the main application.
        /// </summary>
        /// <param name="filePaths">The paths of the files to be imported.</param>
        /// <returns>True, in case of an import success; False, otherwise.</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task<bool> ImportFiles(List<string> filePaths);
    }
}
