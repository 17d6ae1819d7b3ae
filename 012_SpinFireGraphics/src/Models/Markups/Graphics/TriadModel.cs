/*
 * Draws a coordinate triad under a markup segment. It has three coloured axes, each a line from
 * the origin plus a cone, and X/Y/Z labels drawn twice at the same points: a 10-point black set
 * and a 9-point white set. A two-marker dot marks the origin. The constructor builds everything
 * through Initialize. Highlight state switches line weight, scale, camera-scale masking and label
 * visibility, and single axes can be emphasized on top of that. Dispose deletes every key created
 * here before calling the base.
 */
using System;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class TriadModel : MarkupGraphicItemModel
    {
        private SegmentKey xAxisSegment, yAxisSegment, zAxisSegment, labelOutlineSegment, labelSegment, originOuterSegment, originInnerSegment;
        private LineKey xAxisLine, yAxisLine, zAxisLine;
        private CylinderKey xAxisArrow, yAxisArrow, zAxisArrow;
        private TextKey xLabelOutline, yLabelOutline, zLabelOutline, xLabel, yLabel, zLabel;
        private MarkerKey originOuterMarker, originInnerMarker;

        private float lineWeight;

        /// <summary>
        /// Unhighlight runs after the first visibility call and before any drawing. It sets
        /// lineWeight to 1.5, sets camera-scale masking back to false, and hides text, so the
        /// labels start hidden.
        /// </summary>
        private static void Initialize(TriadModel triad, float sizeRatio)
        {
            triad.MarkupItemSegment.GetTransformMaskControl().SetCameraScale(true);
            triad.MarkupItemSegment.GetVisibilityControl().SetLines(true).SetFaces(true).SetText(true).SetMarkers(true).SetCuttingSections(false);
            triad.MarkupItemSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            triad.Unhighlight();
            triad.DrawAxis(Axis.XAxis, out triad.xAxisSegment, out triad.xAxisLine, out triad.xAxisArrow, sizeRatio);
            triad.DrawAxis(Axis.YAxis, out triad.yAxisSegment, out triad.yAxisLine, out triad.yAxisArrow, sizeRatio);
            triad.DrawAxis(Axis.ZAxis, out triad.zAxisSegment, out triad.zAxisLine, out triad.zAxisArrow, sizeRatio);
            triad.DrawLabels(sizeRatio);
            triad.DrawOrigin();
        }

        /// <summary>
        /// Each axis segment carries user data: index 0 marks it as a coordinate-system axis, and
        /// index 1 names the axis. The line runs from the origin to 8×sizeRatio, and a cone
        /// continues to 12×sizeRatio with base radius sizeRatio and tip radius 0. Example:
        /// sizeRatio 2 puts the line end at 16 and the tip at 24.
        /// </summary>
        private void DrawAxis(Axis axis, out SegmentKey axisSegment, out LineKey axisLine, out CylinderKey axisArrow, float sizeRatio)
        {
            axisSegment = MarkupItemSegment.Subsegment();
            axisSegment.SetUserData(new IntPtr(0), MarkupUtilities.CoordinateSystemAxisSignature);
            Point point1, point2;
            RGBAColor axisColor;
            switch (axis)
            {
                case Axis.XAxis:
                    point1 = new Point(8f * sizeRatio, 0, 0);
                    point2 = new Point(12f * sizeRatio, 0, 0);
                    axisColor = ColorUtilities.RGBA.AxisTriadRed;
                    axisSegment.SetUserData(new IntPtr(1), MarkupUtilities.XSignature);
                    break;
                case Axis.YAxis:
                    point1 = new Point(0, 8f * sizeRatio, 0);
                    point2 = new Point(0, 12f * sizeRatio, 0);
                    axisColor = ColorUtilities.RGBA.AxisTriadGreen;
                    axisSegment.SetUserData(new IntPtr(1), MarkupUtilities.YSignature);
                    break;
                // Any value other than X or Y draws the Z axis.
                default:
                    point1 = new Point(0, 0, 8f * sizeRatio);
                    point2 = new Point(0, 0, 12f * sizeRatio);
                    axisColor = ColorUtilities.RGBA.AxisTriadBlue;
                    axisSegment.SetUserData(new IntPtr(1), MarkupUtilities.ZSignature);
                    break;
            }
            // The axis colour is used for both the cone faces and the line.
            axisSegment.GetMaterialMappingControl().SetFaceColor(axisColor).SetTextColor(ColorUtilities.RGBA.Black).SetLineColor(axisColor);
            var points = new[] { new Point(0, 0, 0), point1 };
            axisLine = axisSegment.InsertLine(points[0], points[1]);
            // The points array is reused for the cone's base and tip.
            points[0] = point1;
            points[1] = point2;
            var radii = new[] { 1.0f * sizeRatio, 0 };
            axisArrow = axisSegment.InsertCylinder(points, radii);
        }

        /// <summary>
        /// Labels sit at 11×sizeRatio along each axis, inside the cone's span from 8 to 12.
        /// </summary>
        private void DrawLabels(float sizeRatio)
        {
            labelOutlineSegment = MarkupItemSegment.Subsegment();
            labelSegment = MarkupItemSegment.Subsegment();
            var attr = new TextAttributeKit();
            Point xPoint = new Point(11f * sizeRatio, 0f, 0f);
            Point yPoint = new Point(0f, 11f * sizeRatio, 0f);
            Point zPoint = new Point(0f, 0f, 11f * sizeRatio);

            attr.SetSize(10, Text.SizeUnits.Points).SetFont("Arial");
            labelOutlineSegment.SetTextAttribute(attr);
            labelOutlineSegment.GetMaterialMappingControl().SetTextColor(ColorUtilities.RGBA.Black);
            xLabelOutline = labelOutlineSegment.InsertText(xPoint, "X");
            yLabelOutline = labelOutlineSegment.InsertText(yPoint, "Y");
            zLabelOutline = labelOutlineSegment.InsertText(zPoint, "Z");

            // The same kit is reused for the white set, shrunk to 9 points with bold cleared; the
            // font carries over.
            attr.SetSize(9, Text.SizeUnits.Points);
            attr.SetBold(false);
            labelSegment.SetTextAttribute(attr);
            labelSegment.GetMaterialMappingControl().SetTextColor(ColorUtilities.RGBA.White);
            xLabel = labelSegment.InsertText(xPoint, "X");
            yLabel = labelSegment.InsertText(yPoint, "Y");
            zLabel = labelSegment.InsertText(zPoint, "Z");
        }

        /// <summary>
        /// Draws a 5-point black solid circle at the origin. A child segment, which inherits the
        /// portfolio and symbol, draws a 3-point white circle on top, giving a ringed dot.
        /// </summary>
        private void DrawOrigin()
        {
            originOuterSegment = MarkupItemSegment.Subsegment();
            var solidCircle = GlyphKit.GetDefault(Glyph.Default.SolidCircle);
            var markerPortfolio = Database.CreatePortfolio();
            markerPortfolio.DefineGlyph("SolidCircle", solidCircle);
            originOuterSegment.GetPortfolioControl().Push(markerPortfolio);
            originOuterSegment.GetMarkerAttributeControl().SetSymbol("SolidCircle");
            originOuterSegment.GetMarkerAttributeControl().SetSize(5, Marker.SizeUnits.Points);
            originOuterSegment.GetMaterialMappingControl().SetMarkerColor(ColorUtilities.RGBA.Black);
            originOuterMarker = originOuterSegment.InsertMarker(new Point(0f, 0f, 0f));
            originInnerSegment = originOuterSegment.Subsegment();
            originInnerSegment.GetMarkerAttributeControl().SetSize(3, Marker.SizeUnits.Points);
            originInnerSegment.GetMaterialMappingControl().SetMarkerColor(ColorUtilities.RGBA.White);
            originInnerMarker = originInnerSegment.InsertMarker(new Point(0f, 0f, 0f));

        }

        /// <summary>
        /// Gives the label outlines, the labels and the origin dot fixed z depths, and confines the
        /// whole item to the 0.0032 to 0.0034 depth range.
        /// </summary>
        public override void SetDepthRange()
        {
            labelOutlineSegment.SetZDepth(0.0034f);
            labelSegment.SetZDepth(0.0032f);
            originOuterSegment.SetZDepth(0.0032f);
            MarkupItemSegment.GetDrawingAttributeControl().SetDepthRange(0.0032f, 0.0034f);
        }

        public override void UnsetDepthRange()
        {
            labelOutlineSegment.UnsetZDepth();
            labelSegment.UnsetZDepth();
            originOuterSegment.UnsetZDepth();
            MarkupItemSegment.GetDrawingAttributeControl().UnsetDepthRange();
        }

        /// <summary>
        /// Any axis other than X or Y maps to the Z segment, matching DrawAxis.
        /// </summary>
        private SegmentKey GetAxisSegment(Axis axis)
        {
            switch (axis)
            {
                case Axis.XAxis: return xAxisSegment;
                case Axis.YAxis: return yAxisSegment;
                default: return zAxisSegment;
            }
        }

        /// <summary>
        /// Removing the per-axis weight and matrix lets the axis fall back to the item-level
        /// values.
        /// </summary>
        public void UnhighlightAxis(Axis axisDirection)
        {
            var axisSegment = GetAxisSegment(axisDirection);
            axisSegment.GetLineAttributeControl().UnsetWeight();
            axisSegment.UnsetModellingMatrix();
        }

        /// <summary>
        /// Doubles the current item weight, giving 3.0 when unhighlighted or 6.0 when highlighted,
        /// and scales the axis by 1.2 about the origin. The weight is copied now, so a later
        /// Highlight or Unhighlight does not update it.
        /// </summary>
        public void HighlightAxis(Axis axisDirection)
        {
            var axisSegment = GetAxisSegment(axisDirection);
            axisSegment.GetLineAttributeControl().SetWeight(lineWeight * 2.0f);
            axisSegment.SetModellingMatrix(MatrixKit.GetDefault().Scale(1.2f, 1.2f, 1.2f));
        }

        /// <summary>
        /// Restores weight 1.5 and the identity matrix, unmasks camera scale, and hides the labels.
        /// </summary>
        protected override void Unhighlight()
        {
            lineWeight = 1.5f;
            MarkupItemSegment.GetLineAttributeControl().SetWeight(lineWeight);
            MarkupItemSegment.SetModellingMatrix(MatrixKit.GetDefault());
            MarkupItemSegment.GetTransformMaskControl().SetCameraScale(false);
            MarkupItemSegment.GetVisibilityControl().SetText(false);
        }

        /// <summary>
        /// Raises the weight to 3 and shrinks the item to 1/45 while masking camera scale. The
        /// labels are shown only if the item is visible.
        /// </summary>
        protected override void Highlight()
        {
            lineWeight = 3.0f;
            MarkupItemSegment.GetLineAttributeControl().SetWeight(lineWeight);
            MarkupItemSegment.SetModellingMatrix(MatrixKit.GetDefault().Scale(1 / 45.0f, 1 / 45.0f, 1 / 45.0f));
            MarkupItemSegment.GetTransformMaskControl().SetCameraScale(true);
            MarkupItemSegment.GetVisibilityControl().SetText(IsVisible);
        }

        protected override void SetVisible(bool isVisible)
        {
            // When shown, label visibility follows IsHighlighted, so labels stay tied to the
            // highlight state.
            if (isVisible)
                MarkupItemSegment.GetVisibilityControl().SetLines(true).SetFaces(true).SetText(IsHighlighted).SetMarkers(true);
            else
                MarkupItemSegment.GetVisibilityControl().SetEverything(false);
        }

        /// <summary>
        /// Deletes each geometry key before its segment, and the inner origin segment before the
        /// outer one.
        /// </summary>
        public override void Dispose()
        {
            originInnerMarker.Delete();
            originInnerSegment.Delete();
            originOuterMarker.Delete();
            originOuterSegment.Delete();
            xLabel.Delete();
            yLabel.Delete();
            zLabel.Delete();
            labelSegment.Delete();
            xLabelOutline.Delete();
            yLabelOutline.Delete();
            zLabelOutline.Delete();
            labelOutlineSegment.Delete();
            xAxisLine.Delete();
            xAxisArrow.Delete();
            xAxisSegment.Delete();
            yAxisLine.Delete();
            yAxisArrow.Delete();
            yAxisSegment.Delete();
            zAxisLine.Delete();
            zAxisArrow.Delete();
            zAxisSegment.Delete();

            base.Dispose();
        }

        public TriadModel(SegmentKey markupSegment, float triadSizeRatio)
            : base(markupSegment)
        {
            Initialize(this, triadSizeRatio);
        }
    }
}
