using System.Threading;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Interface that provides interaction between pick operator and operator controller
    /// This interface suspend main UI thread until the pick operator is finished with its job
    /// </summary>
    public interface IPickWithWaitOperatorEventHandler : IPickOperatorEventHandler
    {
        /// <summary>
        /// A thread waiting on this handle stays blocked until the pick operator sets it.
        /// </summary>
        ManualResetEvent? PickItemManualResetEvent { get; }
    }
}
