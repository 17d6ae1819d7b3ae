/*
 * Measures how long the user has been inactive in a chosen set of processes, using system-wide
 * low-level mouse and keyboard hooks. Each hook event is resolved to a window and then to that
 * window's process. A match against the tracked process ids restarts a shared stopwatch, whose
 * elapsed time is the idle time. Start installs the hooks and End removes them, while
 * WaitForIdleAsync polls IdleTime until the threshold is reached or tracking ends.
 */
using SpinFire.Controls.PInvoke;
using SpinFire.Controls.SafeHandles;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SpinFire.Controls.Utilities
{
    public static class IdleDetectionUtilities
    {
        private static readonly Stopwatch _idleStopwatch = new Stopwatch();
        private static readonly object _processIdsLock = new object();
        private static HookSafeHandle _mouseHookHandle;
        private static HookSafeHandle _keyboardHookHandle;
        /// <summary>
        /// The delegates are kept in static fields so they stay alive for as long as native code
        /// holds pointers to them.
        /// </summary>
        private static User32.HookCallback _mouseHandler;
        private static User32.HookCallback _keyboardHandler;
        private static HashSet<int> _processIds = new HashSet<int>();
        private static bool _idleDetectionStarted;

        /// <summary>
        /// A value of -1 means tracking is off; it does not mean zero idle time.
        /// </summary>
        public static long IdleTime => _idleDetectionStarted ? _idleStopwatch.ElapsedMilliseconds : -1;

        private static int MouseHookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Pointer movement alone is not counted as activity; every other mouse message is, and
            // it is resolved to the window under the cursor.
            if (wParam != (IntPtr)User32.WindowsMessages.MouseMove)
            {
                var mouseHookStruct = Marshal.PtrToStructure<User32.MSLLHOOKSTRUCT>(lParam);
                // The process lookup runs on the thread pool, so the hook callback returns quickly
                // and the event is still passed on to the next hook.
                Task.Run(() => HandlePossibleUserActivity(User32.WindowFromPoint(mouseHookStruct.pt)));
            }

            return (int)User32.CallNextHookEx(_mouseHookHandle.Handle, nCode, wParam, lParam);
        }

        private static int KeyboardHookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            var foregroundWindow = User32.GetForegroundWindow();
            Task.Run(() => HandlePossibleUserActivity(foregroundWindow));
            return (int)User32.CallNextHookEx(_keyboardHookHandle.Handle, nCode, wParam, lParam);
        }

        private static void HandlePossibleUserActivity(IntPtr hWnd)
        {
            User32.GetWindowThreadProcessId(hWnd, out var processId);

            lock (_processIdsLock)
            {
                if (_processIds.Contains(processId.ToInt32()))
                {
                    _idleStopwatch.Restart();
                }
            }
        }

        public static void UpdateProcessesIds(HashSet<int> processesIds)
        {
            lock (_processIdsLock)
            {
                // The caller's set is stored by reference, not copied.
                _processIds = processesIds;
            }
        }

        public static void StartTrackingUserActivity()
        {
            lock (_processIdsLock)
            {
                _idleDetectionStarted = true;
                _idleStopwatch.Restart();
            }

            using var process = Process.GetCurrentProcess();
            using var module = process.MainModule;

            var moduleHandle = Kernel32.GetModuleHandle(module?.ModuleName);

            // Each hook is installed only once, so a repeated Start call just restarts the
            // stopwatch.
            if (_mouseHookHandle == null)
            {
                _mouseHandler = MouseHookCallback;
                _mouseHookHandle = User32.SetWindowsHookEx(User32.WindowsHookId.WH_MOUSE_LL, _mouseHandler, moduleHandle, 0);
            }

            if (_keyboardHookHandle == null)
            {
                _keyboardHandler = KeyboardHookCallback;
                _keyboardHookHandle = User32.SetWindowsHookEx(User32.WindowsHookId.WH_KEYBOARD_LL, _keyboardHandler, moduleHandle, 0);
            }
        }

        public static void EndTrackingUserActivity()
        {
            lock (_processIdsLock)
            {
                _idleDetectionStarted = false;
                _idleStopwatch.Stop();
            }

            if (_mouseHandler != null)
            {
                _mouseHookHandle?.Dispose();
                _mouseHookHandle = null;
                _mouseHandler = null;
            }

            if (_keyboardHandler != null)
            {
                _keyboardHookHandle?.Dispose();
                _keyboardHookHandle = null;
                _keyboardHandler = null;
            }
        }

        public static async void WaitForIdleAsync(long milliseconds, Action callbackAction)
        {
            // If tracking ends, the loop exits without ever calling back.
            while (_idleDetectionStarted)
            {
                var idleTime = IdleTime;
                if (idleTime >= milliseconds)
                {
                    callbackAction();
                    break;
                }

                // The loop sleeps just long enough to reach the threshold and then checks again.
                // With a 5000 ms target and 3200 ms of idle time it waits 1800 ms, and if activity
                // restarted the stopwatch in the meantime, the next pass waits again.
                var timeRemaining = milliseconds - idleTime;
                await Task.Delay(TimeSpan.FromMilliseconds(timeRemaining));
            }
        }
    }
}
