// Stand-in for Caliburn.Micro 3.x (not served by any registry), written from the callers in this
// repository: runs work on the WPF dispatcher of the running Application, or inline when there is
// no Application (tests and other non-UI code under Mono, where WPF is absent).
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace Caliburn.Micro
{
    public static class Execute
    {
        // Set once WPF turns out to be missing, so later calls don't retry loading it.
        private static bool noWpf;

        /// <summary>True when a UI dispatcher exists (a WPF Application runs).</summary>
        private static bool HasDispatcher()
        {
            return CallWpf(() => Application.Current?.Dispatcher != null);
        }

        /// <summary>True when a UI dispatcher exists and the calling thread is not its thread.</summary>
        private static bool MustMarshal()
        {
            return CallWpf(() => Application.Current?.Dispatcher != null && !Application.Current.Dispatcher.CheckAccess());
        }

        /// <summary>Runs a WPF query; false (for good) once WPF turns out to be missing.</summary>
        private static bool CallWpf(Func<bool> query)
        {
            if (noWpf)
            {
                return false;
            }

            try
            {
                return query();
            }
            catch (Exception ex) when (ex is System.IO.FileNotFoundException || ex is TypeLoadException || ex is MissingMethodException || ex is NotImplementedException)
            {
                noWpf = true;
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DispatcherInvoke(System.Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DispatcherBeginInvoke(System.Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Task DispatcherInvokeAsync(System.Action action)
        {
            return Application.Current.Dispatcher.InvokeAsync(action).Task;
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

        /// <summary>Queues the action on the UI thread without waiting (runs it inline without a UI).</summary>
        public static void BeginOnUIThread(this System.Action action)
        {
            if (HasDispatcher())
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
        /// run (or faulted). Without a UI it runs inline.
        /// </summary>
        public static Task OnUIThreadAsync(this System.Action action)
        {
            if (HasDispatcher())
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
