/*
 * Collects a sequence of circle or arc picks in a 3D view, creating one arc component model per
 * pick. Each new pick is given the keys of arcs already picked as an exclusion list, so the same
 * arc cannot be chosen twice. While the sequence is active, line selectability is forced on by
 * pushing a selectability setting onto the graphics view. That setting is popped when the settings
 * are restored, so setup and restore calls must come in pairs.
 */
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfArcModel : SelectedSequenceOfItemModel<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// Holds the arc that was current just before the last SelectNextItem call advanced the
        /// sequence.
        /// </summary>
        private SelectedSurfaceArcComponentModel<Interactive3DCanvas, Interactive3DView> _selectedSurfaceArc;
        internal SelectedSurfaceArcComponentModel<Interactive3DCanvas, Interactive3DView> SelectedSurfaceArc => this.SelectedSingleItemModel as SelectedSurfaceArcComponentModel<Interactive3DCanvas, Interactive3DView>;
        /// <summary>
        /// Is null when the base list is null. Each item is cast, so the list must hold only arc
        /// component models.
        /// </summary>
        internal List<SelectedSurfaceArcComponentModel<Interactive3DCanvas, Interactive3DView>> SelectedSurfaceArcs => SelectedSingleItemModels?.ConvertAll(o => (SelectedSurfaceArcComponentModel<Interactive3DCanvas, Interactive3DView>)o);

        public override string InformationMessageResourceKey => "PickCircleOrArcToMeasure";

        protected override SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView> CreateNextItem()
        {
            // Reads SelectedSurfaceArcs without a null check, so the base item list has to exist
            // when the next item is created.
            return new SelectedSurfaceArcComponentModel<Interactive3DCanvas, Interactive3DView>(InteractiveCanvas, HighlightingSegmentKey)
            {
                ExcludeFromSelectionKeyList = SelectedSurfaceArcs.Select(o => o.SelectedKey).ToArray()
            };
        }

        /// <summary>
        /// Captures the current arc before the base class advances, then keeps it in
        /// _selectedSurfaceArc. Returns true while the selection is not yet finished.
        /// </summary>
        public override bool SelectNextItem()
        {
            SelectedSurfaceArcComponentModel<Interactive3DCanvas, Interactive3DView> untransferredItemModel = null;
            var selectedSurfaceArc = SelectedSurfaceArc;
            if (selectedSurfaceArc != null)
            {
                untransferredItemModel = selectedSurfaceArc;
            }
            base.SelectNextItem();
            this._selectedSurfaceArc = untransferredItemModel;

            return !SelectionFinished;
        }

        public override void SetupGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            base.SetupGraphicsViewSettings(interactive3DView);

            interactive3DView.Graphics3DView.PushSelectabilitySafe(
            SpinFire.Graphics.GraphicsView.DisabledSelectability.SetLines(Selectability.Value.ForcedOn));
            interactive3DView.Graphics3DView.Update();
        }

        public override void RestoreGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            // The pop runs before the base restore, undoing setup in the reverse order, and the
            // view is updated so the restored selectability takes effect.
            interactive3DView.Graphics3DView.PopSelectabilitySafe();
            interactive3DView.Graphics3DView.Update();

            base.RestoreGraphicsViewSettings(interactive3DView);
        }

        public SelectedSequenceOfArcModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey) : base(interactive3DCanvas, highlightingSegmentKey)
        {

        }
    }
}
