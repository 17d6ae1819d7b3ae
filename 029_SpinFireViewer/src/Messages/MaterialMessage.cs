/*
 * Pairs a packing material control view model with the material chosen for it; both references are
 * stored as passed and exposed read-only.
 */
using SpinFire.Common.ViewModels;
using SpinFire.Viewer.ViewModels.Packing;

namespace SpinFire.Viewer.Messages
{
    public class MaterialMessage
    {
        #region Construction

        /// <summary>
        /// The arguments come as control then material, the reverse of the property order below;
        /// the order has no effect on behaviour.
        /// </summary>
        public MaterialMessage(PackingMaterialControlViewModel packingMaterialControl, MaterialViewModel material)
        {
            #region Contracts

            #endregion

            #region Initialization

            PackingMaterialControl = packingMaterialControl;
            Material = material;

            #endregion
        }

        #endregion

        #region Properties

        public MaterialViewModel Material { get; }

        public PackingMaterialControlViewModel PackingMaterialControl { get; }

        #endregion
    }
}
