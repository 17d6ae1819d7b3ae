namespace SpinFire.Common.Services
{
    using SpinFire.Common.Managers;
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Provides the base functionality to get a client channel from the Named Pipe
    /// </summary>
    /// <typeparam name="TPipeChannel">The type of the pipe channel.</typeparam>
    /// <seealso cref="IDisposable" />
    public class ServiceClientWrapperBase<TPipeChannel> : IDisposable where TPipeChannel: class    
    {
        /// <summary>
        /// The address of the pipe
        /// </summary>
        private readonly string hostAddress;

        /// <summary>
        /// The flag that checks whether app is being disposed.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// The channel factory object
        /// </summary>
        private ChannelFactory<TPipeChannel> channelFactory;

        /// <summary>
        /// The TPipeChannel instance 
        /// </summary>
        private TPipeChannel channel;

        /// <summary>
        /// Called when the channel is not initializable.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        protected virtual void ThrowNotInitializedException(Exception exception)
        {
            // The base reports a fixed English message; ServiceClientWrapper overrides it with a
            // resource string.
            throw new InvalidOperationException("Could not initialize the pipe channel.", exception);
        }

        protected virtual NetNamedPipeBinding CreateNetNamedPipeBinding()
        {
            return CommunicationBase.CreateNetNamedPipeBinding();
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing]</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposedValue)
            {
                return;
            }

            // Only the factory is disposed; closing a ChannelFactory also closes the channels it
            // created.
            if (disposing)
            {
                // Dispose any disposable resources
                ((IDisposable)this.channelFactory)?.Dispose();
            }

            // Make sure this is the last statement
            this.disposedValue = true;
        }

        /// <summary>
        /// Releases all resources used by this <see cref="ServiceClientWrapperBase{TPipeChannel}" />.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code; Put in <see cref="Dispose(bool)" />
            this.Dispose(true);
            GC.SuppressFinalize(this);            
        }

        public static void DisposePipeChannel(TPipeChannel client)
        {
            // Arguments that are not IClientChannel, and null, are ignored.
            var commObj = client as System.ServiceModel.IClientChannel;

            // Close on a Faulted channel throws, so Faulted and Closed channels are left as they
            // are.
            if (commObj == null || commObj.State == CommunicationState.Closed || commObj.State == CommunicationState.Faulted)
            {
                return;
            }

            try
            {
                commObj.Close();
            }
            catch (System.Exception exception)
            {
                AddErrorToLog(exception);
                // Abort after a failed Close releases the channel without a graceful shutdown.
                commObj.Abort();
            }
        }

        public static void AddErrorToLog(Exception exception)
        {
            TelemetryManager.TrackException(exception);
        }

        public TPipeChannel GetPipeChannel()
        {
            try
            {
                // The factory is created once, on first use, and is reused for every later
                // channel.
                if (this.channelFactory == null)
                {
                    var endpoint = new EndpointAddress(this.hostAddress);
                    this.channelFactory = new ChannelFactory<TPipeChannel>(CreateNetNamedPipeBinding(), endpoint);
                }

                // A faulted or closed proxy cannot be reused, so a new one is created from the same factory.
                if (this.channel == null || ((IClientChannel)this.channel).State == CommunicationState.Faulted
                    || ((IClientChannel)this.channel).State == CommunicationState.Closed)
                {
                    this.channel = this.channelFactory.CreateChannel();
                }

                // make sure the channel is opened
                // this happens because ServiceHost closes the channel if there is no message after 30 seconds
                if (((IClientChannel)this.channel).State == CommunicationState.Closed)
                    ((IClientChannel)this.channel).Open();
            }
            catch (Exception exception)
            {
                // Both implementations shown always throw, so the return below is reached only
                // when the channel was obtained.
                ThrowNotInitializedException(exception);
            }

            return this.channel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceClientWrapperBase{TPipeChannel}" /> class.
        /// </summary>
        /// <param name="hostAddress">The host address.</param>
        /// <param name="endPointName">Name of the end point.</param>
        public ServiceClientWrapperBase(string hostAddress, string endPointName)
        {
            this.hostAddress = hostAddress + endPointName;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ServiceClientWrapperBase{TPipeChannel}" /> class.
        /// </summary>
        ~ServiceClientWrapperBase()
        {
            // Do not change this code; Put in <see cref="Dispose(bool)" />
            this.Dispose(false);
        }
    }
}
