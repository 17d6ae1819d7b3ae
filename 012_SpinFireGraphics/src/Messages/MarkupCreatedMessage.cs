/*
 * Announces a newly created markup. It derives from the undo/redo base message and carries the
 * markup, the user view it came from, and two flags: one for showing the measurement panel and one
 * for updating the markup group's checked state.
 */
using SpinFire.Common.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Graphics.Messages
{
    public class MarkupCreatedMessage : UndoRedoBaseMessage
    {
        private readonly MarkupModel _markupModel;
        private readonly UserViewItemModel _userViewItemModel;
        private readonly bool _showMeasurementPanel;
        private readonly bool _updateMarkupGroupItemIsChecked;
        
        public MarkupModel MarkupModel => _markupModel;
        public UserViewItemModel UserViewItemModel => _userViewItemModel;
        public bool ShowMeasurementPanel => _showMeasurementPanel;
        public bool UpdateMarkupGroupItemIsChecked => _updateMarkupGroupItemIsChecked;

        /// <summary>
        /// Both flags default to true, so a caller must pass false to skip showing the panel or
        /// updating the group's checked state.
        /// </summary>
        public MarkupCreatedMessage(MarkupModel markupModel,
                                    Graphics3DView graphics3DView = null,
                                    bool showMeasurementPanel = true,
                                    bool updateMarkupGroupItemIsChecked = true)
        {
            this._markupModel = markupModel;
            // Keeps only the view's user view item model, not the view. With no view passed, the
            // default, this stays null instead of throwing.
            this._userViewItemModel = graphics3DView?.UserViewItemModel;
            this._showMeasurementPanel = showMeasurementPanel;
            this._updateMarkupGroupItemIsChecked = updateMarkupGroupItemIsChecked;
        }
    }
}
