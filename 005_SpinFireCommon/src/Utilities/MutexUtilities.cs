/*
 * Returns a named system mutex, opening it if it exists and creating it otherwise.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using SpinFire.Common.Managers;

namespace SpinFire.Common.Utilities
{
    public static class MutexUtilities
    {
        public static Mutex CreateOrOpenMutex(string mutexName)
        {
            Mutex mutex = null;

            try
            {
                mutex = Mutex.OpenExisting(mutexName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // A newly created mutex grants full control to the Everyone group, so processes
                // running under other accounts can open it by name.
                var mutexSecurity = new MutexSecurity();

                mutexSecurity.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    MutexRights.FullControl, AccessControlType.Allow));

                // Passing false means the caller does not own the mutex when it is created.
                mutex = new Mutex(false, mutexName, out bool _, mutexSecurity);
            }
            catch (Exception exception)
            {
                // Any other failure when opening is only reported to telemetry, so the method
                // returns null and callers must handle that case.
                TelemetryManager.TrackException(new Exception(@"Access to the " + mutexName + @" is denied.", exception));
            }

            return mutex;
        }
    }
}
