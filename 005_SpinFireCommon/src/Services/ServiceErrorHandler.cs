/*
 * Turns any exception from a WCF service operation into a fault message that carries only the
 * exception's text inside a ServiceFault.
 */
namespace SpinFire.Common.Services
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;

    public class ServiceErrorHandler : IErrorHandler
    {
        public void ProvideFault(Exception error, MessageVersion version, ref Message message)
        {
            var fault = new FaultException<ServiceFault>(new ServiceFault(error.Message), error.Message).CreateMessageFault();
            message = Message.CreateMessage(version, fault, null);
        }

        /// <summary>
        /// Returning true marks the error as handled, so WCF does not abort the session.
        /// </summary>
        public bool HandleError(Exception error)
        {
            return true;
        }
    }
}
