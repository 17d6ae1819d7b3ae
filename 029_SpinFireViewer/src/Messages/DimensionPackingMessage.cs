/*
 * Pairs a packing dimension control view model with a UnitsNet Length, so a receiver learns both
 * the control and the length that belongs to it.
 */
using SpinFire.Viewer.ViewModels.Packing;
using UnitsNet;

namespace SpinFire.Viewer.Messages
{
    public class DimensionPackingMessage
    {
        #region Construction

        public DimensionPackingMessage(PackingDimensionSpaceControlViewModel packingDimensionControl, Length value)
        {
            #region Contracts

            #endregion

            #region Initialization

            PackingDimensionControl = packingDimensionControl;
            Value = value;

            #endregion
        }

        #endregion

        #region Properties

        public PackingDimensionSpaceControlViewModel PackingDimensionControl { get; }

        /// <summary>
        /// A UnitsNet Length keeps its unit with its quantity, so a receiver can convert it without
        /// assuming a unit.
        /// </summary>
        public Length Value { get; }

        #endregion
    }
}
