// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: runs work on the dispatcher of the thread that a bootstrapper started on (as the
// framework's platform provider does), or directly when no bootstrapper started: the converter,
// which creates an Application but runs no dispatcher, and non-UI code and tests under Mono.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public static class Execute
    {
        // The bootstrapper's System.Windows.Threading.Dispatcher, kept as object so that nothing
        // loads WPF when no bootstrapper ran.
        private static object dispatcher;

        /// <summary>Hands later UI-thread work to the calling thread's dispatcher (the bootstrapper calls it).</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeWithDispatcher()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>True when a bootstrapper's dispatcher exists and the calling thread is not its thread.</summary>
        private static bool MustMarshal()
        {
            return dispatcher != null && !CheckAccess();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckAccess()
        {
            return ((Dispatcher)dispatcher).CheckAccess();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DispatcherInvoke(System.Action action)
        {
            ((Dispatcher)dispatcher).Invoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DispatcherBeginInvoke(System.Action action)
        {
            ((Dispatcher)dispatcher).BeginInvoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Task DispatcherInvokeAsync(System.Action action)
        {
            return ((Dispatcher)dispatcher).InvokeAsync(action).Task;
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void OnUIThread(this System.Action action)
        {
            if (MustMarshal())
            {
                DispatcherInvoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>Queues the action on the UI thread without waiting (runs it directly without a dispatcher).</summary>
        public static void BeginOnUIThread(this System.Action action)
        {
            if (dispatcher != null)
            {
                DispatcherBeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Queues the action on the UI thread, even from the UI thread; the task ends when it has
        /// run (or faulted). Without a dispatcher it runs directly.
        /// </summary>
        public static Task OnUIThreadAsync(this System.Action action)
        {
            if (dispatcher != null)
            {
                return DispatcherInvokeAsync(action);
            }

            try
            {
                action();
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                var source = new TaskCompletionSource<bool>();
                source.SetException(ex);
                return source.Task;
            }
        }
    }
}
