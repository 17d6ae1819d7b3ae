/*
 * Requests deletion of one markup of a given MarkupModel subtype, as an UndoRedoBaseMessage, with
 * flags for asking for confirmation and for updating the canvas.
 */
using SpinFire.Common.Messages;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.Messages
{
    public class DeleteMarkupMessage<TMarkupModel> : UndoRedoBaseMessage where TMarkupModel : MarkupModel
    {
        #region Construction

        /// <summary>
        /// Both flags default to true, so a call that passes only the model asks for confirmation
        /// and a canvas update; callers pass false to turn either off.
        /// </summary>
        public DeleteMarkupMessage(TMarkupModel markupModel, bool showConfirmation = true, bool updateCanvas = true)
        {
            #region Contracts

            #endregion

            #region Initialization

            MarkupModel = markupModel;
            ShowConfirmation = showConfirmation;
            UpdateCanvas = updateCanvas;

            #endregion
        }

        #endregion

        #region Properties

        public TMarkupModel MarkupModel { get; }

        public bool ShowConfirmation { get; }

        public bool UpdateCanvas { get; }

        #endregion
    }
}
