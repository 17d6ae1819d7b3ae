using System;
using System.Windows;
using HPS;
using SpinFire.Common.Messages;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;

using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Widgets.ScaleBars
{
    /// <summary>
    /// Model for 2D scale bar.
    /// </summary>
    public class ScaleBar2DModel : ScaleBarModel
    {
        /// <summary>
        /// Width of scale bar after resizing.
        /// </summary>
        private const float InitialWidth_2D = 215.0f;

        /// <summary>
        /// Size of model's x axis.
        /// </summary>
        private float? _modelX;

        /// <summary>
        /// Size of model's y axis.
        /// </summary>
        private float? _modelY;

        /// <summary>
        /// Text displaying model size.
        /// </summary>
        private TextKey _modelSizeTextKey;

        /// <summary>
        /// Tag used for scale bar size (localized text).
        /// </summary>
        private string _sizeTag;

        /// <summary>
        /// The unit in which to display the ruler.
        /// </summary>
        private LengthUnit _unit;

        /// <summary>
        /// The abbreviation of _unit.
        /// </summary>
        private string _abbreviation;

        /// <summary>
        /// Gets model size as string with rounded values.
        /// </summary>
        /// <returns>Model size string.</returns>
        private string GetModelSizeString()
        {
            // The model size is fetched once and cached; later calls only convert it to the
            // current unit.
            if (!this._modelX.HasValue || !_modelY.HasValue)
            {
                ((Graphics2DView)GraphicsView).GetModelSize(out float modelSizeX, out float modelSizeY);
                this._modelX = modelSizeX;
                _modelY = modelSizeY;
            }

            float modelX = (float)GraphicsView.GraphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(_modelY.Value, _unit);
            float modelY = (float)GraphicsView.GraphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(_modelX.Value, _unit);

            string strModelX = modelX.ToString("N2");
            string strModelY = modelY.ToString("N2");

            // If either value is longer than eight characters or below 0.01, both switch to
            // exponent form so they stay consistent; example: 123456.78 becomes 1.23e+005.
            if ((strModelX.Length > 8) ||
                (strModelY.Length > 8) ||
                modelX < 0.01f ||
                modelY < 0.01f)
            {
                strModelX = modelX.ToString("e2");
                strModelY = modelY.ToString("e2");
            }

            return $"{_sizeTag}:{strModelY} x {strModelX} {_abbreviation}";
        }

        /// <summary>
        /// Adjust display for 2D images and the scale bar width. This should be called after UpdateCalibrationDisplayText
        /// and perferably while calculating the location of the ScaleBar itself.
        /// </summary>
        /// <param name="barTag">The text that will be displayed inside the scale bar. This is used to determine 
        /// the dimensions of the scale bar.</param>
        /// <param name="unitTag">The absolute abbreviation of the unit currenltly being displayed.</param>
        /// <param name="py">The original Y-coordinate of the bar.</param>
        /// <param name="halfLineLength">Half of the width of the scale bar in local units.</param>
        /// <param name="halfBarHeight">Half of the scale bar's height in local units.</param>
        /// <param name="horizontalMargin">Horizontal margins to place around the bar itself.</param>
        /// <param name="topMargin">The top-margin to place around the bar itself.</param>
        /// <param name="bottomMargin">The bottom-margin to place around the bar itself.</param>
        /// <param name="px">The ORIGINAL X-coordinate of the bar. Will be updated to the x-coordiante of the centered bar.</param>
        private void AdjustFor2DImageAndBarWidth(
            string barTag,
            string unitTag,
            float py,
            float halfLineLength,
            float halfBarHeight,
            float horizontalMargin,
            float topMargin,
            float bottomMargin,
            ref float px)
        {
            GraphicsView.KeyPath.ComputeTextExtent(barTag, out float barTextWidth, out _);
            float totalLength = 2 * (halfLineLength + horizontalMargin);
            // If the bar with its margins is already wider than the text, the layout stays as
            // drawn.
            if (totalLength > barTextWidth)
            {
                return;
            }

            float halfBarTextWidth = barTextWidth * 0.5f;
            // The bar shifts by half the overflow toward the screen centre, so the widened box
            // stays inside the window.
            float barTextWidthExtra = (barTextWidth - totalLength) * 0.5f;

            // If the scalebar is in the left half of the screen, we're pushing the extra text towards the right edge of the screen.
            // The opposite is true when the bar is on the right, so we need to flip the pixel offset in that case.
            if (Location is WidgetLocation.TopRight or WidgetLocation.BottomRight)
            {
                // NEGATION - PX OFFSET
                barTextWidthExtra *= -1.0f;
            }

            px += barTextWidthExtra;

            // POINTS
            var backgroundPoints = new[]
            {
                new Point(px - halfBarTextWidth, py + topMargin), new Point(px - halfBarTextWidth, py - bottomMargin), new Point(px + halfBarTextWidth, py - bottomMargin), new Point(px + halfBarTextWidth, py + topMargin),
            };
            // The background is widened to the full text width, centred on the shifted px.
            BackgroundKey.EditPointsByReplacement(0, backgroundPoints);

            UpdateScaleBarLine(px, py, halfLineLength, halfBarHeight);
            UpdateScaleBarText(px, py, unitTag);
        }

        /// <inheritdoc/>
        protected override void CalculatePlacementPointAndMargins(float pixels, float pixelWidth, float pixelHeight, out float halfWidth, out float halfHeight, out float horizontalMargin, out float topMargin, out float bottomMargin, out float px, out float py)
        {
            SetupHeightWidthAndMarginsInPixels(pixels, pixelWidth, pixelHeight, out halfWidth, out halfHeight, out horizontalMargin, out topMargin, out bottomMargin);
            SetupPlacementPointFromLocationAndMargins(
                halfWidth,
                horizontalMargin,
                2f * topMargin,
                bottomMargin,
                pixelWidth,
                pixelHeight,
                out px,
                out py);
            horizontalMargin -= 5f * pixelWidth;
            topMargin -= 5f * pixelHeight;
            bottomMargin -= 5f * pixelHeight;
            // The top margin is doubled here, more than the base class does, to leave room for the
            // model size line above the bar.
            topMargin *= 2;
        }

        /// <inheritdoc/>
        public override void UpdateProperties()
        {
            if (!Enabled)
            {
                return;
            }

            float pixelWidth = GraphicsView.PixelWidth;
            float pixelHeight = GraphicsView.PixelHeight;

            // Bail if there was a zero-width length for the input.
            if (!ComputeBarLength(
                pixelWidth,
                out float pixels,
                out string barTag))
            {
                return;
            }

            // POINTS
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

            DrawBarAndBackgroundPolygon(px, py, halfWidth, halfHeight, horizontalMargin, pixelWidth, pixelHeight, topMargin, bottomMargin);

            // TEXT
            UpdateScaleBarText(px, py, barTag);

            string modelSizeString = GetModelSizeString();

            // The bar text is drawn before this adjustment, and the adjustment may move px and
            // redraw it, so the size text must use the updated px.
            AdjustFor2DImageAndBarWidth(modelSizeString, barTag, py, halfWidth, halfHeight, horizontalMargin, topMargin, bottomMargin, ref px);

            // The size text sits 5 pixels above the top of the bar.
            var middle = new Point(px, py + halfHeight + (pixelHeight * 5f), 0);
            _modelSizeTextKey.Delete();
            _modelSizeTextKey = LabelSegment.InsertText(middle, modelSizeString);
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            _modelSizeTextKey.Delete();
            base.Dispose();
        }

        /// <inheritdoc/>
        public override void Handle(LengthUnitMessage message)
        {
            // The unit is updated before the base handler, which is expected to redraw with the
            // new unit.
            _unit = GraphicsView.GraphicsModel.LengthUnit;
            _abbreviation = _unit.GetAbbreviation();
            base.Handle(message);
        }

        /// <inheritdoc/>
        public override void Handle(UpdateLanguageMessage message)
        {
            // Without the null guards used in the constructor, this throws if the "Size" resource
            // is missing.
            _sizeTag = Application.Current.TryFindResource("Size").ToString();
            _abbreviation = _unit.GetAbbreviation();
            base.Handle(message);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleBar2DModel"/> class.
        /// </summary>
        /// <param name="graphicsView">The associated graphics view instance.</param>
        public ScaleBar2DModel(GraphicsView graphicsView)
            : base(graphicsView)
        {
            // An empty text key is inserted so UpdateProperties can always delete and reinsert it.
            _modelSizeTextKey = LabelSegment.InsertText(Point.Zero(), string.Empty);
            InitialWidth = InitialWidth_2D;
            // Falls back to "Size" when there is no running application or the resource is
            // missing.
            _sizeTag = Application.Current?.TryFindResource("Size")?.ToString() ?? "Size";
            _unit = GraphicsView.GraphicsModel.LengthUnit;
            _abbreviation = _unit.GetAbbreviation();
        }
    }
}
