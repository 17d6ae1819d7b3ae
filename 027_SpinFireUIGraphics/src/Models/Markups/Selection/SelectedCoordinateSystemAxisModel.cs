/*
 * Picks a single axis of a coordinate system markup in a 3D view. On each hover, Highlight picks
 * at the mouse point; when the picked system or axis differs from the stored pair, it unhighlights
 * the old axis before storing and lighting the new one. When the pick misses, the stored pair is
 * cleared. Select confirms a click only when its pick lands on the coordinate system that hovering
 * last stored, so a Highlight call has to come first. The setup and restore overrides switch triad
 * selectability on for every coordinate system markup and force line selectability in the view,
 * then undo both in reverse order.
 */
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedCoordinateSystemAxisModel : SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// Holds the system from the latest successful hover or SetItem pick; Highlight clears it
        /// together with the axis when a pick misses.
        /// </summary>
        private CoordinateSystemModel _selectedCoordinateSystem;
        private Axis? _selectedAxis;

        protected CoordinateSystemModel SelectedCoordinateSystem
        {
            get { return _selectedCoordinateSystem; }
        }

        /// <summary>
        /// Passed as the last argument to every axis pick this class makes.
        /// </summary>
        public CoordinateSystemModel ActiveCoordinateSystem { get; set; }

        /// <summary>
        /// Returns selected axis vector (null if there is no current selection)
        /// </summary>
        public Vector? Axis
        {
            get
            {
                // Both halves are needed to build the vector; a system with no axis yields null
                // rather than a default vector.
                if ((_selectedCoordinateSystem == null) || !_selectedAxis.HasValue)
                    return null;

                return _selectedCoordinateSystem.GetAxis(_selectedAxis.Value);
            }
        }

        #region IPickModel implementation

        public override string InformationMessageResourceKey
        {
            get { return "PickAnotherCoordinateSystemAxis"; }
        }

        #endregion

        #region SelectedItemModel<Interactive3DCanvas, Interactive3DView> overrides

        public override bool Select(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            // Only the coordinate system is compared with the hovered one, not the axis, so
            // clicking a different axis of the same triad still confirms.
            if (OperatorUtilities.SelectCoordinateSystemAxis(InteractiveCanvas.Graphics3DModel, interactive3DView.Graphics3DView, mouseStateData.WindowPoint, out var cs, out var axis, ActiveCoordinateSystem) &&
                (_selectedCoordinateSystem == cs))
                return true;
            return false;
        }

        public override bool Highlight(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            if (OperatorUtilities.SelectCoordinateSystemAxis(InteractiveCanvas.Graphics3DModel, interactive3DView.Graphics3DView, mouseStateData.WindowPoint, out CoordinateSystemModel csModel, out Axis? newPickedAxis, ActiveCoordinateSystem))
            {
                // Compares both system and axis so that sliding from one axis to another on the
                // same triad moves the highlight, while an unchanged pick does no redundant
                // highlight work.
                if ((_selectedCoordinateSystem != csModel) || (newPickedAxis != _selectedAxis))
                {
                    Highlight(false);
                    _selectedCoordinateSystem = csModel;
                    _selectedAxis = newPickedAxis;
                    Highlight(true);
                }
                return true;
            }

            // The pick missed: drop the old highlight and state so a later Select at an empty spot
            // cannot match a stale system.
            if (_selectedCoordinateSystem != null)
            {
                Highlight(false);
                _selectedCoordinateSystem = null;
                _selectedAxis = null;
            }
            return false;
        }

        public override void SetItem(Interactive3DView interactive3DView, MouseStateData mouseStateData)
        {
            if (OperatorUtilities.SelectCoordinateSystemAxis(InteractiveCanvas.Graphics3DModel, interactive3DView.Graphics3DView, mouseStateData.WindowPoint, out CoordinateSystemModel csModel, out Axis? newPickedAxis, ActiveCoordinateSystem))
            {
                // Updates the stored pair like Highlight does but leaves axis highlighting
                // untouched.
                if ((_selectedCoordinateSystem != csModel) || (newPickedAxis != _selectedAxis))
                {
                    _selectedCoordinateSystem = csModel;
                    _selectedAxis = newPickedAxis;
                }
            }
        }

        protected override void Highlight(bool value)
        {
            // The system is dereferenced without its own check because the hover and set paths
            // assign the system and axis together.
            if (_selectedAxis.HasValue)
            {
                if (value)
                    _selectedCoordinateSystem.HighlightAxis(_selectedAxis.Value);
                else
                    _selectedCoordinateSystem.UnhighlightAxis(_selectedAxis.Value);
            }
        }

        protected override void SetupCommonSettings()
        {
            base.SetupCommonSettings();
            foreach (MarkupModel model in InteractiveCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels)
                model.SetGraphicItemsSelectability<SpinFire.Graphics.Models.Markups.Graphics.TriadModel>(Selectability.Value.On);
        }

        protected override void RestoreCommonSettings()
        {
            foreach (MarkupModel model in InteractiveCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels)
                model.SetGraphicItemsSelectability<SpinFire.Graphics.Models.Markups.Graphics.TriadModel>(Selectability.Value.Off);

            // Clears the last lit axis after selectability is turned back off, so nothing stays
            // highlighted once the operation ends.
            Highlight(false);
            base.RestoreCommonSettings();
        }

        public override void SetupGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            base.SetupGraphicsViewSettings(interactive3DView);
            // Pushed here and popped in RestoreGraphicsViewSettings; the push and pop must stay
            // paired so the view returns to its prior selectability.
            interactive3DView.Graphics3DView.PushSelectabilitySafe(SpinFire.Graphics.GraphicsView.DisabledSelectability.SetLines(Selectability.Value.ForcedOn));
            interactive3DView.Graphics3DView.Update();
        }

        public override void RestoreGraphicsViewSettings(Interactive3DView interactive3DView)
        {
            interactive3DView.Graphics3DView.PopSelectabilitySafe();
            interactive3DView.Graphics3DView.Update();
            base.RestoreGraphicsViewSettings(interactive3DView);
        }

        #endregion

        /// <summary>
        /// Selected Coordinate System Axis Model object constructor
        /// </summary>
        /// <param name="interactive3DCanvas">Interactive 3D canvas reference</param>
        public SelectedCoordinateSystemAxisModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey) : base(interactive3DCanvas, highlightingSegmentKey)
        {
        }
    }
}
