using Caliburn.Micro;
using HPS;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.IO.Options.Visualization;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Widgets
{
    /// <summary>
    /// Model for calibration display information.
    /// </summary>
    public class CalibrationDisplayModel : WidgetModel, IHandle<UpdateLanguageMessage>
    {
        #region Private fields

        /// <summary>
        /// HOOPS scene graph root segment
        /// </summary>
        private readonly SegmentKey _rootSegment;

        /// <summary>
        /// Segment in which background attributes for box are stored
        /// </summary>
        private readonly SegmentKey _boxAttributesSegment;

        /// <summary>
        /// Polygon key for display background
        /// </summary>
        private readonly PolygonKey _backgroundPolygon;

        /// <summary>
        /// Segment in which calibration display text is displayed
        /// </summary>
        private readonly SegmentKey _labelSegment;

        /// <summary>
        /// Calibration display text key within the label segment
        /// </summary>
        private TextKey _calibrationDisplayText;

        /// <summary>
        /// True when we are enabled
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Font size
        /// </summary>
        private const float FontSize = 12.0f;

        #endregion

        #region Protected fields

        /// <summary>
        /// Graphics3DView that we are modifying
        /// </summary>
        private readonly GraphicsView _graphicsView;

        /// <summary>
        /// Half height for background
        /// </summary>
        protected const float HalfHeight = 10.0f;

        /// <summary>
        /// Inset from border
        /// </summary>
        protected const float Inset = 5;

        /// <summary>
        /// Top margin
        /// </summary>
        protected const float TopMargin = 17.0f;

        /// <summary>
        /// Bottom margin
        /// </summary>
        protected const float BottomMargin = 21.0f;

        /// <summary>
        /// Gets the GraphicsView.
        /// </summary>
        protected GraphicsView GraphicsView => _graphicsView;

        #endregion

        /// <summary>
        /// Gets or sets the calibration display location.
        /// </summary>
        public WidgetLocation Location { get; set; }

        /// <summary>
        /// Gets or sets whether this is enabled to be displayed.
        /// </summary>
        public override bool Enabled
        {
            get => _enabled;
            set
            {
                // Only a real change touches the HOOPS visibility, so setting the same value again
                // does no scene work.
                if (value != _enabled)
                {
                    _enabled = value;

                    // Text, lines and faces are switched together; other geometry kinds stay
                    // hidden as set in the constructor.
                    _rootSegment.GetVisibilityControl().SetText(_enabled).SetLines(_enabled).SetFaces(_enabled);
                }
            }
        }

        /// <summary>
        /// Initializes a new calibration display model.
        /// </summary>
        public CalibrationDisplayModel(GraphicsView graphicsView)
        {
            _graphicsView = graphicsView;
            _enabled = false;

            _rootSegment = Database.CreateRootSegment();
            // Everything starts hidden so the box is not drawn until the calibration factor
            // differs from 1.
            _rootSegment.GetVisibilityControl().SetEverything(false);
            _rootSegment.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);
            _rootSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            // Window-space overlay coordinates run from -1 to 1 on both axes, which the placement
            // maths below relies on.
            GraphicsView.WindowSpaceOverlay.IncludeSegment(_rootSegment);

            // Placeholder square; DrawBackgroundPolygon replaces all four points on every update.
            var backgroundPoints = new Point[]
            {
                new Point(0.01f,0.01f), new Point(0.02f,0.01f), new Point(0.02f,0.02f), new Point(0.01f,0.02f),
            };

            _boxAttributesSegment = _rootSegment.Subsegment();
            // Black at 40% opacity gives the shaded box behind the white label.
            _boxAttributesSegment.GetMaterialMappingControl().SetFaceColor(new RGBAColor(0, 0, 0, 0.4f));
            _backgroundPolygon = _boxAttributesSegment.InsertPolygon(backgroundPoints);
            _labelSegment = _rootSegment.Subsegment();
            _labelSegment.GetTextAttributeControl().SetFont(ApplicationProperties.DefaultViewFont).SetAlignment(Text.Alignment.Center).SetSize(FontSize, Text.SizeUnits.Points);
            _labelSegment.GetMaterialMappingControl().SetTextColor(RGBAColor.White());

            // An empty text key is inserted so that later updates can always delete and reinsert
            // it without a null check.
            _calibrationDisplayText = _labelSegment.InsertText(Point.Zero(), string.Empty);

            // default initialize
            Enabled = false;
            Location = WidgetLocation.BottomLeft;
            GraphicsView.GraphicsModel.Events.Subscribe(this);
        }

        #region Protected methods

        /// <summary>
        /// Returns the width of the specified string in pixels.
        /// </summary>
        /// <param name="text">Text whose pixel size should be queried.</param>
        private static float TextWidth(string text) =>
            TextRenderer.MeasureText(text, new Font(ApplicationProperties.DefaultViewFont, FontSize)).Width;

        /// <summary>
        /// Updates the calibration display text to the specified lcoation (centered), font, and string.
        /// </summary>
        protected void UpdateCalibrationDisplayText(float px, float py, string text)
        {
            var middle = new Point(px, py, 0);

            // The text is replaced rather than edited, so the key field must be reassigned from
            // the new insert.
            _calibrationDisplayText.Delete();
            _calibrationDisplayText = _labelSegment.InsertText(middle, text);
        }

        /// <summary>
        /// Calculates the placement point and horizontal margins for the calibration display.
        /// </summary>
        /// <param name="pixels">Width of text in pixels.</param>
        /// <param name="pixelWidth"> The width of one pixel.</param>
        /// <param name="pixelHeight"> The height of one pixel.</param>
        /// <param name="halfWidth">Output parameter for half the width of the calibration display in local units.</param>
        /// <param name="halfHeight">Output parameter for half the height of the calibration display in local units.</param>
        /// <param name="horizontalMargin">Output parameter for the margin on the horizontal sides of the calibration display in local units.</param>
        /// <param name="topMargin">Output parameter for the top margin of the calibration display in local units.</param>
        /// <param name="bottomMargin">Output parameter for the bottom margin of the calibration display in local units.</param>
        /// <param name="px">Output parameter for the center position x-coordinate of the calibration display in local units.</param>
        /// <param name="py">Output parameter for the center position y-coordinate of the calibration display in local units.</param>
        protected void CalculatePlacementPointAndMargins(
            float pixels,
            float pixelWidth,
            float pixelHeight,
            out float halfWidth,
            out float halfHeight,
            out float horizontalMargin,
            out float topMargin,
            out float bottomMargin,
            out float px,
            out float py)
        {
            // Margins are first converted from pixels into window units; example: with a pixel
            // width of 0.002, a 100-pixel text gives halfWidth 0.1 and horizontalMargin 0.02.
            SetupHeightWidthAndMarginsInPixels(
                pixels,
                pixelWidth,
                pixelHeight,
                out halfWidth,
                out halfHeight,
                out horizontalMargin,
                out topMargin,
                out bottomMargin);

            SetupPlacementPointFromLocationAndMargins(
                halfWidth,
                horizontalMargin,
                2f * topMargin,
                bottomMargin,
                pixelWidth,
                pixelHeight,
                out px,
                out py);

            // After placement, the margins are shrunk by the inset so the drawn box is 5 pixels
            // tighter on each side than the space reserved for it.
            horizontalMargin -= Inset * pixelWidth;
            topMargin -= Inset * pixelHeight;
            bottomMargin -= Inset * pixelHeight;
            // The top is enlarged by half after the inset; example: 17 px becomes (17 - 5) * 1.5 =
            // 18 px above the centre.
            topMargin *= 1.5f;
        }
        /// <summary>
        /// Returns width, height, and margins in local coordinates.
        /// </summary>
        protected static void SetupHeightWidthAndMarginsInPixels(
            float pixels,
            float pixelWidth,
            float pixelHeight,
            out float halfWidth,
            out float halfHeight,
            out float horizontalMargin,
            out float topMargin,
            out float bottomMargin)
        {
            // pixels is a full text width, so half of it scaled by the pixel width gives half the
            // box width in window units.
            halfWidth = (pixels / 2f) * pixelWidth;
            halfHeight = HalfHeight * pixelHeight;
            // HalfHeight is scaled by the pixel width here, so the side margin is 10 pixels wide.
            horizontalMargin = HalfHeight * pixelWidth;
            topMargin = TopMargin * pixelHeight;
            bottomMargin = BottomMargin * pixelHeight;
        }

        /// <summary>
        /// Fills in the placement point parameters based upon the location property, half dimensions and margins. Output
        /// variables are in local coordinate space. Offsets the horizontal and bottom margin by the view's ruler dimensions 
        /// and converts to local coordinates.
        /// </summary>
        /// <remarks>
        /// This is important for aligning the top left widget view 3D correctly.
        /// </remarks>
        protected void SetupPlacementPointFromLocationAndMargins(
            float halfWidth,
            float horizontalMargin,
            float topMargin,
            float bottomMargin,
            float pixelWidth,
            float pixelHeight,
            out float px,
            out float py)
        {
            float rulerOffsetX = 0;
            float rulerOffsetY = 0;

            var rulersModel = GraphicsView.RulersModel;
            // When rulers are shown, 25 pixels are reserved on the left and top edges; bottom and
            // right positions get no ruler offset.
            if (rulersModel is { Enabled: true })
            {
                rulerOffsetX += 25f * pixelWidth;
                rulerOffsetY += 25f * pixelHeight;
            }
            
            float offsetX = 0;
            float offsetY = 0;
            // Print region offsets are skipped while a screenshot is being made, so the widget
            // hugs the real window edge.
            if (!GraphicsView.GraphicsModel.CreatingScreenshot)
            {
                GraphicsView.ComputePrintRegionOffsets(out offsetX, out offsetY);
            }

            px = 0;
            py = 0;
            // Right and top positions subtract from +1 and left and bottom add to -1, measuring
            // inward from each window edge.
            switch (Location)
            {
                case WidgetLocation.TopRight:
                    {
                        px = 1.0f - (halfWidth + horizontalMargin + offsetX);
                        py = 1.0f - (topMargin + rulerOffsetY + offsetY);
                        break;
                    }
                case WidgetLocation.TopLeft:
                    {
                        float tweakOffsetY = 0;
                        // In a 3D view whose view type label is shown, the top-left widget is
                        // pushed further down to clear that label.
                        if (GraphicsView is Graphics3DView graphics3DView &&
                            graphics3DView.IsViewTypeLabelVisible)
                        {
                            tweakOffsetY = (HalfHeight + Graphics3DView.DefaultViewLabelPosition.y) * pixelHeight;
                        }
                        px = -1.0f + (halfWidth + horizontalMargin + rulerOffsetX + offsetX);
                        py = 1.0f - (topMargin + rulerOffsetY + offsetY + tweakOffsetY);
                    }
                    break;
                case WidgetLocation.BottomLeft:
                    {
                        px = -1.0f + (halfWidth + horizontalMargin + rulerOffsetX + offsetX);
                        py = -1.0f + (bottomMargin + offsetY);
                        break;
                    }
                case WidgetLocation.BottomRight:
                    {
                        px = 1.0f - (halfWidth + horizontalMargin + offsetX);
                        py = -1.0f + (bottomMargin + offsetY);
                        break;
                    }
            }
        }

        /// <summary>
        /// Draws the background box around the calibration display using the specified dimension inputs.
        /// </summary>
        protected void DrawBackgroundPolygon(float px, float py, float halfWidth, float halfHeight, float horizontalMargin, float pixelWidth, float pixelHeight, float topMargin, float bottomMargin)
        {
            var backgroundPoints = new Point[]
            {
                new Point(px - halfWidth - horizontalMargin,py + topMargin), new Point(px - halfWidth - horizontalMargin,py - bottomMargin), new Point(px + halfWidth + horizontalMargin,py - bottomMargin), new Point(px + halfWidth + horizontalMargin,py + topMargin),
            };
            // All four points are replaced from index 0, keeping the polygon a rectangle around
            // (px, py).
            _backgroundPolygon.EditPointsByReplacement(0, backgroundPoints);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Updates the widget's visual properties.
        /// </summary>
        public override void UpdateProperties()
        {
            // A hidden widget skips layout entirely, so its geometry can be stale until it is
            // enabled again.
            if (!Enabled)
            {
                return;
            }

            float pixelWidth = GraphicsView.PixelWidth;
            float pixelHeight = GraphicsView.PixelHeight;

            // The resource lookup may return null, in which case the label has an empty name
            // before the colon; the trailing space widens the measured box slightly.
            string text = string.Format(
                "{0}: {1:0.###} ",
                System.Windows.Application.Current.TryFindResource("CalibrationFactor"),
                GraphicsView.GraphicsModel.CalibrationFactor);
            // The box width is measured with WinForms in the same font and size as the HOOPS label
            // so the two match.
            float pixels = TextWidth(text);

            CalculatePlacementPointAndMargins(
                pixels,
                pixelWidth,
                pixelHeight,
                out float halfWidth,
                out float halfHeight,
                out float horizontalMargin,
                out float topMargin,
                out float bottomMargin,
                out float px,
                out float py);

            DrawBackgroundPolygon(px, py, halfWidth, halfHeight, horizontalMargin, pixelWidth, pixelHeight, topMargin, bottomMargin);
            UpdateCalibrationDisplayText(px, py, text);
        }

        /// <summary>
        /// Updates the the calibration display to match the current state of the Graphics3DView.
        /// </summary>
        public void Update()
        {
            // A factor within 1e-08 of 1 counts as no calibration, and the display is hidden.
            if (!(System.Math.Abs(_graphicsView.GraphicsModel.CalibrationFactor - 1.0) < 1e-08))
            {
                Enabled = true;
                UpdateProperties();
                // The view is redrawn only when shown; hiding relies on the visibility change
                // alone.
                _graphicsView.Update();
            }
            else
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// Updates the overlay when the language has changed.
        /// </summary>
        public virtual void Handle(UpdateLanguageMessage message)
        {
            UpdateProperties();
            _graphicsView.Update();
        }

        /// <summary>
        /// Removes all elements from the root segment of the overlay.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing first stops language messages from reaching a model whose keys are
            // already deleted.
            GraphicsView.GraphicsModel.Events.Unsubscribe(this);
            // Children are deleted before their parent segments.
            _calibrationDisplayText.Delete();
            _labelSegment.Delete();
            _backgroundPolygon.Delete();
            _boxAttributesSegment.Delete();
            _rootSegment.Delete();
        }

        #endregion
    }
}
