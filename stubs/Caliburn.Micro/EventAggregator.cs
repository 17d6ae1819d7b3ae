// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: a publish/subscribe hub that holds its subscribers through weak references and
// delivers each message to every IHandle<T>/IHandleWithTask<T> whose T accepts it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    /// <summary>Marks a subscriber of the event aggregator.</summary>
    public interface IHandle
    {
    }

    /// <summary>Handles messages of type TMessage (and of types derived from it).</summary>
    public interface IHandle<TMessage> : IHandle
    {
        void Handle(TMessage message);
    }

    /// <summary>Handles messages of type TMessage with a task.</summary>
    public interface IHandleWithTask<TMessage> : IHandle
    {
        Task Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        void Unsubscribe(object subscriber);

        /// <summary>Publishes the message; the marshal runs the delivery on the thread it chooses.</summary>
        void Publish(object message, Action<System.Action> marshal);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<Handler> handlers = new List<Handler>();

        /// <summary>Subscribes every IHandle interface of the instance; subscribing twice has no further effect.</summary>
        public virtual void Subscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            lock (handlers)
            {
                if (handlers.Any(handler => handler.Matches(subscriber)))
                {
                    return;
                }

                handlers.Add(new Handler(subscriber));
            }
        }

        public virtual void Unsubscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            lock (handlers)
            {
                handlers.RemoveAll(handler => handler.Matches(subscriber));
            }
        }

        /// <summary>
        /// Handlers are taken as they stand when Publish is called; a subscriber that has been
        /// collected is dropped during delivery.
        /// </summary>
        public virtual void Publish(object message, Action<System.Action> marshal)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (marshal == null)
            {
                throw new ArgumentNullException(nameof(marshal));
            }

            Handler[] toNotify;
            lock (handlers)
            {
                toNotify = handlers.ToArray();
            }

            marshal(() =>
            {
                Type messageType = message.GetType();
                List<Handler> dead = toNotify.Where(handler => !handler.Handle(messageType, message)).ToList();
                if (dead.Count > 0)
                {
                    lock (handlers)
                    {
                        dead.ForEach(handler => handlers.Remove(handler));
                    }
                }
            });
        }

        private class Handler
        {
            private readonly WeakReference reference;
            private readonly Dictionary<Type, MethodInfo> supportedHandlers = new Dictionary<Type, MethodInfo>();

            public Handler(object handler)
            {
                reference = new WeakReference(handler);

                IEnumerable<Type> interfaces = handler.GetType().GetInterfaces()
                    .Where(x => x.IsGenericType && (x.GetGenericTypeDefinition() == typeof(IHandle<>) || x.GetGenericTypeDefinition() == typeof(IHandleWithTask<>)));

                foreach (Type handleInterface in interfaces)
                {
                    Type messageType = handleInterface.GetGenericArguments()[0];
                    supportedHandlers[messageType] = handleInterface.GetMethod("Handle", new[] { messageType });
                }
            }

            public bool Matches(object instance)
            {
                return reference.Target == instance;
            }

            /// <summary>Delivers the message to each matching interface; false once the subscriber is gone.</summary>
            public bool Handle(Type messageType, object message)
            {
                object target = reference.Target;
                if (target == null)
                {
                    return false;
                }

                foreach (KeyValuePair<Type, MethodInfo> pair in supportedHandlers)
                {
                    if (!pair.Key.IsAssignableFrom(messageType))
                    {
                        continue;
                    }

                    try
                    {
                        pair.Value.Invoke(target, new[] { message });
                    }
                    catch (TargetInvocationException ex) when (ex.InnerException != null)
                    {
                        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        throw;
                    }
                }

                return true;
            }
        }
    }

    /// <summary>The ways of publishing that the callers use.</summary>
    public static class EventAggregatorExtensions
    {
        public static void PublishOnCurrentThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, action => action());
        }

        /// <summary>Delivers on the UI thread and waits for the handlers (inline without a UI).</summary>
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }

        /// <summary>Delivers on the UI thread; the task ends when the handlers have run.</summary>
        public static Task PublishOnUIThreadAsync(this IEventAggregator eventAggregator, object message)
        {
            Task task = null;
            eventAggregator.Publish(message, action => task = action.OnUIThreadAsync());
            return task;
        }
    }
}
