/*
 * Undoes and redoes a markup deletion by republishing the same DeleteMarkupMessage on the UI
 * thread with either IsUndoing or IsRedoing set, leaving the message's handlers to act on it.
 * Before publishing, Undo puts a valid markup back into the graphics views it belongs to.
 */
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Transactions;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.IO.Data.Markups;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.Transactions
{
    public class DeleteMarkupTransaction<TMarkupModel> : Transaction where TMarkupModel : MarkupModel
    {
        public override TransactionType TransactionType
        {
            get { return TransactionType.DeleteMarkup; }
        }

        private readonly GraphicsModel _graphicsModel;
        private readonly DeleteMarkupMessage<TMarkupModel> _deleteMarkupMessage;

        public override Transaction Undo()
        {
            // The opposite flag is cleared first, so the shared message never carries both
            // directions at once.
            _deleteMarkupMessage.IsRedoing = false;
            _deleteMarkupMessage.IsUndoing = true;
            var markupModel = (MarkupModel)_deleteMarkupMessage.MarkupModel;
            if (markupModel != null)
            {
                // These three markup types are cast to Transformable2DModel, and their 2D data is
                // marked loaded again before the markup is re-added.
                if (markupModel.Type == MarkupModel.MarkupType.Measurement ||
                    markupModel.Type == MarkupModel.MarkupType.Label ||
                    markupModel.Type == MarkupModel.MarkupType.Sketch)
                {
                    ((Transformable2DModel)markupModel).Transformable2DData.IsLoaded = true;
                }
            }

            // A null markup still publishes the message, while an invalid one causes nothing to
            // happen.
            if (markupModel == null || markupModel.IsValid)
            {
                // These markups are also 3D References so need to manually add back
                if (markupModel != null)
                {
                    foreach (GraphicsView graphicsView in _graphicsModel.GraphicsViews)
                    {
                        // User views get the markup only if it lists that view; other views get it
                        // only when its data asks to be drawn in non-user views.
                        if (graphicsView.ViewItemModel is UserViewItemModel)
                        {
                            if (markupModel.UserViews.Contains(graphicsView.ViewItemModel))
                            {
                                markupModel.AddMarkupToView(graphicsView);
                            }
                        }
                        else if (markupModel.MarkupData.DrawInNonUserView)
                        {
                            markupModel.AddMarkupToView(graphicsView);
                        }
                    }
                }

                _graphicsModel.Events.PublishOnUIThread(_deleteMarkupMessage); 
            }

            return this;
        }

        public override Transaction Redo()
        {
            _deleteMarkupMessage.IsUndoing = false;
            _deleteMarkupMessage.IsRedoing = true;
            // Same guard as Undo: publish only when the markup is null or still valid.
            if (_deleteMarkupMessage.MarkupModel == null || _deleteMarkupMessage.MarkupModel.IsValid) 
            {
                _graphicsModel.Events.PublishOnUIThread(_deleteMarkupMessage);
            }
            return this;
        }

        /// <summary>
        /// One message instance is held and reused for every Undo and Redo, so its flags reflect
        /// the most recent call.
        /// </summary>
        public DeleteMarkupTransaction(
            DeleteMarkupMessage<TMarkupModel> deleteMarkupMessage,
            GraphicsModel graphicsModel)
            : base(null)
        {
            _graphicsModel = graphicsModel;
            _deleteMarkupMessage = deleteMarkupMessage;
        }
    }
}
