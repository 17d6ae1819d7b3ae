namespace SpinFire.Common.Services
{
    using SpinFire.Common.Attributes;
    using System;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Description;

    /// <summary>
    /// Provides common methods to create service hosts.
    /// </summary>
    public abstract class CommunicationBase
    {
        /// <summary>
        /// Add a service behavior to include exception details in faults in debugging.
        /// </summary>
        /// <param name="serviceHost">The service host.</param>
        [Conditional("DEBUG")]
        protected static void AddServiceDebugBehavior(ref ServiceHost serviceHost)
        {
            // Get the behavior from the description
            ServiceDebugBehavior behavior = serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();

            // A behavior collection holds at most one behavior of each type, so an existing
            // ServiceDebugBehavior is changed rather than a second one added.
            if (behavior == null)
            {
                // Create new behavior to include exception details in faults
                // This allow the client to get the original error message.
                serviceHost.Description.Behaviors.Add(new ServiceDebugBehavior { IncludeExceptionDetailInFaults = true });
            }
            else
            {
                // This is needed because file type tester/converter
                // sets Passthrough property without setting this property to false
                if (behavior.IncludeExceptionDetailInFaults == false)
                {
                    behavior.IncludeExceptionDetailInFaults = true;
                }
            }
        }

        /// <summary>
        /// Creates the service host.
        /// </summary>
        /// <param name="singletonInstance">The singleton instance.</param>
        /// <param name="serviceType">Type of the service.</param>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        public static ServiceHost CreateServiceHost(object singletonInstance, Type serviceType, string address)
        {
            // Create service host
            ServiceHost serviceHost = new ServiceHost(singletonInstance);

            // Add service behaviors
            serviceHost.AddServiceEndpoint(serviceType, CreateNetNamedPipeBinding(), address);
            // The error behavior is given the ServiceErrorHandler type, so faults from this host
            // go through that handler.
            serviceHost.Description.Behaviors.Add(new ServiceErrorBehaviorAttribute(typeof(ServiceErrorHandler)));

            // The host is returned unopened. WCF requires a service hosted from a singleton
            // instance to use InstanceContextMode.Single.
            return serviceHost;
        }

        /// <summary>
        /// The settings for the communications in the channel.
        /// Able to send several hundredth megabytes of data at a time.
        /// </summary>
        /// <returns>The binding with all the correct settings</returns>
        public static NetNamedPipeBinding CreateNetNamedPipeBinding()
        {
            // With infinite timeouts, an idle pipe never times out on either side. Int32.MaxValue
            // allows one message of up to 2,147,483,647 bytes. In buffered mode MaxBufferSize must
            // equal MaxReceivedMessageSize. Client and host both use this method, so their
            // settings match.
            return new NetNamedPipeBinding
            {
                SendTimeout = TimeSpan.MaxValue,
                ReceiveTimeout = TimeSpan.MaxValue,
                Security = { Mode = NetNamedPipeSecurityMode.None },
                MaxReceivedMessageSize = Int32.MaxValue,
                MaxBufferSize = Int32.MaxValue
            };
        }
    }
}
