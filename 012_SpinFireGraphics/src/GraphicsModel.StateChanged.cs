using System;
using SpinFire.Common.EventArguments;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>
        /// Raised when the model's change state (State) moves; the document tells the master.
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        protected void InvokeStateChanged(object sender, StateChangedEventArgs e)
        {
            StateChanged?.Invoke(sender, e);
        }
    }
}
