/*
 * Resets the styles of assembly items for several state types at once. It splits a combined state
 * value into its single types and runs the base reset once for each type that is set. All of these
 * resets run between BeginAggregateTransaction and EndAggregateTransaction on the first item's
 * graphics model. Push forwards transactions only while that model is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    public class ResetAllStateModel : ResetStateModel
    {
        /// <summary>
        /// Holds every enum member except None and All. These are the individual types that
        /// ResetStyles tests one by one against the requested value.
        /// </summary>
        private static readonly AssemblyItemState.AssemblyItemStateType[] SingleActions = Enum.GetValues(typeof(AssemblyItemState.AssemblyItemStateType))
            .Cast<AssemblyItemState.AssemblyItemStateType>()
            .Where(a => a != AssemblyItemState.AssemblyItemStateType.None && a != AssemblyItemState.AssemblyItemStateType.All)
            .ToArray();

        /// <summary>
        /// Keeps the full list and the combined type because the base type field is overwritten on
        /// each pass.
        /// </summary>
        private readonly List<AssemblyItemModel> _allItemsToReset;

        private readonly AssemblyItemState.AssemblyItemStateType _allTypesToReset;

        private GraphicsModel _graphicsModel;
        private TransactionManager _transactionManager;

        /// <summary>
        /// Forwards only while ResetStyles holds the graphics model. Outside that call the field is
        /// null and the transaction is not pushed.
        /// </summary>
        protected override void Push(Transaction transaction)
        {
            _graphicsModel?.Push(transaction);
        }

        public override void ResetStyles()
        {
            // With no items there is no graphics model to get a transaction manager from, so
            // nothing is reset and no aggregate transaction is opened.
            if (_allItemsToReset == null || _allItemsToReset.Count == 0)
                return;

            _graphicsModel = _allItemsToReset[0].Graphics3DModel;
            _transactionManager = _graphicsModel.TransactionManager;
            _transactionManager.BeginAggregateTransaction(TransactionType.ResetToDefault);

            foreach (var state in SingleActions)
            {
                if (_allTypesToReset.HasFlag(state))
                {
                    // Narrows the base to one type per pass, so a requested value with two flags
                    // set leads to two separate resets.
                    base._typeToReset = state;
                    CreateItemsToReset(_allItemsToReset, base._typeToReset);
                    // Skips a type that no item needs reset.
                    if (_itemsToReset.Count != 0)
                        PerformResetStyles();
                }
            }
            _transactionManager.EndAggregateTransaction();
            // Clearing these fields makes Push stop forwarding once the aggregate has ended.
            _transactionManager = null;
            _graphicsModel = null;
        }

        #region Constructors

        public ResetAllStateModel(List<AssemblyItemModel> itemsToReset, AssemblyItemState.AssemblyItemStateType typeToReset)
        : base (itemsToReset, typeToReset)
        {
            _allItemsToReset = itemsToReset;
            _allTypesToReset = typeToReset;
        }

        #endregion
    }
}
