namespace SpinFire.Common.Services
{
    using SpinFire.Common.Interfaces;
    using System.ServiceModel;

    /// <summary>
    /// Provides common methods and properties for communication.
    /// </summary>
    /// <seealso cref="SpinFire.Common.Services.CommunicationBase" />
    public class Communication : CommunicationBase
    {
        #region Constants

        /// <summary>
        /// Address for master to kernel communication
        /// </summary>
        public const string MasterToSlaveHostAddress = @"net.pipe://localhost/SpinFireMasterToSlave/";

        /// <summary>
        /// Address for kernel to master communication
        /// </summary>
        public const string SlaveToMasterHostAddress = @"net.pipe://localhost/SpinFireSlaveToMaster/";

        /// <summary>
        /// Master to converter address
        /// </summary>
        public const string SpinFireMasterToConverterHostAddress = @"net.pipe://localhost/SpinFireMasterToConverter/";

        /// <summary>
        /// Converter to master address
        /// </summary>
        public const string SpinFireConverterToMasterHostAddress = @"net.pipe://localhost/SpinFireConverterToMaster/";

        /// <summary>
        /// Master to master address
        /// </summary>
        public const string SpinFireMasterInstanceHostAddress = @"net.pipe://localhost/SpinFireMasterInstance/";
        
        /// <summary>
        /// The spin fire master slave script address
        /// </summary>
        public const string SpinFireMasterToSlaveScriptHostAddress = @"net.pipe://localhost/SpinFireMasterToSlaveScript/";

        /// <summary>
        /// The spin fire slave master script address
        /// </summary>
        public const string SpinFireSlaveToMasterScriptHostAddress = @"net.pipe://localhost/SpinFireSlaveToMasterScript/";

        #endregion

        /// <summary>
        /// Creates the spin fire master to converter service host.
        /// </summary>
        /// <param name="singletonInstance">The singleton instance.</param>
        /// <returns></returns>
        public static ServiceHost CreateSpinFireMasterToConverterServiceHost(object singletonInstance, string endpointID)
        {
            // The host listens on the prefix plus endpointID. A client reaches it with the same
            // prefix as hostAddress and the same ID as endPointName.
            return CreateServiceHost(singletonInstance, typeof(IMasterToConverterCommunication), SpinFireMasterToConverterHostAddress + endpointID);
        }

        /// <summary>
        /// Creates the spin fire converter to master service host.
        /// </summary>
        /// <param name="singletonInstance">The singleton instance.</param>
        /// <returns></returns>
        public static ServiceHost CreateSpinFireConverterToMasterServiceHost(object singletonInstance, string endpointID)
        {
            return CreateServiceHost(singletonInstance, typeof(IConverterToMasterCommunication), SpinFireConverterToMasterHostAddress + endpointID);
        }

        /// <summary>
        /// Creates the master slave service host.
        /// </summary>
        /// <param name="singletonInstance">The singleton instance.</param>
        /// <param name="processId">The process identifier.</param>
        /// <returns></returns>
        public static ServiceHost CreateMasterToSlaveServiceHost(object singletonInstance, string processId)
        {
            return CreateServiceHost(singletonInstance, typeof(IMasterToSlaveCommunication), MasterToSlaveHostAddress + processId);
        }

        /// <summary>
        /// Creates the slave master service host.
        /// </summary>
        /// <param name="singletonInstance">The singleton instance.</param>
        /// <param name="processId">The process identifier.</param>
        /// <returns></returns>
        public static ServiceHost CreateSlaveToMasterServiceHost(object singletonInstance, string processId)
        {
            // The process ID must be the one the client appends when it builds its
            // ServiceClientWrapper address.
            return CreateServiceHost(singletonInstance, typeof(ISlaveToMasterCommunication), SlaveToMasterHostAddress + processId);
        }        

        /// <summary>
        /// Creates the spin fire master instance service host.
        /// </summary>
        /// <param name="singletonInstance">The singleton instance.</param>
        /// <returns></returns>
        public static ServiceHost CreateSpinFireMasterInstanceServiceHost(object singletonInstance)
        {
            // There is no suffix here: one fixed address per machine, so a second host cannot open
            // it while the first is listening.
            return CreateServiceHost(singletonInstance, typeof(IMasterInstanceCommunication), Communication.SpinFireMasterInstanceHostAddress);
        }
    }
}
