/*
 * Carries, with an event, whether the Ctrl key was held; the flag is set once at construction and
 * cannot change.
 */
using System;

namespace SpinFire.EventArguments
{
    public class F11EventArgs : EventArgs
    {
        private readonly bool isCtrlKeyPressed;

        public bool IsCtrlKeyPressed => isCtrlKeyPressed;

        public F11EventArgs(bool isCtrlKeyPressed)
        {
            this.isCtrlKeyPressed = isCtrlKeyPressed;
        }
    }
}
