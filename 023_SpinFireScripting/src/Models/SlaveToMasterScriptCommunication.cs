/*
 * Hosts the slave end of a named-pipe link to a master process. The constructor opens a service
 * host at an address ending in the process id and connects a client channel to the master's
 * service. The Select methods send a request over that channel, then block on a shared reset event
 * until the matching Receive callback stores the master's reply and signals. CloseFile waits on a
 * second event that OnClosing signals. OnClosing and Dispose both route into CloseConnections,
 * which performs its teardown at most once.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;
using SpinFire.Scripting.Interfaces;
using SpinFire.UI.Graphics.Models.Graphics;

namespace SpinFire.Scripting.Models
{
    /// <summary>
    /// A single service instance serves every incoming call, and WCF lets only one call run on it
    /// at a time.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public class SlaveToMasterScriptCommunication : ISlaveToMasterScriptCommunication, IDisposable
    {
        /// <summary>
        /// Shared by all three Select methods: each one resets it, and the matching Receive
        /// callback sets it.
        /// </summary>
        private readonly ManualResetEvent _manualSelectEvent;
        /// <summary>
        /// Reset by CloseFile and set by OnClosing when the master reports that it is closing.
        /// </summary>
        private readonly ManualResetEvent _manualCloseEvent;
        private ServiceHost _host;

        /// <summary>
        /// Guards CloseConnections, so the channel and host are released once even when both
        /// OnClosing and Dispose run.
        /// </summary>
        private Boolean _hostIsClosed;
        private Boolean _disposed;

        private IMasterToSlaveScriptCommunication _masterToSlaveCommunication;

        /// <summary>
        /// Replaced on each Select call; each handler captures that call's local result variable
        /// and sets the select event.
        /// </summary>
        private Action<SelectPointDataModel> _receivedSelectPointAction;
        private Action<SelectEdgeDataModel> _receivedSelectEdgeAction;
        private Action<SelectSurfaceDataModel> _receivedSelectSurfaceAction;

        private void CloseConnections(Boolean disposing)
        {
            if (_hostIsClosed)
            {
                return;
            }

            _hostIsClosed = true;

            // Dispose current communication channel.
            if (_masterToSlaveCommunication != null)
            {
                // The channel is copied and the field cleared before teardown, so the field no
                // longer refers to the channel being disposed.
                var communication = _masterToSlaveCommunication;

                _masterToSlaveCommunication = null;

                // The master is told about the close only on the Dispose path; when the master
                // itself called OnClosing, the notice is not echoed back.
                if (disposing)
                {
                    PipeChannelUtilities.ExecuteSafe(communication, x => x.OnClosing());
                }

                ServiceClientWrapperBase<IMasterToSlaveScriptCommunication>.DisposePipeChannel(communication);
            }

            if (_host != null)
            {
                _host.Close();
                _host = null;
            }
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (_disposed)
            {
                return;
            }

            // When called with false, connections are left open, but the instance is still marked
            // disposed.
            if (disposing)
            {
                CloseConnections(true);
            }

            _disposed = true;
        }

        public SelectPointDataModel SelectVertex(String message)
        {
            SelectPointDataModel receivedData = null;

            // Reset before sending, so a signal left over from an earlier selection cannot release
            // this wait immediately.
            _manualSelectEvent.Reset();

            // The reply handler is attached before the request is sent, so a quick reply cannot
            // go to the previous handler.
            _receivedSelectPointAction = x =>
                {
                    receivedData = x;
                    _manualSelectEvent.Set();
                };

            PipeChannelUtilities.ExecuteSafe(_masterToSlaveCommunication, x => x.SelectVertex(message));

            // Waits with no timeout until ReceiveSelectedPointResult runs the handler; the result
            // is whatever model the master sent, possibly null.
            _manualSelectEvent.WaitOne();

            return receivedData;
        }

        public SelectEdgeDataModel SelectEdge(String message)
        {
            SelectEdgeDataModel receivedData = null;

            _manualSelectEvent.Reset();

            _receivedSelectEdgeAction = x =>
            {
                receivedData = x;
                _manualSelectEvent.Set();
            };

            PipeChannelUtilities.ExecuteSafe(_masterToSlaveCommunication, x => x.SelectEdge(message));

            _manualSelectEvent.WaitOne();

            return receivedData;
        }

        public SelectSurfaceDataModel SelectSurface(String message)
        {
            SelectSurfaceDataModel receivedData = null;

            _manualSelectEvent.Reset();

            _receivedSelectSurfaceAction = x =>
            {
                receivedData = x;
                _manualSelectEvent.Set();
            };

            PipeChannelUtilities.ExecuteSafe(_masterToSlaveCommunication, x => x.SelectSurface(message));

            _manualSelectEvent.WaitOne();

            return receivedData;
        }

        public async Task CloseFile()
        {
            // The order is: reset the event, send the close request, then block the thread until
            // the master calls OnClosing.
            _manualCloseEvent.Reset();
            await PipeChannelUtilities.ExecuteSafe(_masterToSlaveCommunication, x => x.CloseFile());
            _manualCloseEvent.WaitOne();
        }

        public void OnClosing()
        {
            // Passes false because the master is already closing and must not be sent OnClosing
            // back.
            CloseConnections(false);
            _manualCloseEvent.Set();
        }

        public void ReceiveSelectedPointResult(SelectPointDataModel model)
        {
            // Does nothing if no SelectVertex call has registered a handler; otherwise the most
            // recently registered handler receives the reply.
            _receivedSelectPointAction?.Invoke(model);
        }

        public void ReceiveSelectedEdgeResult(SelectEdgeDataModel model)
        {
            _receivedSelectEdgeAction?.Invoke(model);
        }

        public void ReceiveSelectedSurfaceResult(SelectSurfaceDataModel model)
        {
            _receivedSelectSurfaceAction?.Invoke(model);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public SlaveToMasterScriptCommunication(String processId)
        {
            _manualSelectEvent = new ManualResetEvent(false);

            _manualCloseEvent = new ManualResetEvent(false);

            _host = CommunicationBase.CreateServiceHost(this, typeof(ISlaveToMasterScriptCommunication), "net.pipe://localhost/SpinFireSlaveToMasterScript/" + processId);

            _host.Open();

            // Connect to MasterToSlaveScript service.
            _masterToSlaveCommunication = new ServiceClientWrapper<IMasterToSlaveScriptCommunication>("net.pipe://localhost/SpinFireMasterToSlaveScript/", processId).GetPipeChannel();
        }

        internal IMasterToSlaveScriptCommunication MasterToSlaveCommunication
        {
            get { return _masterToSlaveCommunication; }
            private set { _masterToSlaveCommunication = value; }
        }
    }
}
