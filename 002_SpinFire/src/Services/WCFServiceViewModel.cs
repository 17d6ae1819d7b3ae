// Stand-in for the client of the Centro web service that an earlier design saved to (a WCF service
// this program does not hold): it calls the service over a named pipe on this machine, where
// nothing answers, so every call fails and the save to Centro reports the failure.
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using SpinFire.IO.Centro.Results;

namespace SpinFire.Services
{
    [ServiceContract]
    public interface ICentroWebService
    {
        [OperationContract]
        [FaultContract(typeof(CentroInfo))]
        [FaultContract(typeof(ExceptionInfo))]
        WCFServicePartInformation GetPart(string partKey);

        [OperationContract]
        [FaultContract(typeof(CentroInfo))]
        [FaultContract(typeof(ExceptionInfo))]
        bool UploadFile(string fileName, byte[] content, bool createShareLink);
    }

    public class CentroWebServiceClient : ClientBase<ICentroWebService>, ICentroWebService
    {
        public const string Address = "net.pipe://localhost/SpinFireCentroWebService";

        public CentroWebServiceClient() : base(new NetNamedPipeBinding(), new EndpointAddress(Address))
        {
        }

        public WCFServicePartInformation GetPart(string partKey) => Channel.GetPart(partKey);

        public bool UploadFile(string fileName, byte[] content, bool createShareLink) => Channel.UploadFile(fileName, content, createShareLink);
    }

    /// <summary>
    /// The main window's connection to the Centro web service.
    /// </summary>
    public class WCFServiceViewModel
    {
        public CentroWebServiceClient Client { get; } = new CentroWebServiceClient();

        /// <summary>
        /// The part, if the user may reach it; faults of the service come through as exceptions.
        /// </summary>
        public async Task<OperationResult<WCFServicePartInformation>> GetPartAsync(string partKey)
        {
            var part = await Task.Run(() => Client.GetPart(partKey));
            return new OperationResult<WCFServicePartInformation>(part) { Success = part != null };
        }
    }

    [DataContract]
    public class WCFServicePartInformation
    {
        [DataMember]
        public string PartKey { get; set; }

        [DataMember]
        public string Name { get; set; }
    }

    /// <summary>
    /// A refusal of the service, with its reason.
    /// </summary>
    [DataContract]
    public class CentroInfo
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string ReasonDescription { get; set; }
    }

    /// <summary>
    /// An exception inside the service.
    /// </summary>
    [DataContract]
    public class ExceptionInfo
    {
        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
