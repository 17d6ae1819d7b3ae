using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

namespace SpinFire.Graphics.Reactive
{
    /// <summary>
    /// A simple Subject than broadcasts all message to all subscribers
    /// </summary>
    public class BroadcastSubject<T> : SubjectBase<T>
    {
        private bool disposedValue;
        private List<IObserver<T>> Observers;

        /// <inheritdoc/>
        public override bool HasObservers => Observers?.Count > 0;
        /// <inheritdoc/>
        public override bool IsDisposed => disposedValue;


        /// <inheritdoc/>
        public override IDisposable Subscribe(IObserver<T> observer)
        {
            // Subscribing after Dispose throws here, because Dispose sets the list to null; the
            // null-conditional only guards the unsubscribe below.
            Observers.Add(observer);
            // Unsubscribing after Dispose does nothing. Removing the same observer twice is
            // harmless, since List.Remove returns false when the item is gone.
            return Disposable.Create(() => Observers?.Remove(observer));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Observers = null;
                }

                disposedValue = true;
            }
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        ~BroadcastSubject()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        /// <inheritdoc/>
        public BroadcastSubject()
        {
            Observers = new List<IObserver<T>>();
        }

        /// <inheritdoc/>
        public override void OnCompleted()
        {
            // ToList copies the list first, so an observer that unsubscribes or subscribes during
            // the callback does not break the loop. Completion does not clear the list, so later
            // OnNext calls still reach everyone.
            this.Observers.ToList().ForEach(a => a.OnCompleted());
        }

        /// <inheritdoc/>
        public override void OnError(Exception error)
        {
            this.Observers.ToList().ForEach(a => a.OnError(error));
        }

        /// <inheritdoc/>
        public override void OnNext(T value)
        {
            this.Observers.ToList().ForEach(a => a.OnNext(value));
        }
    }
}
