/*
 * Carries a list of assembly item models as a message payload; the constructor stores the given
 * list and Items exposes it read-only.
 */
using SpinFire.Graphics.Models.Assembly;
using System.Collections.Generic;

namespace SpinFire.Viewer.Messages
{
    public class AlignItemsMessage
    {
        #region Construction

        public AlignItemsMessage(List<AssemblyItemModel> assemblyItemModels)
        {
            #region Contracts

            #endregion

            #region Initialization

            // The list is stored by reference, so later changes the sender makes to it show
            // through Items.
            Items = assemblyItemModels;

            #endregion
        }

        #endregion

        #region Properties

        public List<AssemblyItemModel> Items { get; }

        #endregion
    }
}
