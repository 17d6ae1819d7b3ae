using System.Threading;
using SpinFire.Common.Utilities;
using Xunit;

namespace SpinFire.Tests.Common
{
    public class LockTests
    {
        [Fact]
        public void AReadOrWriteScopeReleasesItsLockOnceSoTheOtherCanFollow()
        {
            using (var rwLock = new ReaderWriterLockSlim())
            {
                var read = rwLock.Read();
                Assert.Equal(1, rwLock.CurrentReadCount);
                read.Dispose();
                read.Dispose();
                Assert.Equal(0, rwLock.CurrentReadCount);

                using (rwLock.Write())
                {
                    Assert.True(rwLock.IsWriteLockHeld);
                }

                Assert.False(rwLock.IsWriteLockHeld);
            }
        }
    }
}
