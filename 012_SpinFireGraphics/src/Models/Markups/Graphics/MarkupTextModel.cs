/*
 * Draws a text markup as a padded box in the HPS segment tree. The box holds rich text, a
 * background polygon, an optional icon, two outline polylines, and an optional comment triangle in
 * a sibling segment. The constructor creates the box and indicator segments and the rich-text
 * graphic. DrawBoxedText must then run once to create the text, background, icon and outline
 * subsegments. After that, RedrawBox or ViewSizeChanged can rebuild the geometry. Colour setters
 * and highlight overrides only re-apply materials, and the outline shades are always derived from
 * the background colour. Dispose releases geometry keys before their segments.
 */
using System;
using System.Windows;
using System.Windows.Media;
using HPS;
using SpinFire.Common.Models;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class MarkupTextModel : MarkupGraphicItemModel
    {
        #region PrivateMembers

        private readonly GraphicsModel parentGraphicsModel;
        /// <summary>
        /// True only for 3D documents not drawn in the window-space overlay. It decides whether the
        /// box ignores camera transforms and which corner carries the comment triangle.
        /// </summary>
        private readonly bool isModelSpaceText;

        /// <summary>
        /// This is what the rich-text graphic shows: markupText, plus a trailing caret while
        /// editing. DrawBox counts its lines to compute the padding.
        /// </summary>
        private string DisplayedText { get { return richTextGraphic.Text; } set { richTextGraphic.Text = value; } }
        private readonly MarkupGraphicsModel parentMarkupGraphicsModel;

        /// <summary>
        /// Segment tree: boxSegment and commentIndicatorSegment are children of MarkupItemSegment.
        /// textSegment, backgroundSegment and both outline segments are children of boxSegment.
        /// iconSegment is a child of backgroundSegment.
        /// </summary>
        private SegmentKey boxSegment;
        private SegmentKey textSegment;
        private SegmentKey backgroundSegment;
        private SegmentKey commentIndicatorSegment;
        private SegmentKey iconSegment;
        private SegmentKey lightOutlineSegment;
        private SegmentKey darkOutlineSegment;
        private PolygonKey backgroundPolygon;
        private PolygonKey commentIndicatorPolygon;
        private LineKey lightOutline;
        private LineKey darkOutline;

        /// <summary>
        /// The raw text, without the editing caret.
        /// </summary>
        private string markupText;
        private RichTextGraphicModel richTextGraphic;
        private bool isEditing;

        private RGBAColor textRgbaColor;
        private RGBAColor backgroundRgbaColor;
        /// <summary>
        /// Pale and dark are computed from backgroundRgbaColor by CalculateOutlineColors. They are
        /// the outline colours whenever no highlight is active.
        /// </summary>
        private RGBAColor paleColor;
        private RGBAColor darkColor;
        private RGBAColor dragHighlightColor;

        private IconModel iconModel;
        /// <summary>
        /// Tip of the comment triangle in box-local units, set by DrawBox and read by
        /// GetBottomRightCorner.
        /// </summary>
        private HPS.Point commentIndicatorTip;

        /// <summary>
        /// Box extents in box-local units, including the outline offset.
        /// </summary>
        private Bounds2D textBoxBounds;
        private bool hasComments;
        #endregion

        #region PublicMembers

        #region Properties

        /// <summary>
        /// A real change rebuilds the displayed text so the caret appears or disappears; setting
        /// the same value does nothing.
        /// </summary>
        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                if (isEditing != value)
                {
                    isEditing = value;
                    UpdateDisplayedText();
                }
            }
        }
        
        /// <summary>
        /// Drag highlighting takes priority over normal highlighting, which takes priority over the
        /// shade derived from the background.
        /// </summary>
        private RGBAColor LightOutlineColor { get { if (IsHighlightedForDragging) return dragHighlightColor; return IsHighlighted ? parentGraphicsModel.HighlightColor.RGBAColorFromColor() : paleColor; } }
        private RGBAColor DarkOutlineColor { get { if (IsHighlightedForDragging) return dragHighlightColor; return IsHighlighted ? parentGraphicsModel.HighlightColor.RGBAColorFromColor() : darkColor; } }

        internal Bounds2D TextBoxBounds { get { return textBoxBounds; } private set { textBoxBounds = value; } }

        public bool HasComments { get { return hasComments; } set { hasComments = value; } }

        /// <summary>
        /// Assigning null disposes the current icon before clearing it. Assigning null when there
        /// is no icon stops at the equality check, so Dispose is never called on null. A non-null
        /// value just replaces the reference.
        /// </summary>
        public IconModel IconModel { get { return iconModel; } set { if (iconModel == value) return; if (value == null) { iconModel.Dispose(); iconModel = null; } else iconModel = value; } }

        /// <summary>
        /// Converts the rich-text end-character rectangle from text object space to pixels.
        /// </summary>
        public Rect EndCharacterRect { get { return TransformToPixels(richTextGraphic.EndCharacterRect); } }

        #endregion

        #region ~HPSFunctions~

        /// <summary>
        /// The path lists segments innermost first: text, box, markup item, then the parent's path.
        /// This lets ComputeTransform include every level's transform.
        /// </summary>
        private KeyPath GetTextKeyPath()
        {
            KeyPath path = new KeyPath();
            path.PushBack(textSegment).PushBack(boxSegment).PushBack(MarkupItemSegment).PushBack(parentMarkupGraphicsModel.KeyPath);
            return path;
        }

        #endregion

        private Rect TransformToPixels(Rect rect)
        {
            MatrixKit matrix;
            GetTextKeyPath().ComputeTransform(Coordinate.Space.Object, Coordinate.Space.Pixels, out matrix);
            // Left is paired with Bottom and Right with Top. The WPF Rect built from two points
            // then spans whichever corners result after the transform.
            HPS.Point topLeft = new HPS.Point((float)rect.Left, (float)rect.Bottom, 0f);
            HPS.Point bottomRight = new HPS.Point((float)rect.Right, (float)rect.Top, 0f);
            topLeft = matrix.Transform(topLeft);
            bottomRight = matrix.Transform(bottomRight);
            return new Rect(new System.Windows.Point(topLeft.x, topLeft.y), new System.Windows.Point(bottomRight.x, bottomRight.y));
        }


        /// <summary>
        /// Only a changed string rebuilds the displayed text. Box geometry is rebuilt only by
        /// DrawBox, which is reached through DrawBoxedText, RedrawBox or ViewSizeChanged.
        /// </summary>
        public void SetMarkupText(string text)
        {
            if (markupText != text)
            {
                markupText = text;
                UpdateDisplayedText();
            }
        }

        public void SetTextFont(FontModel font)
        {
            richTextGraphic.Font = font;
        }

        public void SetTextColor(Color color)
        {
            // The text segment is updated only when SetColorValue returns true.
            if (textRgbaColor.SetColorValue(color))
                ApplyTextColor();
        }

        public void SetTextBackgroundColor(Color color)
        {
            // The outline shades are recomputed from the new background before both colours are
            // applied, because both outlines derive from it.
            if (backgroundRgbaColor.SetColorValue(color))
            {
                CalculateOutlineColors();
                ApplyBackgroundColor();
                ApplyOutlineColors();
            }
        }

        public void SetForcedUnderline(bool isForcedUnderline)
        {
            richTextGraphic.IsForcedUnderline = isForcedUnderline;
        }

        /// <summary>
        /// Example: with text "Note" while editing, the graphic shows "Note|".
        /// </summary>
        private void UpdateDisplayedText()
        {
            DisplayedText = markupText + (isEditing ? "|" : string.Empty);
        }


        /// <summary>
        /// The outline getters read IsHighlighted, so re-applying the materials is enough to switch
        /// colours.
        /// </summary>
        protected override void Highlight()
        {
            ApplyBackgroundColor();
            ApplyOutlineColors();
        }

        protected override void Unhighlight()
        {
            ApplyBackgroundColor();
            ApplyOutlineColors();
        }

        protected override void HighlightForDragging()
        {
            ApplyOutlineColors();
        }

        protected override void UnhighlightForDragging()
        {
            ApplyOutlineColors();
        }

        protected override void SetVisible(bool isVisible)
        {
            // Lines, faces and text are switched together on the whole markup item segment, which
            // contains both the box and the comment indicator.
            if (isVisible)
                MarkupItemSegment.GetVisibilityControl().SetLines(true).SetFaces(true).SetText(true);
            else
                MarkupItemSegment.GetVisibilityControl().SetLines(false).SetFaces(false).SetText(false);
        }

        #region GraphicsViewModel

        /// <summary>
        /// Rebuilds the box around the current text size. Padding is half the text height divided
        /// by the line count, and it is added to each half-extent. Example: text 100 wide and 40
        /// high on two lines gives halfHeight 20 and padding 10, so the box half-size is 60 by 30.
        /// </summary>
        private void DrawBox(GraphicsView graphicsView)
        {
            // In 3D documents nothing is drawn until the view has a ViewRectangle.
            if (graphicsView.GraphicsModel.Type == DocumentType.Document3D && graphicsView.ViewRectangle == null)
                return;
            var halfWidth = richTextGraphic.Width / 2.0f;
            var halfHeight = richTextGraphic.Height / 2.0f;
            int lines = 1;
            if (DisplayedText != null)
                lines = DisplayedText.Split('\n').Length;
            var padding = halfHeight / lines;
            halfWidth += padding;
            halfHeight += padding;
            // With an icon, halfWidth grows by half of (icon width + padding). The icon's right
            // edge sits padding/2 inside the box edge, and the text shifts left by the same half.
            // Example: halfWidth 60, padding 10 and a 20-wide icon give halfWidth 75, the icon
            // spanning 50 to 70, and the text moved by -15.
            if (iconModel != null)
            {
                // The first pass draws the icon into iconSegment; later passes only refresh its
                // size for the view.
                if (iconModel.IconHasBeenDrawn)
                    iconModel.UpdateActualSize(graphicsView);
                else
                    iconModel.DrawIcon(graphicsView, iconSegment);
                halfWidth += (iconModel.ActualWidth + padding) / 2.0f;
                iconSegment.SetModellingMatrix(MatrixKit.GetDefault().Translate(halfWidth - iconModel.ActualWidth - (padding / 2.0f), -iconModel.ActualHeight / 2.0f, 0.0f));
                textSegment.SetModellingMatrix(MatrixKit.GetDefault().Translate(-(iconModel.ActualWidth + padding) / 2.0f, 0.0f, 0.0f));
            }
            else
            {
                // Without an icon, the text matrix is reset so an earlier icon shift does not
                // remain.
                textSegment.SetModellingMatrix(MatrixKit.GetDefault());
            }
            // Corner order is top-right, bottom-right, bottom-left, top-left. The triangle,
            // outline and bounds code below index the corners by this order.
            var points = new[]
            {
                new HPS.Point(halfWidth, halfHeight, 0.0f),
                new HPS.Point(halfWidth, -halfHeight, 0.0f),
                new HPS.Point(-halfWidth, -halfHeight, 0.0f),
                new HPS.Point(-halfWidth, halfHeight, 0.0f)
            };
            backgroundPolygon = backgroundSegment.InsertPolygon(points);
            if (HasComments)
            {
                // The triangle starts as three copies of one corner: bottom-right for model-space
                // text, bottom-left otherwise. Point 2 moves up by padding and point 0 moves
                // inward by padding. Point 1 stays on the corner and becomes the tip.
                var triangle = isModelSpaceText ? new[] { points[1], points[1], points[1] } : new[] { points[2], points[2], points[2] };
                triangle[2].y += padding;
                triangle[0].x = isModelSpaceText ? triangle[2].x - padding : triangle[2].x + padding;
                commentIndicatorPolygon = commentIndicatorSegment.InsertPolygon(triangle);
                commentIndicatorTip = triangle[1];
            }
            // Outline corners move outward by 2% of the padding, so the lines sit just outside the
            // background; with padding 10 the offset is 0.2.
            var outlinePadding = padding * 0.02f;
            points[0].x += outlinePadding;
            points[0].y += outlinePadding;
            points[1].x += outlinePadding;
            points[1].y -= outlinePadding;
            points[2].x -= outlinePadding;
            points[2].y -= outlinePadding;
            points[3].x -= outlinePadding;
            points[3].y += outlinePadding;

            // Bounds use the pushed-out bottom-left and top-right corners, so they include the
            // outline offset.
            var lowerLeft = points[2].ToPoint2D();
            var upperRight = points[0].ToPoint2D();
            TextBoxBounds = new Bounds2D(ref lowerLeft, ref upperRight);
            // Only 3D documents get outline lines; other documents return once the bounds are set.
            if (parentGraphicsModel.Type != DocumentType.Document3D)
                return;
            // The light line covers the top and right edges, and the dark line covers the bottom
            // and left edges, splitting the frame into two shades.
            var outlineBottomLeft = new[] { points[3], points[0], points[1] };
            lightOutline = lightOutlineSegment.InsertLine(outlineBottomLeft);
            var outlineTopRight = new[] { points[1], points[2], points[3] };
            darkOutline = darkOutlineSegment.InsertLine(outlineTopRight);
        }


        #endregion

        private void ApplyTextColor()
        {
            textSegment.GetMaterialMappingControl().SetTextColor(textRgbaColor);
        }

        private void ApplyBackgroundColor()
        {
            backgroundSegment.GetMaterialMappingControl().SetFaceColor(backgroundRgbaColor);
        }

        private void CalculateOutlineColors()
        {
            ColorUtilities.CalculatePaleColor(backgroundRgbaColor, out paleColor);
            ColorUtilities.CalculateDarkColor(backgroundRgbaColor, out darkColor);
        }

        private void ApplyOutlineColors()
        {
            lightOutlineSegment.GetMaterialMappingControl().SetLineColor(LightOutlineColor);
            darkOutlineSegment.GetMaterialMappingControl().SetLineColor(DarkOutlineColor);
        }

        /// <summary>
        /// Uses the markup segment's depth range only when ShowDepthRange reports one. The text
        /// segment is then placed a tiny step below the near value; otherwise nothing changes.
        /// </summary>
        public override void SetDepthRange()
        {
            float near, far;
            var shouldSetZDepth = parentMarkupGraphicsModel.MarkupSegment.GetDrawingAttributeControl().ShowDepthRange(out near, out far);
            if (!shouldSetZDepth)
                return;
            textSegment.SetZDepth(near - 0.0000005f);
        }

        public override void UnsetDepthRange()
        {
            textSegment.GetDrawingAttributeControl().UnsetDepthRange();
        }

        /// <summary>
        /// The null-conditional call means only MarkupTextData gets defaults from the document's
        /// label and markup settings; other data is left untouched.
        /// </summary>
        public static void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
        {
            var markupTextData = markupData as MarkupTextData;
            markupTextData?.Initialize(graphicsModel.LabelsTextFont.FontData, graphicsModel.LabelsTextColor,
                graphicsModel.LabelsBackgroundColor, graphicsModel.MarkupLineColor, graphicsModel.MarkupArrowColor);
        }

        /// <summary>
        /// Must run once after construction. It creates the subsegments that the Apply methods,
        /// RedrawBox and Dispose rely on. The text is drawn before DrawBox, which sizes the box
        /// from the graphic's width and height.
        /// </summary>
        public void DrawBoxedText(GraphicsView graphicsView)
        {
            textSegment = boxSegment.Subsegment();
            textSegment.GetTextAttributeControl().SetAlignment(Text.Alignment.BottomLeft);
            ApplyTextColor();
            backgroundSegment = boxSegment.Subsegment();
            ApplyBackgroundColor();
            iconSegment = backgroundSegment.Subsegment();
            lightOutlineSegment = boxSegment.Subsegment();
            // The outline segments are not selectable, so picking hits the text or background
            // instead.
            lightOutlineSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            darkOutlineSegment = boxSegment.Subsegment();
            darkOutlineSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            ApplyOutlineColors();
            richTextGraphic.Draw(graphicsView, textSegment);
            DrawBox(graphicsView);
        }

        /// <summary>
        /// Deletes the old polygon, outline and triangle keys before resizing and redrawing, so
        /// repeated calls do not stack geometry; the segments themselves are kept.
        /// </summary>
        public void RedrawBox(GraphicsView graphicsView)
        {
            MarkupGraphicItemModel.DisposeKeySafely(ref backgroundPolygon);
            MarkupGraphicItemModel.DisposeKeySafely(ref lightOutline);
            MarkupGraphicItemModel.DisposeKeySafely(ref darkOutline);
            MarkupGraphicItemModel.DisposeKeySafely(ref commentIndicatorPolygon);
            richTextGraphic.Resize();
            DrawBox(graphicsView);
        }

        /// <summary>
        /// Transforms the comment triangle's tip from the indicator segment's space to pixels. The
        /// tip is the box's bottom-right corner for model-space text and the bottom-left corner
        /// otherwise.
        /// </summary>
        public HPS.Point GetBottomRightCorner()
        {
            MatrixKit matrix;
            KeyPath path = new KeyPath();
            path.PushBack(commentIndicatorSegment).PushBack(MarkupItemSegment).PushBack(parentMarkupGraphicsModel.KeyPath);
            path.ComputeTransform(Coordinate.Space.Object, Coordinate.Space.Pixels, out matrix);
            HPS.Point point = new HPS.Point(commentIndicatorTip.x, commentIndicatorTip.y, commentIndicatorTip.z);
            point = matrix.Transform(point);
            return point;
        }

        public override void ViewSizeChanged(GraphicsView graphicsView)
        {
            RedrawBox(graphicsView);
        }

        /// <summary>
        /// Setting IconModel to null disposes the icon. Keys are released before their segments and
        /// children before parents, so boxSegment goes last.
        /// </summary>
        public override void Dispose()
        {
            IconModel = null;
            MarkupGraphicItemModel.DisposeKeySafely(ref backgroundPolygon);
            MarkupGraphicItemModel.DisposeKeySafely(ref iconSegment);
            MarkupGraphicItemModel.DisposeKeySafely(ref backgroundSegment);
            MarkupGraphicItemModel.DisposeKeySafely(ref commentIndicatorPolygon);
            MarkupGraphicItemModel.DisposeKeySafely(ref commentIndicatorSegment);
            MarkupGraphicItemModel.DisposeKeySafely(ref lightOutline);
            MarkupGraphicItemModel.DisposeKeySafely(ref lightOutlineSegment);
            MarkupGraphicItemModel.DisposeKeySafely(ref darkOutline);
            MarkupGraphicItemModel.DisposeKeySafely(ref darkOutlineSegment);
            MarkupGraphicItemModel.DisposeKeySafely(ref textSegment);
            MarkupGraphicItemModel.DisposeKeySafely(ref boxSegment);

            base.Dispose();
        }

        #endregion

        #region Constructor

        public MarkupTextModel(MarkupGraphicsModel markupGraphicsModel, string text, FontModel textFont,
            Color textColor, Color textBackgroundColor, GraphicsModel graphicsModel, bool drawInWindowSpaceOverlay = false)
            : base(markupGraphicsModel.MarkupSegment)
        {
            parentMarkupGraphicsModel = markupGraphicsModel;
            parentGraphicsModel = graphicsModel;
            // The overlay flag makes the text screen-facing even in a 3D document.
            isModelSpaceText = graphicsModel.Type == DocumentType.Document3D && !drawInWindowSpaceOverlay;

            // Lights and post-process effects are turned off for the whole markup item.
            MarkupItemSegment.GetVisibilityControl().SetLights(false);
            MarkupItemSegment.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);
            boxSegment = MarkupItemSegment.Subsegment();
            commentIndicatorSegment = MarkupItemSegment.Subsegment();
            // Screen-facing boxes mask camera rotation, scale and perspective scale, as well as
            // modelling rotation. This keeps their on-screen orientation and size fixed.
            if (!isModelSpaceText)
            {
                boxSegment.GetTransformMaskControl().SetCameraRotation(true).SetCameraScale(true).SetCameraPerspectiveScale(true).SetModellingMatrixRotation(true);
                commentIndicatorSegment.GetTransformMaskControl().SetCameraRotation(true).SetCameraScale(true).SetCameraPerspectiveScale(true).SetModellingMatrixRotation(true);
            }
            // The overlay additionally masks modelling-matrix scale.
            if (drawInWindowSpaceOverlay)
            {
                boxSegment.GetTransformMaskControl().SetModellingMatrixScale(true);
                commentIndicatorSegment.GetTransformMaskControl().SetModellingMatrixScale(true);
            }
            markupText = text;
            // The rich-text graphic is created here, but it is not drawn until DrawBoxedText.
            richTextGraphic = RichTextGraphicModel.CreateRichTextGraphicModel(graphicsModel, text, true, textFont, isModelSpaceText);
            textRgbaColor = textColor.RGBAColorFromColor();
            backgroundRgbaColor = textBackgroundColor.RGBAColorFromColor();
            dragHighlightColor = new RGBAColor(1.0f, 0.0f, 0.0f);

            isEditing = false;
            CalculateOutlineColors();
            commentIndicatorSegment.GetMaterialMappingControl().SetFaceColor(parentGraphicsModel.HighlightColor.RGBAColorFromColor(0.8f));
            commentIndicatorPolygon = null;

            HasComments = false;
        }

        #endregion
    }
}
