/*
 * View item that reads the transaction state from a graphics model's transaction manager and
 * raises TransactionStateChanged each time it refreshes. Both constructors set Graphics3DModel
 * first and then read the state from it.
 */
using System;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Views
{
    public class TransactionViewItemModel : ViewItemModel
    {
        public event EventHandler TransactionStateChanged;
        public Graphics3DModel Graphics3DModel { get; private set; }

        public TransactionState TransactionState { get; private set; }

        public void SetTransactionState(GraphicsModel graphicsModel = null)
        {
            // With no argument the stored 3D graphics model is used; passing another graphics
            // model reads that model's state instead.
            if(graphicsModel == null)
            {
                graphicsModel = Graphics3DModel;
            }

            TransactionState = graphicsModel.TransactionManager.GetTransactionState();
            TransactionStateChanged?.Invoke(this, EventArgs.Empty);
        }

        protected TransactionViewItemModel(Assembly.ViewItemModel viewItemModel, Graphics3DModel graphics3DModel) : base(viewItemModel)
        {
            Graphics3DModel = graphics3DModel;
            // Graphics3DModel must be assigned before this call, because a null argument makes
            // SetTransactionState read from it.
            SetTransactionState(null);
        }

        protected TransactionViewItemModel(ViewData viewData, Graphics3DModel graphics3DModel)
            : base(viewData)
        {
            Graphics3DModel = graphics3DModel;
            SetTransactionState(null);
        }
    }
}
