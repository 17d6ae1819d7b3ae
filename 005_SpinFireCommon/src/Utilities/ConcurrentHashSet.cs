/*
 * Lets several threads share one HashSet<T> by guarding it with a ReaderWriterLockSlim. Count,
 * Contains and enumeration take the read lock, so any number of them can run at once. Add, Remove
 * and Clear take the write lock, so each runs alone. Enumeration copies the set into a list while
 * holding the read lock and then walks that snapshot, so changes made later do not affect an
 * enumeration already in progress. Dispose releases the lock object; the finalizer only marks the
 * instance disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace SpinFire.Common.Utilities
{
    public class ConcurrentHashSet<T> : IDisposable, IEnumerable<T>
    {
        private bool _disposed;

        private ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim();
        private HashSet<T> hashSet = new HashSet<T>();

        public ConcurrentHashSet()
        {

        }

        public ConcurrentHashSet(IEqualityComparer<T> comparer)
        {
            // Replaces the default set inside the constructor, before any other thread can reach
            // the instance, so every later lookup uses the given comparer.
            hashSet = new HashSet<T>(comparer);
        }

        public int Count
        {
            get
            {
                using (ReaderWriterLockSlimUtilities.Read(readerWriterLock))
                {
                    return hashSet.Count;
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // The lock is a managed object, so it is disposed only on the explicit Dispose
                    // path and never from the finalizer.
                    readerWriterLock.Dispose();
                }
                _disposed = true;
            }
        }

        public bool Add(T item)
        {
            using (ReaderWriterLockSlimUtilities.Write(readerWriterLock))
            {
                return hashSet.Add(item);
            }
        }

        public bool Remove(T item)
        {
            using (ReaderWriterLockSlimUtilities.Write(readerWriterLock))
            {
                return hashSet.Remove(item);
            }
        }

        public bool Contains(T item)
        {
            using (ReaderWriterLockSlimUtilities.Read(readerWriterLock))
            {
                return hashSet.Contains(item);
            }
        }

        public void Clear()
        {
            using (ReaderWriterLockSlimUtilities.Write(readerWriterLock))
            {
                hashSet.Clear();
            }
        }

        ~ConcurrentHashSet()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public IEnumerator<T> GetEnumerator()
        {
            List<T> listCopy;

            using (ReaderWriterLockSlimUtilities.Read(readerWriterLock))
            {
                // The copy is made while the read lock is held, so a concurrent Add or Remove
                // cannot change the set partway through the copy.
                listCopy = new List<T>(hashSet);
            }
            return listCopy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
