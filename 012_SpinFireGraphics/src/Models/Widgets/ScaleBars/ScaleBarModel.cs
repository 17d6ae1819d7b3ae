/*
 * Draws a scale bar in the view's window-space overlay: a bracket-shaped line over a translucent
 * background, with a length label. UpdateProperties asks ComputeBarLength for a rounded model
 * length and its pixel width, and turns that width into window-unit half sizes and margins. It
 * then places the bar in the chosen corner clear of enabled rulers and print offsets, and rewrites
 * the line, background and text. Length-unit and language messages rerun this and redraw the view.
 */
using System;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Widgets.Rulers;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;

namespace SpinFire.Graphics.Models.Widgets.ScaleBars
{
    public class ScaleBarModel : WidgetModel, IHandle<LengthUnitMessage>, IHandle<UpdateLanguageMessage>
    {
        private const float ScreenWindowHeight = 10.0f;
        private const float ScreenWindowWidth = 2.0f;
        /// <summary>
        /// The starting bar width in pixels; ComputeBarLength measures this many pixels in world
        /// space before rounding the length.
        /// </summary>
        private const float DefaultSize = 180.0f;
        /// <summary>
        /// Ten pixels serve as the bar's half height, the side margin, the label size and, in the
        /// bottom-left case, part of the view-label clearance.
        /// </summary>
        protected const float HalfHeight = 10.0f;
        /// <summary>
        /// Pixels removed from each margin after placement, so the background sits closer to the
        /// bar than the spacing used to position it.
        /// </summary>
        protected const float Inset = 5.0f;
        protected const float TopMargin = 17.0f;
        protected const float BottomMargin = 21.0f;

        private readonly SegmentKey root;
        private readonly SegmentKey labelRootSegment;
        private readonly LineKey scaleBarLineKey;
        private readonly SegmentKey backgroundRootSegment;
        private readonly PolygonKey backgroundPolygonKey;
        private readonly SegmentKey textRootSegment;
        private TextKey textKey;
        private bool enabled;
        private float initialWidth;

        protected GraphicsView GraphicsView { get; }
        protected PolygonKey BackgroundKey => backgroundPolygonKey;
        protected SegmentKey LabelSegment => textRootSegment;

        protected float InitialWidth
        {
            get { return initialWidth; }
            set { initialWidth = value; }
        }

        private WidgetLocation widgetLocation;
        public WidgetLocation Location
        {
            get { return widgetLocation; }
            set { widgetLocation = value; }
        }

        /// <summary>
        /// Only a real change touches the segment, switching text, lines and faces together. The
        /// constructor starts with everything hidden and the field false, so enabling shows these
        /// three kinds, while a false initial setting leaves the bar hidden.
        /// </summary>
        public override bool Enabled
        {
            get => enabled;
            set
            {
                if (value != enabled)
                {
                    enabled = value;
                    root.GetVisibilityControl().SetText(enabled).SetLines(enabled).SetFaces(enabled);
                }
            }
        }

        /// <summary>
        /// Turns pixel counts into window units by multiplying by the size of one pixel; pixels is
        /// the full bar width, hence halved. With 180 pixels and pixelWidth 0.002, halfWidth is
        /// 0.18 and horizontalMargin is 10 × 0.002 = 0.02.
        /// </summary>
        protected static void SetupHeightWidthAndMarginsInPixels(float pixels, float pixelWidth, float pixelHeight,
                                                                 out float halfWidth, out float halfHeight,
                                                                 out float horizontalMargin,
                                                                 out float topMargin, out float bottomMargin)
        {
            halfWidth = (pixels / 2) * pixelWidth;
            halfHeight = HalfHeight * pixelHeight;
            horizontalMargin = HalfHeight * pixelWidth;
            topMargin = TopMargin * pixelHeight;
            bottomMargin = BottomMargin * pixelHeight;
        }

        public ScaleBarModel(GraphicsView graphicsView)
        {
            initialWidth = DefaultSize;
            GraphicsView = graphicsView;
            enabled = false;
            root = Database.CreateRootSegment();
            root.GetVisibilityControl().SetEverything(false);
            root.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);
            root.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            GraphicsView.WindowSpaceOverlay.IncludeSegment(root);

            // A four-point placeholder shared by the background polygon and the line; later edits
            // replace exactly four points from index 0, matching this count.
            var backgroundVertices = new[]
            {
                Point.Zero(), new Point(0.01f, 0.0f, 0.0f),
                new Point(0.01f, 0.01f, 0.0f), new Point(0.0f, 0.01f, 0.0f)
            };

            backgroundRootSegment = root.Subsegment();
            backgroundRootSegment.GetMaterialMappingControl().SetFaceColor(new RGBAColor(0.0f, 0.0f, 0.0f, 0.4f));
            backgroundPolygonKey = backgroundRootSegment.InsertPolygon(backgroundVertices);

            labelRootSegment = root.Subsegment();
            labelRootSegment.GetMaterialMappingControl().SetLineColor(RGBAColor.White());
            labelRootSegment.GetLineAttributeControl().SetWeight(2.0f, Line.SizeUnits.Pixels);
            scaleBarLineKey = labelRootSegment.InsertLine(backgroundVertices);

            textRootSegment = root.Subsegment();
            var options = textRootSegment;
            options.GetTextAttributeControl().SetFont(ApplicationProperties.DefaultViewFont)
                .SetAlignment(Text.Alignment.Center).SetSize(HalfHeight, Text.SizeUnits.Pixels);
            options.GetMaterialMappingControl().SetTextColor(RGBAColor.White());
            textKey = textRootSegment.InsertText(Point.Zero(), string.Empty);

            Setup(graphicsView);
            GraphicsView.GraphicsModel.Events.Subscribe(this);
        }

        void Setup(GraphicsView graphicsView)
        {
            Enabled = graphicsView.GraphicsModel.DisplayScaleBar;
            Location = graphicsView.GraphicsModel.ScaleBarLocation;
        }

        /// <summary>
        /// Leaves pixels at initialWidth and text empty, and returns false, for a 3D view without a
        /// view rectangle, when there is no key path, or when the coordinate conversion fails.
        /// Otherwise it measures the bar in the model's length unit, rounds the length to one
        /// significant digit and scales the pixel width to match.
        /// </summary>
        protected bool ComputeBarLength(float pixelWidth, out float pixels, out string text)
        {
            pixels = initialWidth;
            text = string.Empty;

            if (GraphicsView is Graphics3DView
                && GraphicsView.ViewRectangle == null)
            {
                return false;
            }
            // The first two points span the unrounded bar; the last two are the inner window
            // corners, used only by the screenshot branch to get the window diagonal in world
            // units.
            var points = new[] { new Point(0.0f, 0.0f, 0.0f), new Point(initialWidth * pixelWidth, 0.0f, 0.0f), new Point(-1.0f, -1.0f, 0.0f), new Point(1.0f, 1.0f, 0.0f) };
            if (GraphicsView.KeyPath == null ||
                !GraphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.InnerWindow, points, Coordinate.Space.World, out points))
            {
                return false;
            }

            var graphicsModel = GraphicsView.GraphicsModel;
            var worldLength = (points[1] - points[0]).Length();
            var modelLength = graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(worldLength, graphicsModel.LengthUnit);

            if (graphicsModel.CreatingScreenshot)
            {
                // Impossible to tell how high Display view was vs how high the Screenshot will be; use scaling to convert
                var heightTimesWidthFromViewToScreenshot = (graphicsModel.DisplayViewSize.Height / (double)graphicsModel.ScreenshotHeight)
                    / (graphicsModel.DisplayViewSize.Width / (double)graphicsModel.ScreenshotWidth);

                float width;
                GraphicsView.SegmentKey.GetCameraControl().ShowWidth(out width);

                // The camera height is only useful to determine if the camera should zoom
                if ((points[2] - points[3]).Length() * heightTimesWidthFromViewToScreenshot > width)
                {
                    modelLength *= heightTimesWidthFromViewToScreenshot;
                }
                else
                {
                    // The screenshot is horizontally constraining; camera zooms out to fill screenshot
                    var worldScaling = width / graphicsModel.ScreenshotWidth;
                    worldLength = initialWidth * worldScaling;
                    modelLength = graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(worldLength, graphicsModel.LengthUnit);
                }
            }
            // Round to 1 digit
            var pow = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(modelLength))) + 1);

            // Fix when the Bar is to small for the Millimeter rounnd off
            if (Math.Abs(pow) <= 0.00000001)
            {
                Enabled = false;
                return false;
            }

            var roundedLength = pow * Math.Round(modelLength / pow, 1);

            // Reverse the scaling
            pixels = (float)(initialWidth * roundedLength / modelLength);
            text = roundedLength.ToString("G") + " " + graphicsModel.LengthUnit.GetAbbreviation();
            return true;
        }

        protected void UpdateScaleBarText(float px, float py, string text)
        {         
            var textPosition = new Point(px, py, 0);

            textKey.Delete();
            textKey = textRootSegment.InsertText(textPosition, text);
        }

        /// <summary>
        /// Draws an open bracket: two ticks halfHeight long at px ± halfWidth, joined by a bar
        /// halfHeight below py in y, using the four points the line was created with.
        /// </summary>
        protected void UpdateScaleBarLine(float px, float py, float halfWidth, float halfHeight)
        {
            var vertices = new[]
            {
                new Point(px - halfWidth, py, 0.0f),
                new Point(px - halfWidth, py - halfHeight, 0.0f),
                new Point(px + halfWidth, py - halfHeight, 0.0f),
                new Point(px + halfWidth, py, 0.0f)
            };

            scaleBarLineKey.EditPointsByReplacement(0, vertices);
        }


        /// <summary>
        /// The background rectangle reaches horizontalMargin past each end of the bar, topMargin to
        /// greater y and bottomMargin to lesser y around py; the bar line is redrawn afterwards.
        /// </summary>
        protected void DrawBarAndBackgroundPolygon(float px, float py, float halfWidth, float halfHeight, float horizontalMargin, float pixelWidth, float pixelHeight, float topMargin, float bottomMargin)
        {           
            var polypoints = new[]
            {
                new Point(px - halfWidth - horizontalMargin, py + topMargin, 0.0f),
                new Point(px - halfWidth - horizontalMargin, py - bottomMargin, 0.0f),
                new Point(px + halfWidth + horizontalMargin, py - bottomMargin, 0.0f),
                new Point(px + halfWidth + horizontalMargin, py + topMargin, 0.0f)
            };

            backgroundPolygonKey.EditPointsByReplacement(0, polypoints);

            UpdateScaleBarLine(px, py, halfWidth, halfHeight);
        }

        /// <summary>
        /// Placement uses the full margins, then each margin is shrunk by Inset before it is
        /// returned for drawing. With pixelHeight 0.002, a top spacing of 17 pixels positions the
        /// bar, but the background reaches only 12 pixels, 0.024, past py.
        /// </summary>
        protected virtual void CalculatePlacementPointAndMargins(float pixels, float pixelWidth, 
                                                                 float pixelHeight, out float halfWidth, 
                                                                 out float halfHeight, out float horizontalMargin,
                                                                 out float topMargin, out float bottomMargin, 
                                                                 out float px, out float py)
        {
            SetupHeightWidthAndMarginsInPixels(pixels, pixelWidth, pixelHeight, out halfWidth, out halfHeight,
                                               out horizontalMargin,
                                               out topMargin, out bottomMargin);

            SetupPlacementPointFromLocationAndMargins(halfWidth, horizontalMargin, topMargin, bottomMargin, pixelWidth,
                                                      pixelHeight,
                                                      out px, out py);

            horizontalMargin -= Inset * pixelWidth;
            topMargin -= Inset * pixelHeight;
            bottomMargin -= Inset * pixelHeight;
        }


        /// <summary>
        /// The distance from the window edge adds up the bar half width, the margins, the ruler
        /// width when an enabled rulers model exists, and the print-region offsets outside
        /// screenshots. Bottom locations put py near +1 and top locations near -1. The ruler margin
        /// is added horizontally only for left locations and vertically only for bottom ones. A
        /// location outside the four cases leaves the bar at 0, 0.
        /// </summary>
        protected void SetupPlacementPointFromLocationAndMargins(float halfWidth, float horizontalMargin,
                                                                 float topMargin, float bottomMargin, float pixelWidth,
                                                                 float pixelHeight,
                                                                 out float px, out float py)
        {
            float horizontalRulerMargin = 0.0f;
            float verticalRulerMargin = 0.0f;
            if (GraphicsView.RulersModel != null)
            {
                if (GraphicsView.RulersModel.Enabled)
                {
                    horizontalRulerMargin += RulerModel.RulerSize * pixelWidth;
                    verticalRulerMargin += RulerModel.RulerSize * pixelHeight;
                }
            }

            float horizontalOffset = 0, verticalOffset = 0;
            if (!GraphicsView.GraphicsModel.CreatingScreenshot)
            {
                GraphicsView.ComputePrintRegionOffsets(out horizontalOffset, out verticalOffset);
            }

            px = 0.0f;
            py = 0.0f;
            switch (Location)
            {
                case WidgetLocation.BottomRight:
                    px = 1 - (halfWidth + horizontalMargin + horizontalOffset);
                    py = 1 - (topMargin + verticalRulerMargin + verticalOffset);
                    break;
                case WidgetLocation.BottomLeft:
                    var viewLabelMargin = 0.0f;
                    // Only a 3D view that shows its view-type label adds clearance for that label.
                    if ((GraphicsView as Graphics3DView)?.IsViewTypeLabelVisible == true)
                    {
                        // Scale Bar Margin needs to take view label location and height into account.
                        viewLabelMargin = (HalfHeight + Graphics3DView.DefaultViewLabelPosition.y) * pixelHeight;
                    }
                    px = -1 + (halfWidth + horizontalMargin + horizontalRulerMargin + horizontalOffset);
                    py = 1 - (topMargin + verticalRulerMargin + verticalOffset + viewLabelMargin);
                    break;
                case WidgetLocation.TopLeft:
                    px = -1 + (halfWidth + horizontalMargin + horizontalRulerMargin + horizontalOffset);
                    py = -1 + (bottomMargin + verticalOffset);
                    break;
                case WidgetLocation.TopRight:
                    px = 1 - (halfWidth + horizontalMargin + horizontalOffset);
                    py = -1 + (bottomMargin + verticalOffset);
                    break;
            }
        }

        /// <summary>
        /// Nothing is redrawn while disabled or when no bar length can be found, so the previous
        /// geometry stays; otherwise sizes and position are computed before the background, line
        /// and label are rewritten.
        /// </summary>
        public override void UpdateProperties()
        {
            if (!Enabled)
            {
                return;
            }

            var pixelWidth = GraphicsView.PixelWidth;
            var pixelHeight = GraphicsView.PixelHeight;
           
            float pixels;
            string text;
            if (!ComputeBarLength(pixelWidth, out pixels, out text))
            {
                return;
            }

            float halfWidth, halfHeight, horizontalMargin, topMargin, bottomMargin;
            float px, py;
            CalculatePlacementPointAndMargins(pixels, pixelWidth, pixelHeight, out halfWidth, out halfHeight, 
                out horizontalMargin, out topMargin, out bottomMargin, 
                out px, out py);

            DrawBarAndBackgroundPolygon(px, py, halfWidth, halfHeight, horizontalMargin, pixelWidth, pixelHeight, topMargin, bottomMargin);
            UpdateScaleBarText(px, py, text);
        }

        /// <summary>
        /// Unsubscribes first so no message reruns UpdateProperties on deleted keys, then deletes
        /// each key before its segment and the root last.
        /// </summary>
        public virtual void Dispose()
        {
            GraphicsView.GraphicsModel.Events.Unsubscribe(this);

            textKey.Delete();
            textRootSegment.Delete();
            scaleBarLineKey.Delete();
            labelRootSegment.Delete();
            backgroundPolygonKey.Delete();
            backgroundRootSegment.Delete();
            root.Delete();
        }

        /// <summary>
        /// The label and its rounding depend on the length unit, so the bar is recomputed and the
        /// view redrawn.
        /// </summary>
        public virtual void Handle(LengthUnitMessage message)
        {
            UpdateProperties();
            GraphicsView.Update();
        }

        /// <summary>
        /// A language change triggers the same recompute and redraw so the label is rebuilt.
        /// </summary>
        public virtual void Handle(UpdateLanguageMessage message)
        {
            UpdateProperties();
            GraphicsView.Update();
        }
    }
}
