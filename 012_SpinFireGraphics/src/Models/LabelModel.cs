namespace SpinFire.Graphics.Models
{
    using HPS;
    using SpinFire.LinearAlgebra.Primitives;
    using SpinFire.Common.Utilities;
    using SpinFire.Graphics.Layouts;

    /// <summary>
    /// This defines a single label.
    /// </summary>
    public class LabelModel
    {
       
        /// <summary>
        /// This label's segment key.
        /// </summary>
        private readonly SegmentKey _labelSegmentKey;
        /// <summary>
        /// The same text is drawn twice, white behind and black in front. ViewSizeChanged shifts
        /// the front copy by one pixel, so the text stays readable on light or dark backgrounds.
        /// </summary>
        private readonly SegmentKey _backgroundSegmentKey;
        private readonly SegmentKey _foregroundSegmentKey;

        /// <summary>
        /// This label's background text key.
        /// </summary>
        private readonly TextKey _backgroundTextKey;
        private readonly TextKey _foregroundTextKey;

        /// <summary>
        /// The text label.
        /// </summary>
        private string _labelText;

        /// <summary>
        /// The position of the label in the view.
        /// </summary>
        private Point2D _position;
        /// <summary>
        /// The position of the label in the view.
        /// </summary>
        public Point2D Position
        {
            get => _position;
            set => _position = value;
        }

        /// <summary>
        /// Gets or sets the visible state of this label.
        /// </summary>
        public bool Visible
        {
            get
            {
                // Visibility is read from and written to the root label segment, which covers both
                // text copies.
                this._labelSegmentKey.GetVisibilityControl().ShowText(out var showValue);
                return showValue;
            }
            set => this._labelSegmentKey.GetVisibilityControl().SetText(value);
        }
        public string LabelText
        {
            get
            {
                return this._labelText;
            }
        }

        public void SetLabelText(string text)
        {
            if (_labelText != text)
            {
                // text must not be null, since its Length is read. The constructor guarantees
                // _labelText is never null.
                if (_labelText.Length > 0)
                {
                    // Both keys are edited identically so the two copies always show the same
                    // text.
                    _backgroundTextKey.EditTextByDeletion(0, 0, (uint)_labelText.Length);
                    _foregroundTextKey.EditTextByDeletion(0, 0, (uint)_labelText.Length);

                }

                if (text.Length > 0)
                {
                    _backgroundTextKey.EditTextByInsertion(0, 0, (uint)text.Length, text);
                    _foregroundTextKey.EditTextByInsertion(0, 0, (uint)text.Length, text);
                }
                _labelText = text;
            }
        }

        public const float LabelSize = 10.0f;
        /// <summary>
        /// Creates a new LabelModel.
        /// </summary>
        /// <param name="windowSpaceOverlayModel">The window space overlay model into which this label should be inserted.</param>
        /// <param name="position">The position in window space of the lower left corner of the text.</param>
        /// <param name="text">The text to display by default.</param>
        public LabelModel(OverlayModel windowSpaceOverlayModel, Point2D position, string text = null)
        {
            _labelSegmentKey = Database.CreateRootSegment();
            // Everything starts hidden. Visible later switches only text display on.
            _labelSegmentKey.GetVisibilityControl().SetEverything(false);
            _labelSegmentKey.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);
            // A zero depth range draws the label in front of all scene geometry.
            _labelSegmentKey.GetDrawingAttributeControl().SetDepthRange(0, 0);
            // Labels are not selectable, so picks reach the model underneath.
            _labelSegmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);

            _backgroundSegmentKey = _labelSegmentKey.Subsegment();
            _foregroundSegmentKey = _labelSegmentKey.Subsegment();

            windowSpaceOverlayModel.IncludeSegment(_labelSegmentKey);
            _labelText = text ?? string.Empty;
            _labelSegmentKey.GetTextAttributeControl().
                SetFont(ApplicationProperties.DefaultViewFont).
                SetAlignment(Text.Alignment.TopLeft);
            // Setting Position does not move the label. It is placed only when ViewSizeChanged
            // runs.
            Position = position;
            _backgroundSegmentKey.GetTextAttributeControl().SetSize(LabelSize, Text.SizeUnits.Points);
            _backgroundSegmentKey.GetMaterialMappingControl().SetTextColor(RGBAColor.White());
            _foregroundSegmentKey.GetTextAttributeControl().SetSize(LabelSize, Text.SizeUnits.Points);
            _foregroundSegmentKey.GetMaterialMappingControl().SetTextColor(RGBAColor.Black());

            // Text sits at the local origin. All placement comes from the modelling matrices set
            // in ViewSizeChanged.
            this._backgroundTextKey = _backgroundSegmentKey.InsertText(Point.Zero(), _labelText);
            this._foregroundTextKey = _foregroundSegmentKey.InsertText(Point.Zero(), _labelText);
        }

        
        /// <summary>
        /// Called when a view has changed its aspect ratio so we can update where the label gets rendered.
        /// </summary>
        /// <param name="viewRectangle">the ViewRectangle containing this label</param>
        public void ViewSizeChanged(ViewRectangle viewRectangle)
        {
            // Position is scaled by PixelWidth and PixelHeight and measured from the top-left
            // corner (-1, 1), with y growing downward. For example, x = 100 with PixelWidth 0.002
            // gives -1 + 0.2 = -0.8.
            _labelSegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate((float)(-1 + Position.X * viewRectangle.PixelWidth),
                (float)(1 - Position.Y * viewRectangle.PixelHeight), 0f));
            // Moves the front copy one pixel right and one pixel down relative to the background
            // copy.
            _foregroundSegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(
                viewRectangle.PixelWidth, -viewRectangle.PixelHeight, 0));
        }
        public void UpdateLanguage()
        {
            
            // Only the font is refreshed. Size, colour and alignment stay as set in the
            // constructor.
            _labelSegmentKey.GetTextAttributeControl().
                SetFont(ApplicationProperties.DefaultViewFont);
        }
        public void Dispose()
        {
            // Text keys are deleted before their subsegments, and the root segment last.
            this._backgroundTextKey.Delete();
            this._foregroundTextKey.Delete();
            this._backgroundSegmentKey.Delete();
            this._foregroundSegmentKey.Delete();
            this._labelSegmentKey.Delete();
        }
    }
}
