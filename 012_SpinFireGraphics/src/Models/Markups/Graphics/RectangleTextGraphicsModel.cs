/*
 * Shows rich text inside a rectangle centered on the origin and clips anything outside that
 * rectangle. Text, font, alignment and maximum size go to a RichTextGraphicModel, while color and
 * clipping are set on a text subsegment of the markup item. The clip region is rebuilt from the
 * stored width and height on every DrawText and whenever SetSize sees a change; the constructor
 * does not set it. Visibility switches lines, faces and text on the whole markup item segment at
 * once.
 */
using System.Windows.Media;
using SpinFire.Common.Models;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class RectangleTextGraphicsModel : MarkupGraphicItemModel
    {
        private GraphicsModel _graphicsModel;
        private RichTextGraphicModel _textRichTextGraphicModel;
        private HPS.SegmentKey _scaledTextSegment;
        /// <summary>
        /// The last text color applied, kept so that SetTextColor can skip unchanged colors.
        /// </summary>
        private HPS.RGBAColor _textColor;
        /// <summary>
        /// The current size; it also bounds the clip region and sets the rich text's maximum size.
        /// </summary>
        private float _width;
        private float _height;
        #region Public Members
        public string Text { get { return _textRichTextGraphicModel.Text; } set { _textRichTextGraphicModel.Text = value; } }
        #endregion

        #region Private Methods

        private void SetTextColor()
        {
            _scaledTextSegment.GetMaterialMappingControl().SetTextColor(_textColor);
        }

        private void SetClipRegion()
        {
            float widthHalf = _width / 2;
            float heightHalf = _height / 2;
            HPS.Point[] clipRegionPoints = {new HPS.Point(-widthHalf, -heightHalf, 0),
                                                           new HPS.Point(-widthHalf, heightHalf, 0),
                                                           new HPS.Point(widthHalf, heightHalf, 0),
                                                           new HPS.Point(widthHalf, -heightHalf, 0)};

            // Keep retains what lies inside the four corners, measured in the segment's object
            // space.
            _scaledTextSegment.GetDrawingAttributeControl().SetClipRegion(clipRegionPoints, HPS.Drawing.ClipSpace.Object, HPS.Drawing.ClipOperation.Keep);
        }

        protected override void SetVisible(bool isVisible)
        {
            if (isVisible)
                MarkupItemSegment.GetVisibilityControl().SetLines(true).SetFaces(true).SetText(true);
            else
                MarkupItemSegment.GetVisibilityControl().SetLines(false).SetFaces(false).SetText(false);
        }

        public void SetSize(float width, float height)
        {
            bool hasChanged = false;
            // Only a difference according to Math3DUtilities.Equal, in either dimension, triggers
            // the rebuild of the clip region and the maximum size.
            if (Math3DUtilities.Equal(_width, width) == false)
            {
                _width = width;
                hasChanged = true;
            }

            if (Math3DUtilities.Equal(_height, height) == false)
            {
                _height = height;
                hasChanged = true;
            }

            if (hasChanged == true)
            {
                SetClipRegion();
                _textRichTextGraphicModel.SetMaxSize(_width, _height); 
            }
        }

        public void SetTextFont(FontModel font)
        {
            _textRichTextGraphicModel.Font = font;
        }

        public void SetTextColor(Color color)
        {
            // ColorUtilities.SetColorValue takes _textColor by ref, and its bool result decides
            // whether the segment is updated.
            if (ColorUtilities.SetColorValue(ref _textColor, color) == true)
                SetTextColor();
        }

        /// <summary>
        /// The clip is built from _width and _height, which are set by the constructor and by SetSize.
        /// </summary>
        public void DrawText(GraphicsView graphicsView)
        {
            // The clip must be current before the text is drawn into the scaled segment.
            SetClipRegion();
            _textRichTextGraphicModel.Draw(graphicsView, _scaledTextSegment);
        }

        public override void ViewSizeChanged(GraphicsView graphicsView)
        {
            // Only the rich text reacts to a change in view size.
            _textRichTextGraphicModel.ViewSizeChanged();
        }
        #endregion

        public RectangleTextGraphicsModel(GraphicsView graphicsView, HPS.SegmentKey markupSegment, string text, FontModel textFont,
            Color textColor, float width, float height, RichTextGraphicModel.TextVecticalAlignment textVecticalAlignment = RichTextGraphicModel.TextVecticalAlignment.Center) :
            base(markupSegment)
        {
            _graphicsModel = graphicsView.GraphicsModel;

            //to make text scalable
            _scaledTextSegment = MarkupItemSegment.Subsegment();
            // Text in this segment is drawn without lights or post-process effects, and is set to
            // follow the segment's transforms.
            _scaledTextSegment.GetVisibilityControl().SetLights(false);
            _scaledTextSegment.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);
            _scaledTextSegment.GetTextAttributeControl().SetTransform(HPS.Text.Transform.Transformable);
            _scaledTextSegment.GetTransformMaskControl().SetModellingMatrixScale(true);

            _width = width;
            _height = height;
            // The rich text gets the initial size as its maximum size; SetSize updates both later.
            _textRichTextGraphicModel = RichTextGraphicModel.CreateRichTextGraphicModel(graphicsView.GraphicsModel, text, true, textFont, true, width, height);
            _textRichTextGraphicModel.HorizontalAlignment = RichTextGraphicModel.TextHorizontalAlignment.Center;
            _textRichTextGraphicModel.VerticalAlignment = textVecticalAlignment;

            _textColor = ColorUtilities.RGBAColorFromColor(textColor);
            // Applies the initial color directly, without the change check.
            SetTextColor();
        }
    }
}
