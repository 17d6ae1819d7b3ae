using System.Collections.Generic;
using SpinFire.Graphics.Utilities.Circular;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public partial class SelectedTubeLengthModel
    {
        private readonly List<SelectedArcPointModel<Interactive3DCanvas, Interactive3DView>> _selectedArcPoints =
            new List<SelectedArcPointModel<Interactive3DCanvas, Interactive3DView>>();

        /// <summary>Each pick is a circle or arc of the tube: its centre, axis and diameter make the next tube point.</summary>
        protected override SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView> CreateNextItem() =>
            new SelectedArcPointModel<Interactive3DCanvas, Interactive3DView>(InteractiveCanvas, HighlightingSegmentKey);

        public override bool SelectNextItem()
        {
            if (SelectedSingleItemModel is SelectedArcPointModel<Interactive3DCanvas, Interactive3DView> arcPoint &&
                (arcPoint.Arc ?? arcPoint.CircleArc) is CircularArcProperties arc && arcPoint.GetEdgePoints(out HPS.Point[] edgePoints))
            {
                _selectedArcPoints.Add(arcPoint);
                (_sequenceOfArcPoints ??= new List<SequenceOfArcData.Point>()).Add(new SequenceOfArcData.Point(arc.Center,
                    Point3D.CalculateNormal(arc.Center, edgePoints.ToPoint3Ds()).Normalize(), arc.Radius * 2));
                DrawSelectedTubeSections();
                RetrieveVisibleItemsAndGenerateAutoCompleteData();
            }
            return base.SelectNextItem();
        }
    }
}
