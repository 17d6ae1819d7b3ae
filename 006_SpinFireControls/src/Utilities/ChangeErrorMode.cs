using System;
using System.Runtime.InteropServices;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// Sets the process's Windows error mode (which system error dialogs are suppressed) for the
    /// lifetime of the instance and restores the previous mode on dispose. Kernel32 only: it fails
    /// on a machine without Windows.
    /// </summary>
    public sealed class ChangeErrorMode : IDisposable
    {
        private readonly uint _previousMode;

        public ChangeErrorMode(uint mode)
        {
            _previousMode = SetErrorMode(mode);
        }

        public void Dispose()
        {
            SetErrorMode(_previousMode);
        }

        [DllImport("kernel32.dll")]
        private static extern uint SetErrorMode(uint mode);
    }
}
