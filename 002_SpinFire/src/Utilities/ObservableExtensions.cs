using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Threading;

namespace SpinFire.Utilities
{
    /// <summary>
    /// Moves a sequence's notifications onto the UI thread, as Execute.OnUIThread does for calls.
    /// </summary>
    public static class ObservableExtensions
    {
        public static IObservable<T> ObserveOnUIThread<T>(this IObservable<T> source)
        {
            return source.ObserveOn(new DispatcherSynchronizationContext(Application.Current.Dispatcher));
        }
    }
}
