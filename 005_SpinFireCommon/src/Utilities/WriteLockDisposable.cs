/*
 * Takes a write lock on construction and releases it on disposal, so a using block holds exclusive
 * access for its scope.
 */
using System;
using System.Threading;

namespace SpinFire.Common.Utilities
{
	internal sealed class WriteLockDisposable : IDisposable
	{
		private ReaderWriterLockSlim readerWriterLock;

		public WriteLockDisposable(ReaderWriterLockSlim rwLock)
		{
			readerWriterLock = rwLock;
			readerWriterLock.EnterWriteLock();
		}

		public void Dispose()
		{
			if (readerWriterLock != null)
			{
				readerWriterLock.ExitWriteLock();
				// Clearing the field makes repeated Dispose calls no-ops instead of exiting the
				// lock twice.
				readerWriterLock = null;
			}
		}
	}
}
