/*
 * Releases memory held by the current process and reads physical memory figures from Windows.
 * Optimize forces a full blocking collection and waits for finalizers. It then trims the working
 * set and compacts the default process heap when HeapValidate accepts it. GetTotalMemory and
 * GetFreeMemory share one pattern: fill a MEMORYSTATUSEX through GlobalMemoryStatusEx and return
 * true with one of its fields. If the call fails or throws, they set the out value to 0 and return
 * false, reporting the exception to telemetry only when the caller asks.
 */
using System;
using System.Diagnostics;
using SpinFire.Common.Managers;
using SpinFire.Controls.PInvoke;

namespace SpinFire.Common.Utilities
{
    public static class MemoryOptimizer
    {
        public static void Optimize()
        {
            // Do an immediate garbage collection
            GC.Collect(GC.MaxGeneration);

            // Objects whose finalizers run here become collectable only in a later collection;
            // this call just waits for those finalizers to finish.
            GC.WaitForPendingFinalizers();

            Kernel32.EmptyWorkingSet(Process.GetCurrentProcess().Handle);

            IntPtr hToken = Kernel32.GetProcessHeap();

            if (Kernel32.HeapValidate(hToken))
            {
                try
                {
                    // A failure here is only reported to telemetry, so Optimize does not throw
                    // from compaction.
                    Kernel32.HeapCompact(hToken, 0);
                }
                catch (Exception exception)
                {
                    TelemetryManager.TrackException(exception);
                }
            }
        }

        public static bool GetTotalMemory(out ulong totalMemory, bool registerTelemetryException = false)
        {
            try
            {
                // Update the values
                Kernel32.MEMORYSTATUSEX memoryStatus = new Kernel32.MEMORYSTATUSEX();
                if (Kernel32.GlobalMemoryStatusEx(memoryStatus))
                {
                    totalMemory = memoryStatus.ullTotalPhys;
                    return true;
                }
            }
            catch (Exception exception)
            {
                if (registerTelemetryException)
                {
                    TelemetryManager.TrackException(exception);
                }
            }

            totalMemory = 0;
            return false;
        }

        public static bool GetFreeMemory(out ulong freeMemory, bool registerTelemetryException = false)
        {
            try
            {
                // Update the values
                Kernel32.MEMORYSTATUSEX memoryStatus = new Kernel32.MEMORYSTATUSEX();
                if (Kernel32.GlobalMemoryStatusEx(memoryStatus))
                {
                    freeMemory = memoryStatus.ullAvailPhys;
                    return true;
                }
            }
            catch (Exception exception)
            {
                if (registerTelemetryException)
                {
                    TelemetryManager.TrackException(exception);
                }
            }

            freeMemory = 0;
            return false;
        }
    }
}
