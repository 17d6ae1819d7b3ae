/*
 * Draws a wireframe box of twelve edges, with a marker on each of its eight corners, in its own
 * subsegment of the markup item segment, colored from the viewer settings. DrawBox deletes any
 * earlier subsegment and builds a new one. The color, depth and visibility methods act on the box
 * drawn last, so DrawBox must have run. Highlighting swaps the segment's line color between the
 * highlight color and the stored line color.
 */
using System.Windows.Media;
using HPS;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class BoxModel : MarkupGraphicItemModel
    {
        #region Properties

        /// <summary>
        /// Current box subsegment; every DrawBox replaces it and RemoveBox deletes it.
        /// </summary>
        private SegmentKey _segment;

        /// <summary>
        /// Color that Unhighlight restores and that each new subsegment receives.
        /// </summary>
        private RGBAColor _lineColor;
        #endregion
        private RGBAColor _highlightingColor;
        #region Overrides

        /// <summary>
        /// Writes only to the segment and not to _lineColor, so Unhighlight can bring back the
        /// earlier color.
        /// </summary>
        protected override void Highlight()
        {
            _segment.GetMaterialMappingControl().SetLineColor(_highlightingColor);
        }

        protected override void Unhighlight()
        {
            _segment.GetMaterialMappingControl().SetLineColor(_lineColor);
        }

        #endregion

        #region Virtual Members

        /// <summary>
        /// Marker selectability becomes ForcedOn while the box is visible and On while it is
        /// hidden; line selectability stays as DrawBox set it.
        /// </summary>
        protected override void SetVisible(bool isVisible)
        {
            base.SetVisible(isVisible);
            _segment.GetSelectabilityControl().SetMarkers(isVisible ? Selectability.Value.ForcedOn : Selectability.Value.On);
        }

        /// <summary>
        /// The comparison skips redundant segment updates; a call made while highlighted replaces
        /// the highlight color on screen, because it writes to the segment directly.
        /// </summary>
        public void SetLineColor(Color color)
        {
            if (_lineColor == color.RGBAColorFromColor())
                return;

            _lineColor = color.RGBAColorFromColor();
            _segment.GetMaterialMappingControl().SetLineColor(_lineColor);
        }

        #endregion

        #region Public Members

        public void DrawBox(Point[] boundingBox)
        {
            RemoveBox();

            _segment = MarkupItemSegment.Subsegment();
            _segment.GetMaterialMappingControl().SetLineColor(_lineColor);
            _segment.GetSelectabilityControl().SetLines(Selectability.Value.Off).SetMarkers(Selectability.Value.ForcedOn);
            // SetDepthRange has to follow the subsegment creation, because it writes to _segment.
            SetDepthRange();
            SetVisible(IsVisible);

            // The attributes are already set by this point, so a null box still leaves an empty,
            // styled segment that later calls can use.
            if (boundingBox == null)
                return;

            Point[] axisAlignedBoundingBox;

            // Eight points are taken as corners that are already ordered; any other count is
            // reduced to an axis-aligned box by the utility.
            if (boundingBox.Length == 8)
                axisAlignedBoundingBox = boundingBox;
            else
                BoundingBoxUtilities.GetAxisAlignedBoundingBox(boundingBox, out axisAlignedBoundingBox);

            // Corners 0, 1, 5 and 4 form one face and 2, 3, 7 and 6 the opposite face; the edges
            // 0–2, 1–3, 5–7 and 4–6 join the two faces.
            _segment.InsertLine(axisAlignedBoundingBox[0], axisAlignedBoundingBox[1]);
            _segment.InsertLine(axisAlignedBoundingBox[0], axisAlignedBoundingBox[4]);
            _segment.InsertLine(axisAlignedBoundingBox[4], axisAlignedBoundingBox[5]);
            _segment.InsertLine(axisAlignedBoundingBox[1], axisAlignedBoundingBox[5]);

            _segment.InsertLine(axisAlignedBoundingBox[2], axisAlignedBoundingBox[3]);
            _segment.InsertLine(axisAlignedBoundingBox[2], axisAlignedBoundingBox[6]);
            _segment.InsertLine(axisAlignedBoundingBox[6], axisAlignedBoundingBox[7]);
            _segment.InsertLine(axisAlignedBoundingBox[3], axisAlignedBoundingBox[7]);

            _segment.InsertLine(axisAlignedBoundingBox[0], axisAlignedBoundingBox[2]);
            _segment.InsertLine(axisAlignedBoundingBox[1], axisAlignedBoundingBox[3]);
            _segment.InsertLine(axisAlignedBoundingBox[5], axisAlignedBoundingBox[7]);
            _segment.InsertLine(axisAlignedBoundingBox[4], axisAlignedBoundingBox[6]);

            // One marker per corner; these are the only selectable geometry, since lines were made
            // unselectable.
            _segment.InsertMarker(axisAlignedBoundingBox[0]);
            _segment.InsertMarker(axisAlignedBoundingBox[1]);
            _segment.InsertMarker(axisAlignedBoundingBox[2]);
            _segment.InsertMarker(axisAlignedBoundingBox[3]);
            _segment.InsertMarker(axisAlignedBoundingBox[4]);
            _segment.InsertMarker(axisAlignedBoundingBox[5]);
            _segment.InsertMarker(axisAlignedBoundingBox[6]);
            _segment.InsertMarker(axisAlignedBoundingBox[7]);
        }

        /// <summary>
        /// Fixed Z depth for the box segment; UnsetDepthRange removes it again.
        /// </summary>
        public override void SetDepthRange()
        {
            _segment.SetZDepth(0.0031f);
        }

        public override void UnsetDepthRange()
        {
            _segment.UnsetZDepth();
        }

        public void SetLineWeight(float weight)
        {
            _segment.GetLineAttributeControl().SetWeight(weight);
        }

        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {

        }

        #endregion

        #region Private Members

        /// <summary>
        /// Deleting the subsegment removes its lines and markers; nulling the field lets repeated
        /// calls pass through.
        /// </summary>
        private void RemoveBox()
        {
            if (_segment != null)
            {
                _segment.Delete();
                _segment = null;
            }
        }
        #endregion

        #region IDisposable Interface

        public override void Dispose()
        {
            RemoveBox();
            base.Dispose();
        }

        #endregion
        /// <summary>
        /// Colors are read from the viewer settings at construction, so later settings changes do
        /// not reach an existing box.
        /// </summary>
        public BoxModel(SegmentKey markupSegment) : base(markupSegment)
        {
            _lineColor = Viewer3DSettings.Default.MarkupLineColor.RGBAColorFromColor();
            _highlightingColor = Viewer3DSettings.Default.HighlightColorOption.RGBAColorFromColor();
        }
    }
}
