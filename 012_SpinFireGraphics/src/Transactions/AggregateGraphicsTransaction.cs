/*
 * Groups child transactions so they can be undone or redone together, then refreshes the graphics
 * once the base aggregate has finished. An exploded-assembly aggregate collects the distinct
 * assembly items moved by its child ItemMovedTransaction entries and passes them to
 * ExplodedModel.UpdateGraphics. Any other aggregate forces an exhaustive update of the view's
 * window instead.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Transactions
{
    public class AggregateGraphicsTransaction : AggregateTransaction
    {
        private readonly GraphicsModel _graphicsModel;

        public AggregateGraphicsTransaction(GraphicsModel graphicsModel, TransactionType transactionType, string description = null) :
            base(transactionType, description)
        {
            _graphicsModel = graphicsModel;
        }

        /// <summary>
        /// Children that are not ItemMovedTransaction are skipped, and Distinct collapses repeats,
        /// so three moves of one part yield a one-element list.
        /// </summary>
        private List<AssemblyItemModel> GetDistinctTransformedModels()
        {
            var transformedModels = new List<AssemblyItemModel>();
            foreach (var t in Transactions)
            {
                if (t is ItemMovedTransaction t2)
                {
                    transformedModels.Add(t2.AssemblyItemModel);
                }
            }
            return transformedModels.Distinct().ToList();
        }

        private void Invalidate()
        {
            if (TransactionType == TransactionType.ExplodedAssembly)
            {
                Models.ExplodedModel.UpdateGraphics(_graphicsModel, GetDistinctTransformedModels());
            }
            else
            {
                _graphicsModel.ViewControl.WindowKey.Update(HPS.Window.UpdateType.Exhaustive);
            }
        }

        public override Transaction Undo()
        {
            // The base call runs the child transactions first, so Invalidate sees their finished
            // state.
            base.Undo();
            Invalidate();
            return this;
        }

        public override Transaction Redo()
        {
            base.Redo();
            Invalidate();
            return this;
        }
    }
}
