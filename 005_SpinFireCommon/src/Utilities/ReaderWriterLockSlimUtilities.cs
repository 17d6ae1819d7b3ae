/*
 * Wraps a ReaderWriterLockSlim so a read or write lock can be held for a using block. Each
 * extension returns an object that enters the lock in its constructor and exits it on its first
 * Dispose. ReaderWriterLockSlim ties lock ownership to a thread, so the object must be disposed on
 * the thread that created it.
 */
using System;
using System.Threading;

namespace SpinFire.Common.Utilities
{
    public static class ReaderWriterLockSlimUtilities
    {
        public static IDisposable Read(this ReaderWriterLockSlim readerWriterLockSlim)
        {
            return new ReaderDisposable(readerWriterLockSlim);
        }

        public static IDisposable Write(this ReaderWriterLockSlim readerWriterLockSlim)
        {
            return new WriterDisposable(readerWriterLockSlim);
        }
    }

    internal sealed class ReaderDisposable : IDisposable
    {
        private ReaderWriterLockSlim readerWriterLockSlim;

        public ReaderDisposable(ReaderWriterLockSlim readerWriterLockSlim)
        {
            this.readerWriterLockSlim = readerWriterLockSlim;
            // If entering throws, no object reaches the caller, so there is no Dispose to release
            // a lock that was never taken.
            this.readerWriterLockSlim.EnterReadLock();
        }

        public void Dispose()
        {
            if (readerWriterLockSlim != null)
            {
                readerWriterLockSlim.ExitReadLock();
                // Clearing the field makes a second Dispose a no-op instead of an unmatched
                // ExitReadLock.
                readerWriterLockSlim = null;
            }
        }
    }

    /// <summary>
    /// Takes the write lock in its constructor and releases it once. Calling Dispose again does
    /// nothing because the field is cleared.
    /// </summary>
    internal sealed class WriterDisposable : IDisposable
    {
        private ReaderWriterLockSlim readerWriterLockSlim;

        public WriterDisposable(ReaderWriterLockSlim readerWriterLockSlim)
        {
            this.readerWriterLockSlim = readerWriterLockSlim;
            this.readerWriterLockSlim.EnterWriteLock();
        }

        public void Dispose()
        {
            if (readerWriterLockSlim != null)
            {
                readerWriterLockSlim.ExitWriteLock();
                readerWriterLockSlim = null;
            }
        }
    }
}
