namespace SpinFire.Common.Attributes
{
    using System;
    using System.Collections.ObjectModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// WCF attribute that defines exception-handling behavior for the service
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceErrorBehaviorAttribute : Attribute, IServiceBehavior
    {
        /// <summary>
        /// Backing field for the error handler type
        /// </summary>
        private readonly Type errorHandlerType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceErrorBehaviorAttribute"/> class
        /// </summary>
        /// <param name="errorHandlerType">The type of the error handler to be attached to the service</param>
        public ServiceErrorBehaviorAttribute(Type errorHandlerType)
        {
            this.errorHandlerType = errorHandlerType;
        }

        /// <summary>
        /// Provides the ability to pass custom data to binding elements to support the contract implementation.
        /// </summary>
        /// <param name="description">The service description of the service.</param>
        /// <param name="serviceHostBase">A service host that is currently being constructed.</param>
        /// <param name="endpoints">The service endpoints.</param>
        /// <param name="parameters">Custom objects to which binding elements have access.</param>
        void IServiceBehavior.AddBindingParameters(
            ServiceDescription description,
            ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection parameters)
        {
            // Explicit interface members forward to the protected methods so that WCF reaches them
            // through IServiceBehavior.
            AddBindingParameters(description, serviceHostBase, endpoints, parameters);
        }

        /// <summary>
        /// Applies the specified behavior to all endpoints in a service description.
        /// </summary>
        /// <param name="description">The service description of the service.</param>
        /// <param name="serviceHostBase">The service host that is currently being constructed.</param>
        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase serviceHostBase)
        {
            // Runs while the host opens, after the channel dispatchers exist, so the handler can
            // be attached to each of them.
            ApplyDispatchBehavior(description, serviceHostBase);
        }

        /// <summary>
        /// Allows validation of the service host and the service description prior to opening the service.
        /// </summary>
        /// <param name="description">The service description.</param>
        /// <param name="serviceHostBase">The service host that is currently being constructed.</param>
        void IServiceBehavior.Validate(ServiceDescription description, ServiceHostBase serviceHostBase)
        {
            // Validation is a no-op, so an unusable handler type surfaces only when the dispatch
            // behavior is applied.
            Validate(description, serviceHostBase);
        }

        /// <summary>
        /// Provides the ability to pass custom data to binding elements to support the contract implementation.
        /// </summary>
        /// <param name="description">The service description of the service.</param>
        /// <param name="serviceHostBase">A service host that is currently being constructed.</param>
        /// <param name="endpoints">The service endpoints.</param>
        /// <param name="parameters">Custom objects to which binding elements have access.</param>
        protected static void AddBindingParameters(
            ServiceDescription description,
            ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection parameters)
        {
        }

        /// <summary>
        /// Allows validation of the service host and the service description prior to opening the service.
        /// </summary>
        /// <param name="description">The service description.</param>
        /// <param name="serviceHostBase">The service host that is currently being constructed.</param>
        protected static void Validate(ServiceDescription description, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// Applies the specified behavior to all endpoints in a service description.
        /// </summary>
        /// <param name="description">The service description of the service.</param>
        /// <param name="serviceHostBase">The service host that is currently being constructed.</param>
        protected void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase serviceHostBase)
        {
            // The handler type must have a public parameterless constructor and implement
            // IErrorHandler; either failure becomes an ArgumentException that names the rule.
            IErrorHandler handler;

            try
            {
                // One handler instance is created and shared by every channel dispatcher of the
                // host.
                handler = (IErrorHandler)Activator.CreateInstance(this.errorHandlerType);
            }
            catch (MissingMethodException e)
            {
                throw new ArgumentException("The errorHandlerType specified in the ErrorBehaviorAttribute constructor must have a public empty constructor.", e);
            }
            catch (InvalidCastException e)
            {
                throw new ArgumentException("The errorHandlerType specified in the ErrorBehaviorAttribute constructor must implement System.ServiceModel.Dispatcher.IErrorHandler.", e);
            }

            // Every channel dispatcher receives the handler, so errors on any endpoint reach it.
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                // The cast assumes every dispatcher is a ChannelDispatcher; any other kind throws
                // InvalidCastException here, outside the try block.
                ChannelDispatcher channelDispatcher = (ChannelDispatcher)channelDispatcherBase;
                channelDispatcher.ErrorHandlers.Add(handler);
            }
        }
    }
}
