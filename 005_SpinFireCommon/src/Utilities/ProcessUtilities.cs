/*
 * Process and window helpers built on Kernel32 wrappers. GetParentProcess walks a Toolhelp
 * snapshot of all processes to find the entry for the given process. It returns the running
 * Process whose ID matches that entry's parent ID, or null. CloseHandleSafely closes a handle only
 * after checking its handle information. HideChildWindows hides child windows either all at once
 * or by owning process. LaunchDefaultProcess starts a path or address with Process.Start, showing
 * a busy cursor meanwhile and an error box on failure.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using SpinFire.Common.Managers;
using SpinFire.Controls.PInvoke;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using System.Windows.Input;

namespace SpinFire.Common.Utilities
{
    public static class ProcessUtilities
    {
        public static Process GetParentProcess(this Process process)
        {
            IntPtr hSnapShot = IntPtr.Zero;
            try
            {
                Kernel32.PROCESSENTRY32 procEntry;

                hSnapShot = Kernel32.CreateToolhelp32Snapshot(Kernel32.SnapshotFlags.Process | Kernel32.SnapshotFlags.NoHeaps, 0);
                if (hSnapShot == Kernel32.InvalidHandleValue)
                {
                    return null;
                }

                procEntry = new Kernel32.PROCESSENTRY32();
                // Toolhelp needs dwSize set to the structure size before Process32First, otherwise
                // the call fails.
                procEntry.dwSize = (uint)Marshal.SizeOf(typeof(Kernel32.PROCESSENTRY32));
                if (!Kernel32.Process32First(hSnapShot, ref procEntry))
                {
                    return null;
                }

                do
                {
                    if (procEntry.th32ProcessID == (uint)process.Id && procEntry.th32ParentProcessID > 0)
                    {
                        // If the parent has already exited, no running process matches and the
                        // walk continues, so the method ends by returning null.
                        Process parentProcess = Array.Find(Process.GetProcesses(), wp => wp.Id == procEntry.th32ParentProcessID);
                        if (parentProcess != null)
                        {
                            return parentProcess;
                        }
                    }
                }
                while (Kernel32.Process32Next(hSnapShot, ref procEntry));
            }
            catch (Exception exception)
            {
                TelemetryManager.TrackException(exception);
            }
            finally
            {
                if (hSnapShot != IntPtr.Zero)
                {
                    Kernel32.CloseHandle(hSnapShot);
                }
            }

            return null;
        }

        public static void CloseHandleSafely(nint handle)
        {
            if (handle != IntPtr.Zero)
            {
                // The handle is closed only when GetHandleInformation succeeds and reports 0;
                // otherwise it is left open.
                if (Kernel32.GetHandleInformation(handle, out uint processId) && processId == 0)
                {
                    Kernel32.CloseHandle(handle);
                    return;
                }

                handle = IntPtr.Zero;
            }
        }

        public static void HideChildWindows(nint parentWnd, uint parentProcessId)
        {
            Kernel32.EnumChildWindows(parentWnd, (wnd, param) =>
            {
                // parentWnd is the captured argument, not the enumerated window, so this test
                // gives the same answer on every callback: a non-zero parent hides all its
                // children.
                if (parentWnd != IntPtr.Zero)
                {
                    // If the parent Windows is the container of the Mfc's main switch off the WS_VISIBLE style
                    Kernel32.ShowWindow(wnd, 0);
                    return true;
                }

                // Check if we are the parent process, so hide all the child Windows
                Kernel32.GetWindowThreadProcessId(wnd, out nint dwProcessId);
                if ((int)dwProcessId == (int)parentProcessId)
                {
                    Kernel32.ShowWindow(wnd, 0);
                }

                // Returning true keeps EnumChildWindows going through the remaining windows.
                return true;
            }, IntPtr.Zero);
        }

        public static void LaunchDefaultProcess(string pathOrAddress)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.AppStarting;

                Process.Start(pathOrAddress);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, exception.ToString(), false);
            }
            finally
            {
                // Runs after success or failure, so the AppStarting cursor does not outlast the
                // call.
                Mouse.OverrideCursor = null;
            }
        }
    }
}
