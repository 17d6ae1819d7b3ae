namespace SpinFire.Common.Services
{
    using SpinFire.Common.Managers;
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Windows;

    /// <summary>
    /// Exposes client side service proxy.
    /// More convenient for accessing the proxy in WPF applications.
    /// </summary>    
    public class ServiceClientWrapper<TPipeChannel>: ServiceClientWrapperBase<TPipeChannel> where TPipeChannel : class
    {
        /// <summary>
        /// Called when the channel is not initializable.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <exception cref="System.Exception">
        /// </exception>
        protected override void ThrowNotInitializedException(Exception exception)
        {
            // The message comes from the application's resource dictionaries, so this needs a
            // running WPF Application that defines CouldNotInitializePipeChannel.
            throw new Exception(Application.Current.TryFindResource("CouldNotInitializePipeChannel").ToString(), exception);
        }

        /// <summary>
        /// Communication inherits this static method from CommunicationBase, so the WPF wrapper and
        /// the base build the same binding.
        /// </summary>
        protected override NetNamedPipeBinding CreateNetNamedPipeBinding()
        {
            return Communication.CreateNetNamedPipeBinding();
        }        

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceClientWrapper{TPipeChannel}" /> class.
        /// </summary>
        /// <param name="hostAddress">The host address.</param>
        /// <param name="endPointName">Name of the end point.</param>
        public ServiceClientWrapper(string hostAddress, string endPointName)
            : base(hostAddress, endPointName)
        {
        }
    }
}
