/*
 * Builds a stamp markup. The stamp's name is rendered as text, turned into a shell and framed by a
 * rectangular ring shell, with an invisible inner rectangle used for picking. DrawStamp creates
 * the three subsegments and must run before SetVisible, Highlight, Unhighlight or Dispose, which
 * all use them. The whole markup segment is centred on the text and scaled so that the text height
 * is 5% of the document height.
 */
using HPS;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Utilities;
using System;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class StampGraphicModel : MarkupGraphicItemModel
    {
        /// <summary>
        /// Text size in world space before scaling; the final size comes from the scale factor.
        /// </summary>
        private const float MAX_SIZE = 8f;

        /// <summary>
        /// The frame's half-width and half-height are the text's half-width and half-height times
        /// these offsets.
        /// </summary>
        private const float RELATIVE_WIDTH_OFFSET = 1.3f;

        private const float RELATIVE_HEIGHT_OFFSET = 1.3f;

        private const float HALF_HEIGHT_STEP = 0.5f;

        private const float EXTRA_ARROW_WIDTH_OFFSET = 0.5f;

        private GraphicsModel _graphicsModel;

        private HPS.SegmentKey _stampSegment;

        private HPS.SegmentKey _boundingSegment;

        private HPS.SegmentKey _stampClickSegment;

        /// <summary>
        /// Each Highlight pushes the same style onto both segments and each Unhighlight pops one,
        /// so the calls must be paired.
        /// </summary>
        protected override void Highlight()
        {
            _boundingSegment.GetStyleControl().PushSegment(_graphicsModel.StyleManager.HighlightSegmentKey);
            _stampSegment.GetStyleControl().PushSegment(_graphicsModel.StyleManager.HighlightSegmentKey);
        }

        protected override void Unhighlight()
        {
            _boundingSegment.GetStyleControl().Pop();
            _stampSegment.GetStyleControl().Pop();
        }

        /// <summary>
        /// The click rectangle is never shown. It is selectable only while the stamp is visible,
        /// and ForcedOn lets its invisible faces still be picked.
        /// </summary>
        protected override void SetVisible(bool isVisible)
        {
            _stampSegment.GetVisibilityControl().SetFaces(isVisible).SetEdges(isVisible);
            _boundingSegment.GetVisibilityControl().SetFaces(isVisible).SetEdges(isVisible);
            _stampClickSegment.GetSelectabilityControl().SetFaces(isVisible ? HPS.Selectability.Value.ForcedOn : HPS.Selectability.Value.Off);
        }

        public void DrawStamp(StampViewModel stampViewModel, GraphicsView graphicsView)
        {
            MarkupItemSegment.GetVisibilityControl().SetLights(false);
            MarkupItemSegment.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);

            MarkupItemSegment.GetMaterialMappingControl().SetFaceColor(stampViewModel.StampColor.RGBAColorFromColor());
            MarkupItemSegment.GetLineAttributeControl().SetWeight(2);

            HPS.TextKit textKit = new HPS.TextKit();
            textKit.SetPosition(new HPS.Point(0, 0, 0));
            textKit.SetFont(stampViewModel.Font.Name);
            textKit.SetText(stampViewModel.Name);
            textKit.SetAlignment(HPS.Text.Alignment.Center);
            textKit.SetSize(MAX_SIZE, HPS.Text.SizeUnits.WorldSpace);

            _stampSegment = MarkupItemSegment.Subsegment();
            // The text is inserted into the window only so a shell can be built from its geometry,
            // then it is deleted. The shell in _stampSegment is what gets drawn.
            HPS.TextKey tempTextKey = graphicsView.WindowKey.InsertText(textKit);
            HPS.ShellKey shellKey = _stampSegment.InsertShellFromGeometry(tempTextKey);
            tempTextKey.Delete();
            shellKey.ShowPoints(out HPS.Point[] pointsBoundingBox);

            // Stamp height is 5% of the document height, taken from the drawn bounds or, when
            // there are none, from the default document size. A document 200 high gives 10.
            HPS.Point[] boundingBox = ((Graphics2DModel)graphicsView.GraphicsModel).GetBounds(false, null);
            float stampHeight = (boundingBox == null ? ((Graphics2DModel)graphicsView.GraphicsModel).DefaultDocumentSize.Height : Math.Abs(boundingBox[1].y - boundingBox[0].y)) * 0.05f;
            
            HPS.Point[] stampBox = new HPS.Point[] { HPS.Point.Origin(), HPS.Point.Origin() };
            BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(pointsBoundingBox, ref stampBox);

            // Scales the text box to that height: a text box 8 high gives 10 / 8 = 1.25.
            float scaleFactor = stampHeight / Math.Abs(stampBox[1].y - stampBox[0].y);

            HPS.Point center = HPS.Point.Midpoint(stampBox[1], stampBox[0]);
            // The segment is first moved so the text centre sits at the origin, then scaled; the
            // zero Z scale flattens it.
            MarkupItemSegment.GetModellingMatrixControl().Translate(-center.x, -center.y, 0);
            MarkupItemSegment.GetModellingMatrixControl().Scale(scaleFactor, scaleFactor, 0);

            // For a 40 by 8 text box: halfWidth is 26, halfHeight 5.2, deltaY 2.6, arrowWidth 27.3
            // and arrowHeight 7.8. The outer rectangle is then 54.6 by 15.6 and the inner one 52
            // by 10.4.
            float halfWidth = Math.Abs(stampBox[1].x - stampBox[0].x) / 2 * RELATIVE_WIDTH_OFFSET;
            float halfHeight = Math.Abs(stampBox[1].y - stampBox[0].y) / 2 * RELATIVE_HEIGHT_OFFSET;
            float deltaY = halfHeight * HALF_HEIGHT_STEP;
            float arrowWidth = halfWidth + deltaY * EXTRA_ARROW_WIDTH_OFFSET;
            float arrowHeight = halfHeight + deltaY;

            // The first four points form the outer rectangle and the last four the inner one, both
            // counter-clockwise around the text centre.
            List<HPS.Point> stampShellPointList = new List<HPS.Point>();
            stampShellPointList.Add(new HPS.Point(-arrowWidth + center.x, -arrowHeight + center.y, 0));
            stampShellPointList.Add(new HPS.Point(arrowWidth + center.x, -arrowHeight + center.y, 0));
            stampShellPointList.Add(new HPS.Point(arrowWidth + center.x, arrowHeight + center.y, 0));
            stampShellPointList.Add(new HPS.Point(-arrowWidth + center.x, arrowHeight + center.y, 0));
            stampShellPointList.Add(new HPS.Point(-halfWidth + center.x, -halfHeight + center.y, 0));
            stampShellPointList.Add(new HPS.Point(halfWidth + center.x, -halfHeight + center.y, 0));
            stampShellPointList.Add(new HPS.Point(halfWidth + center.x, halfHeight + center.y, 0));
            stampShellPointList.Add(new HPS.Point(-halfWidth + center.x, halfHeight + center.y, 0));

            // A four-point outer face followed by a negative count, which makes the inner four
            // points a hole and gives a rectangular ring.
            int[] stampShellFaceList = new int[] { 4, 0, 1, 2, 3, -4, 4, 5, 6, 7 };
            HPS.ShellKit stampShellKit = new HPS.ShellKit();
            stampShellKit.SetPoints(stampShellPointList.ToArray());
            stampShellKit.SetFacelist(stampShellFaceList);
            _boundingSegment = MarkupItemSegment.Subsegment();
            _boundingSegment.InsertShell(stampShellKit);
            _boundingSegment.GetSelectabilityControl().SetFaces(HPS.Selectability.Value.On);

            // The click shell repeats the inner rectangle, so clicks inside the frame, over the
            // text, hit the stamp.
            List<HPS.Point> clickShellPointList = new List<HPS.Point>();
            clickShellPointList.Add(new HPS.Point(-halfWidth + center.x, -halfHeight + center.y, 0));
            clickShellPointList.Add(new HPS.Point(halfWidth + center.x, -halfHeight + center.y, 0));
            clickShellPointList.Add(new HPS.Point(halfWidth + center.x, halfHeight + center.y, 0));
            clickShellPointList.Add(new HPS.Point(-halfWidth + center.x, halfHeight + center.y, 0));

            int[] clickShellFaceList = new int[] { 4, 0, 1, 2, 3 };
            HPS.ShellKit clickShell = new HPS.ShellKit();
            clickShell.SetPoints(clickShellPointList.ToArray());
            clickShell.SetFacelist(clickShellFaceList);
            _stampClickSegment = MarkupItemSegment.Subsegment();
            _stampClickSegment.InsertShell(clickShell);
            _stampClickSegment.GetVisibilityControl().SetFaces(false);

            // Applies the visible state, which also enables picking on the click shell.
            SetVisible(true);
        }

        public override void Dispose()
        {
            _boundingSegment.Dispose();
            _stampClickSegment.Dispose();
            base.Dispose();
        }

        public StampGraphicModel(HPS.SegmentKey markupSegment, GraphicsModel graphicsModel) : base(markupSegment)
        {
            _graphicsModel = graphicsModel;

        }
    }
}
