using SpinFire.UI.Graphics.Operators.Picking;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Interface that provides interaction between pick operator and operator controller
    /// </summary>
    public interface IPickOperator2DEventHandler
    {
        /// <summary>
        /// Triggered when pick operator is activated
        /// </summary>
        /// <param name="pickOperator">Activated pick operator</param>
        void OnActivate(PickOperator2DBase pickOperator);

        /// <summary>
        /// Triggered when pick operator is deactivated
        /// </summary>
        /// <param name="pickOperator">Deactivated pick operator</param>
        void OnDeactivate(PickOperator2DBase pickOperator);

        /// <summary>
        /// Triggered when pick operator was finished picking one item.
        /// </summary>
        void OnPick();
    }
}
