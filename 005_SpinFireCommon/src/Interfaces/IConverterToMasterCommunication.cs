namespace SpinFire.Common.Interfaces
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Services;

    /// <summary>
    /// The interface for callbacks from a converting service
    /// </summary>
    [ServiceContract]
    public interface IConverterToMasterCommunication
    {
        /// <summary>
        /// Sends a progress data about the conversion
        /// </summary>
        /// <param name="value">The progress data</param>
        /// <returns>A new process data task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task SetProgressValue(int value);

        /// <summary>
        /// Notifies the client of the error occurred
        /// </summary>
        /// <param name="errorMessage">The error message</param>
        /// <returns>A new task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task NotifyOfErrorOccurred(string errorMessage);

        /// <summary>
        /// Notify the client of a service start-up
        /// </summary>
        /// <param name="processId">The unique ID of the process</param>
        /// <param name="endPoint">The required endpoint</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void NotifyOfServiceStarted(int processId, string endPoint);

        /// <summary>
        /// Notifies the client of the conversion complete
        /// </summary>
        /// <returns>A new task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task NotifyOfConversionCompleted();
    }
}
