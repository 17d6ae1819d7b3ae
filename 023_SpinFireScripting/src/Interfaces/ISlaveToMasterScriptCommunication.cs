/*
 * Declares the WCF contract named for the slave-to-master direction, which carries a closing
 * notice and the point, edge and surface selection models; each operation is request-reply and
 * declares ServiceFault.
 */
using System.ServiceModel;

using SpinFire.Common.Services;

using SpinFire.UI.Graphics.Models.Graphics;

namespace SpinFire.Scripting.Interfaces
{
    [ServiceContract]
    public interface ISlaveToMasterScriptCommunication
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void OnClosing();

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ReceiveSelectedPointResult(SelectPointDataModel model);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ReceiveSelectedEdgeResult(SelectEdgeDataModel model);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ReceiveSelectedSurfaceResult(SelectSurfaceDataModel model);
    }
}
