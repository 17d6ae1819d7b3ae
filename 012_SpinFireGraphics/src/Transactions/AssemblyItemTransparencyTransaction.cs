/*
 * Records a transparency change on a group of assembly items as an undoable step. Undo writes the
 * old alpha into every item's Alpha and Redo writes the new one. Each then passes the same item
 * list and value to the graphics model's NotifyAlphaForAssemblyItemUpdated so the view reflects
 * the change.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Transactions
{
    public class AssemblyItemTransparencyTransaction : Transaction
    {
        #region Public Properties

        public override TransactionType TransactionType
        {
            get { return TransactionType.ChangeTransparency; }
        }

        #endregion

        #region Public Methods

        public override Transaction Undo()
        {
            _assemblyItemModels.Apply(SetAlphaForOld);
            _graphicsView.GraphicsModel.NotifyAlphaForAssemblyItemUpdated(_assemblyItemModels.Cast<object>().ToList(), _oldTransparencyValue);
            return this;
        }

        public override Transaction Redo()
        {
            // For old 1.0 and new 0.5, Redo sets each item's Alpha to 0.5 and notifies with 0.5;
            // Undo puts 1.0 back and notifies with 1.0.
            _assemblyItemModels.Apply(SetAlphaForNew);
            _graphicsView.GraphicsModel.NotifyAlphaForAssemblyItemUpdated(_assemblyItemModels.Cast<object>().ToList(), _newTransparencyValue);
            return this;
        }

        #endregion

        #region Constructor

        public AssemblyItemTransparencyTransaction(GraphicsView graphicsView, AssemblyItemModel[] assemblyModels, float oldTransparencyValue, float newTransparencyValue) : base(null)
        {
            _graphicsView = graphicsView;
            // Copying the array into a new list keeps later changes to the caller's array from
            // altering which items are undone or redone.
            _assemblyItemModels = new List<AssemblyItemModel>(assemblyModels);
            _oldTransparencyValue = oldTransparencyValue;
            _newTransparencyValue = newTransparencyValue;
        }

        #endregion

        #region Utility Methods

        private void SetAlphaForOld(AssemblyItemModel a)
        {
            a.Alpha = _oldTransparencyValue;
        }

        private void SetAlphaForNew(AssemblyItemModel a)
        {
            a.Alpha = _newTransparencyValue;
        }

        #endregion

        #region Member Variables

        private readonly GraphicsView _graphicsView;
        private readonly List<AssemblyItemModel> _assemblyItemModels;
        private readonly float _oldTransparencyValue;
        private readonly float _newTransparencyValue;

        #endregion
    }
}
