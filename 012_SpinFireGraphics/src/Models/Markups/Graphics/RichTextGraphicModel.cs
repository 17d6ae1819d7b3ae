/*
 * Lays out rich markup text as HPS text. A RichTextGraphicModel owns a tree of
 * RichTextBlockGraphicModel blocks; each block gets its own root segment, included under
 * ParentSegmentKey, and holds one text element. Draw records the view and parent segment, fits the
 * blocks to MaxWidth and MaxHeight when the text has changed, then inserts or rewrites each
 * block's text and calls Resize. Resize measures every block by briefly including its segment in a
 * window, stacks the rows downward and writes each block's position into its modelling matrix.
 * Font, underline and alignment changes are pushed to the blocks, and text size and alignment
 * changes re-run Resize once GraphicsView is known.
 */
using SpinFire.Common.Models;
using SpinFire.Graphics.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// One text run with its own segment and text element. Width and Height hold its last measured
    /// size, and PositionX and PositionY hold the offset the owner's Resize assigned.
    /// </summary>
    public class RichTextBlockGraphicModel : RichTextBlock
    {
        /// <summary>
        /// Multiplies the font Size when text is sized in object space; pixel sizing uses Size
        /// unchanged.
        /// </summary>
        private const float FONT_POINT_SCALE = 0.35277778f;

        /// <summary>
        /// Factor on a block's height that FitToMaximumSize charges against the remaining height
        /// for each new line.
        /// </summary>
        private const float INTER_LINE_SPACE_OFFSET = 1.5f;

        private readonly RichTextGraphicModel _richTextGraphicModel;

        /// <summary>
        /// Created on the first Draw and reused afterwards by replacing its text.
        /// </summary>
        private HPS.TextKey _textElement;

        private bool _disposed = false;

        /// <summary>
        /// Filled by Resize; stays 0 until the block has been measured.
        /// </summary>
        private float _width;

        private float _height;

        public HPS.SegmentKey SegmentKey { get; private set; }

        public float Width
        {
            get
            {
                return _width;
            }
        }

        public float Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Assigned by RichTextGraphicModel.Resize and applied to the segment as a translation.
        /// </summary>
        public float PositionX { get; set; } = 0;

        public float PositionY { get; set; } = 0;

        /// <summary>
        /// Cleared by FitToMaximumSize when the block does not fit the remaining height. Hidden
        /// blocks are not drawn, and rows made only of hidden blocks are skipped in layout.
        /// </summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Measures only the last character, or a space for empty text. The Rect's origin is the
        /// block's PositionX and PositionY. Before the segment exists it returns an empty Rect, so
        /// reading it never creates a segment.
        /// </summary>
        public Rect EndCharacterRect
        {
            get
            {
                if (SegmentKey == null)
                {
                    return new Rect();
                }

                string endCharacterText = string.IsNullOrEmpty(Text) ? " " : Text.Last().ToString(CultureInfo.InvariantCulture);
                CalculateTextSize(endCharacterText, out float textWidth, out float textHeight);
                return new Rect(PositionX, PositionY, textWidth, textHeight);
            }
        }

        /// <summary>
        /// Deletes the text element before its segment and disposes both only on the explicit path.
        /// The flag makes repeated calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_textElement != null)
                {
                    _textElement.Delete();
                    _textElement.Dispose();
                    _textElement = null;
                }

                if (SegmentKey != null)
                {
                    SegmentKey.Delete();
                    SegmentKey.Dispose();
                    SegmentKey = null;
                }
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the block's segment lazily as a root segment, includes it under the owner's
        /// ParentSegmentKey and applies the font at once. ParentSegmentKey must therefore be set,
        /// through Draw, before the first measure or draw.
        /// </summary>
        private void CreateSegmenmt()
        {
            if (SegmentKey == null)
            {
                SegmentKey = HPS.Database.CreateRootSegment();
                _richTextGraphicModel.ParentSegmentKey.IncludeSegment(SegmentKey);

                UpdateFont();
            }
        }

        /// <summary>
        /// Text extent is computed in a window context. The segment is temporarily included in a
        /// window, measured through a key path from the segment up to that window, and the include
        /// is deleted at the end so the window does not keep it.
        /// </summary>
        private void CalculateTextSize(string textToCalculate, out float width, out float height)
        {
            CreateSegmenmt();
            HPS.IncludeKey endCharactrsIncludeKey = null;
            // Uses the off-screen export window when one exists, otherwise the canvas window.
            HPS.WindowKey negativeSpaceWindowKey = _richTextGraphicModel.GraphicsView.GetExportImageOffScreenWindowKeys(out HPS.OffScreenWindowKey invisibleWindowKey) ? invisibleWindowKey : _richTextGraphicModel.GraphicsView.Canvas.GetWindowKey();
            endCharactrsIncludeKey = negativeSpaceWindowKey.IncludeSegment(SegmentKey); 
            HPS.KeyPath path = new HPS.KeyPath();
            path.PushBack(SegmentKey).PushBack(endCharactrsIncludeKey).PushBack(negativeSpaceWindowKey);
            path.ComputeTextExtent(textToCalculate, out float tempTextWidth, out float tempTextHeight);

            // The raw extent is doubled and then corrected for the window aspect ratio. In model
            // space with a ratio below 1 the height is divided by it; otherwise the width is
            // multiplied. With ratio 0.5 in model space, an extent height of 10 becomes 20 and
            // then 40; with ratio 2, a width of 10 becomes 40.
            width = tempTextWidth * 2;
            height = tempTextHeight * 2;

            // A zero ratio skips the correction, avoiding a division by zero.
            if (!Math3DUtilities.Equal(_richTextGraphicModel.GraphicsView.WindowAspectRatio, 0))
            {
                if (_richTextGraphicModel.IsDrawnInModelSpace && _richTextGraphicModel.GraphicsView.WindowAspectRatio < 1)
                {
                    height /= _richTextGraphicModel.GraphicsView.WindowAspectRatio;
                }
                else
                {
                    width *= _richTextGraphicModel.GraphicsView.WindowAspectRatio;
                }
            }

            // In 3D the size is rescaled by the view rectangle. A rectangle 4 units wide turns a
            // width of 6 into 6 * 2 / 4 = 3.
            if (_richTextGraphicModel.GraphicsModel.Type == DocumentType.Document3D)
            {
                Graphics3DView graphics3DView = (Graphics3DView)_richTextGraphicModel.GraphicsView;
                width *= (2 / Math.Abs(graphics3DView.ViewRectangle.Right - graphics3DView.ViewRectangle.Left));
                height *= (2 / Math.Abs(graphics3DView.ViewRectangle.Top - graphics3DView.ViewRectangle.Bottom));
            }

            endCharactrsIncludeKey.Delete();
            endCharactrsIncludeKey.Dispose();
        }

        protected override RichTextBlock CreateRichTextBlock(string text, FontModel textFont, RichTextBlock parent)
        {
            return new RichTextBlockGraphicModel(_richTextGraphicModel, text, textFont, parent);
        }

        /// <summary>
        /// Runs only once the segment exists. CreateSegmenmt calls it, so settings made earlier are
        /// applied at creation. Underline is on when the block asks for it or the owner forces it.
        /// </summary>
        public void UpdateFont()
        {
            if (SegmentKey != null)
            {
                HPS.Text.SizeUnits textSizeUnits;
                float textSizeRatio;
                // Model-space text is sized in object space and scaled by FONT_POINT_SCALE;
                // otherwise Size is taken as pixels.
                if (_richTextGraphicModel.IsDrawnInModelSpace)
                {
                    textSizeUnits = HPS.Text.SizeUnits.ObjectSpace;
                    textSizeRatio = FONT_POINT_SCALE;
                }
                else
                {
                    textSizeUnits = HPS.Text.SizeUnits.Pixels;
                    textSizeRatio = 1;
                }

                float textSize = (float)(Size * textSizeRatio);
                SegmentKey.GetTextAttributeControl()
                    .SetFont(FontName)
                    .SetBold(IsBold)
                    .SetStrikethrough(IsStrikethrough)
                    .SetItalic(IsItalic)
                    .SetUnderline(IsUnderline || _richTextGraphicModel.IsForcedUnderline)
                    .SetSize(textSize, textSizeUnits);
            }
        }

        /// <summary>
        /// Measures the whole text into the cached Width and Height. Empty text is measured as a
        /// space, so an empty block still has a line height.
        /// </summary>
        public void Resize()
        {
            CalculateTextSize(string.IsNullOrEmpty(Text) ? " " : Text, out _width, out _height);
        }

        /// <summary>
        /// Invisible blocks get no segment and no text element here.
        /// </summary>
        public void Draw()
        {
            if (!IsVisible)
            {
                return;
            }

            CreateSegmenmt();
            if (_textElement == null)
            {
                _textElement = SegmentKey.InsertText(HPS.Point.Zero(), Text);
            }
            else
            {
                // Replaces the existing text in place by deleting all its characters and inserting
                // the new text, so the same key is kept.
                _textElement.ShowText(out string existingText);
                _textElement.EditTextByDeletion(0, 0, (ulong)existingText.Length);
                _textElement.EditTextByInsertion(0, 0, (ulong)Text.Length, Text);
            }
        }

        public void UpdateUnderline()
        {
            if (SegmentKey != null)
            {
                SegmentKey.GetTextAttributeControl().SetUnderline(IsUnderline || _richTextGraphicModel.IsForcedUnderline);
            }
        }

        /// <summary>
        /// Wraps text into the MaxWidth by MaxHeight box by walking every block against a remaining
        /// width and height budget. Nothing happens for empty text or when either limit is unset.
        /// Overflowing text is split into pieces that are added to the block's _richTextBlocks,
        /// each marked StartWithNewLine. Blocks or pieces taller than the remaining height are
        /// hidden.
        /// </summary>
        public override void FitToMaximumSize()
        {
            if (string.IsNullOrEmpty(Text) || _richTextGraphicModel.MaxWidth == null || _richTextGraphicModel.MaxHeight == null)
            {
                return;
            }

            float height = _richTextGraphicModel.MaxHeight.Value;
            float width = _richTextGraphicModel.MaxWidth.Value;
            // ToArray snapshots the blocks, so pieces created inside the loop are not walked in
            // this pass.
            foreach (var textBlock in GetAllTextBlocks<RichTextBlockGraphicModel>().ToArray())
            {
                textBlock.Resize();
                // A block that starts a line resets the width budget and charges its height times
                // INTER_LINE_SPACE_OFFSET, so a block 10 high uses 15 of the height.
                if (textBlock.StartWithNewLine)
                {
                    width = _richTextGraphicModel.MaxWidth.Value;
                    height -= textBlock.Height * INTER_LINE_SPACE_OFFSET;
                }

                if (textBlock.Height > height)
                {
                    textBlock.IsVisible = false;
                    continue;
                }

                // Only blocks wider than the remaining width are scanned character by character.
                if (textBlock.Width > width)
                {
                    int segmentStart = 0;
                    int lastSeparatorIndex = 0;
                    bool wasLastCharSeparator = false;
                    for (int i = 0; i < textBlock.Text.Length; i++)
                    {
                        // lastSeparatorIndex ends on the first character after a run of
                        // separators, so a cut keeps the separator on the earlier line. In "ab cd"
                        // it becomes 2 at the space and 3 at 'c', and a cut there gives "ab " and
                        // "cd".
                        bool isSeparator = char.IsSeparator(textBlock.Text[i]);
                        if (isSeparator)
                        {
                            wasLastCharSeparator = true;
                            lastSeparatorIndex = i;
                        }
                        else
                        {
                            if (wasLastCharSeparator)
                            {
                                lastSeparatorIndex = i;
                            }
                            wasLastCharSeparator = false;
                        }

                        // Each character is measured on its own and its width charged to the
                        // budget. A character taller than the remaining height stops the scan.
                        textBlock.CalculateTextSize(textBlock.Text[i].ToString(), out var charWidth, out var charHeight);
                        if (charHeight > height)
                        {
                            break;
                        }


                        if (charWidth > width)
                        {
                            // When the first character does not fit, the block starts a fresh
                            // line. If the whole block then fits MaxWidth, scanning stops without
                            // a split.
                            if (i == 0)
                            {
                                width = _richTextGraphicModel.MaxWidth.Value;
                                if (!(textBlock.Width > width))
                                {
                                    break;
                                }
                                width -= charWidth;
                                continue;
                            }
                            int index;
                            // Cuts at the last word start when one was seen, otherwise at the
                            // current character. A value of 0 means no separator was recorded.
                            if (lastSeparatorIndex != 0)
                            {
                                index = lastSeparatorIndex;
                                lastSeparatorIndex = 0;
                            } 
                            else
                            {
                                index = i;
                            }

                            string cuttedText = textBlock.Text.Substring(segmentStart, index - segmentStart);
                            RichTextBlockGraphicModel cuttedTextBlock = (RichTextBlockGraphicModel)textBlock.CreateRichTextBlock(cuttedText, null, textBlock);
                            cuttedTextBlock.StartWithNewLine = true;

                            if (textBlock._richTextBlocks == null)
                            {
                                textBlock._richTextBlocks = new List<RichTextBlock>();
                            }
                            textBlock._richTextBlocks.Add(cuttedTextBlock);

                            segmentStart = index;

                            // After a cut the budgets follow the measured piece: width grows by
                            // the piece's width less the current character's width, and height
                            // loses the piece's height times INTER_LINE_SPACE_OFFSET.
                            cuttedTextBlock.Resize();
                            width += cuttedTextBlock.Width - charWidth;
                            height -= cuttedTextBlock.Height * INTER_LINE_SPACE_OFFSET;
                        }
                        else
                        {
                            width -= charWidth;

                        }
                    }

                    // No cut happened, so the whole block moves to a new line. It is hidden if too
                    // tall, and its size is charged to the budgets.
                    if (segmentStart == 0)
                    {
                        if (textBlock.Height > height)
                        {
                            textBlock.IsVisible = false;
                        }
                        width -= textBlock.Width;
                        height -= textBlock.Height * INTER_LINE_SPACE_OFFSET;
                        textBlock.StartWithNewLine = true;
                        continue;
                    }

                    // Nothing remains when the last cut ended at the end of the text.
                    if (segmentStart >= textBlock.Text.Length)
                    {
                        continue;
                    }

                    // The remaining tail becomes the last piece, on its own line, and is hidden if
                    // it overflows the height.
                    string lastCuttedText = textBlock.Text.Substring(segmentStart, textBlock.Text.Length - segmentStart);
                    RichTextBlockGraphicModel lastCuttedTextBlock = (RichTextBlockGraphicModel)textBlock.CreateRichTextBlock(lastCuttedText, null, textBlock);
                    lastCuttedTextBlock.StartWithNewLine = true;
                    lastCuttedTextBlock.Resize();
                    if (lastCuttedTextBlock.Height > height)
                    {
                        lastCuttedTextBlock.IsVisible = false;
                    }
                                            
                    if (textBlock._richTextBlocks == null)
                    {
                        textBlock._richTextBlocks = new List<RichTextBlock>();
                    }
                    textBlock._richTextBlocks.Add(lastCuttedTextBlock);
                }
            }
        }

        public RichTextBlockGraphicModel(RichTextGraphicModel richTextGraphicModel, string text, FontModel textFont, RichTextBlock parent = null) : base(text, textFont, parent)
        {
            _richTextGraphicModel = richTextGraphicModel;
            IsVisible = true;
        }
    }

    /// <summary>
    /// Owner of the block tree. Instances come only from CreateRichTextGraphicModel, and layout
    /// happens in Resize.
    /// </summary>
    public class RichTextGraphicModel : RichText
    {
        /// <summary>
        /// Fraction of the previous row's height added as a gap before each following row.
        /// </summary>
        public const float LineSpacingMultiplier = 0.5f;

        public enum TextHorizontalAlignment
        {
            Left,
            Right,
            Center

        }

        public enum TextVecticalAlignment
        {
            Top,
            Center
        }

        /// <summary>
        /// Root block, kept typed so its descendants can be enumerated as
        /// RichTextBlockGraphicModel.
        /// </summary>
        private RichTextBlockGraphicModel _richTextBlockGraphicModel;

        private bool _disposed = false;

        private bool _forceUnderline = false;

        /// <summary>
        /// Set at construction and on every text change; Draw runs FitToMaximumSize only while it
        /// is set.
        /// </summary>
        private bool _needToParseText = false;

        private TextHorizontalAlignment _textHorizontalAlignment = TextHorizontalAlignment.Left;

        public GraphicsModel GraphicsModel { get; private set; }

        public GraphicsView GraphicsView { get; private set; }

        public HPS.SegmentKey ParentSegmentKey { get; private set; } = null;

        public bool IsDrawnInModelSpace { get; private set; } = false;

        public TextVecticalAlignment VerticalAlignment { get; set; } = TextVecticalAlignment.Center;

        /// <summary>
        /// Changing the value reapplies underline to every block, and each block ORs it with its
        /// own flag.
        /// </summary>
        public bool IsForcedUnderline
        {
            get
            {
                return _forceUnderline;
            }
            set
            {
                if (_forceUnderline != value)
                {
                    _forceUnderline = value;
                    if (_richTextBlockGraphicModel != null)
                    {
                        foreach (var textBlock in _richTextBlockGraphicModel.GetAllTextBlocks<RichTextBlockGraphicModel>())
                        {
                            textBlock.UpdateUnderline();
                        }
                    }
                }
            }
        }

        public float Width { get; private set; }

        public float Height { get; private set; }

        /// <summary>
        /// Both limits must be set for wrapping to happen and for Resize to use MaxWidth as the
        /// layout width.
        /// </summary>
        public float? MaxWidth { get; private set; }

        public float? MaxHeight { get; private set; }

        /// <summary>
        /// Re-runs layout only after the first Draw, because Resize needs GraphicsView.
        /// </summary>
        public TextHorizontalAlignment HorizontalAlignment
        {
            get
            {
                return _textHorizontalAlignment;
            }
            set
            {
                if (_textHorizontalAlignment != value)
                {
                    _textHorizontalAlignment = value;
                    if (GraphicsView != null)
                    {
                        Resize();
                    }
                }
            }
        }

        public Rect EndCharacterRect { get; private set; }

        /// <summary>
        /// Drops the root reference only once; each block's segment is released in that block's own
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _richTextBlockGraphicModel = null;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Keeps the created root in _richTextBlockGraphicModel as well as returning it to the base
        /// class.
        /// </summary>
        protected override RichTextBlock CreateRootRichTextBlock()
        {
            return _richTextBlockGraphicModel = new RichTextBlockGraphicModel(this, Text, Font);
        }

        /// <summary>
        /// Pushes the new font to every block. Blocks without a segment skip it and pick up the
        /// font when their segment is created.
        /// </summary>
        protected override void OnFontChanged()
        {
            foreach (var textBlock in _richTextBlockGraphicModel.GetAllTextBlocks<RichTextBlockGraphicModel>())
            {
                textBlock.UpdateFont();
            }
        }

        protected override void OnTextSizeChanged()
        {
            if (GraphicsView != null)
            {
                Resize();
            }
        }

        /// <summary>
        /// Marks the text for re-fitting and, if the model has already been drawn, redraws into the
        /// same view and parent segment.
        /// </summary>
        protected override void OnTextChanged()
        {
            _needToParseText = true;

            if (GraphicsView != null)
            {
                Draw(GraphicsView, ParentSegmentKey);
            }
        }

        /// <summary>
        /// Must run before any measuring or layout, because blocks need ParentSegmentKey and
        /// GraphicsView to create and measure their segments.
        /// </summary>
        public void Draw(GraphicsView graphicsView, HPS.SegmentKey parentSegmentKey)
        {
            GraphicsView = graphicsView;
            ParentSegmentKey = parentSegmentKey;

            if (_needToParseText)
            {
                // Fitting runs before the blocks are drawn and laid out.
                _richTextBlock.FitToMaximumSize();
                _needToParseText = false;
            }

            foreach (var textBlock in _richTextBlockGraphicModel.GetAllTextBlocks<RichTextBlockGraphicModel>())
            {
                textBlock.Draw();
            }
            Resize();
        }

        /// <summary>
        /// Remeasures the root block and rebuilds the blocks only when its size changed, which
        /// happens for example when the aspect ratio used in CalculateTextSize changes.
        /// </summary>
        public void ViewSizeChanged()
        {
            if (_richTextBlock == null || MaxWidth == null || MaxHeight == null)
            {
                return;
            }

            RichTextBlockGraphicModel rootGraphicModel = (RichTextBlockGraphicModel)_richTextBlock;
            var oldWidth = rootGraphicModel.Width;
            var oldHeight = rootGraphicModel.Height;
            rootGraphicModel.Resize();

            if (!Math3DUtilities.Equal(oldWidth, rootGraphicModel.Width) || !Math3DUtilities.Equal(oldHeight, rootGraphicModel.Height))
            {
                UpdateRichTextBlocks();
            }
        }

        /// <summary>
        /// Stacks the rows downward. For each row with a created, visible block, it adds
        /// LineSpacingMultiplier times the previous row's height, then the tallest block's height.
        /// With two rows 10 high, Height ends at 25 and the rows' PositionY values are -10 and -25;
        /// the final shift of +12.5 moves them to 2.5 and -12.5.
        /// </summary>
        public void Resize()
        {
            // A 3D view without a view rectangle is not laid out, because measuring divides by its
            // extent.
            if (GraphicsView.ViewRectangle == null && GraphicsModel.Type == DocumentType.Document3D)
            {
                return;
            }

            Width = 0;
            Height = 0;
            // Top alignment starts Height at minus a quarter of MaxHeight, which is -10 for 40,
            // and this raises every row by that amount.
            if (MaxHeight != null && VerticalAlignment == TextVecticalAlignment.Top)
            {
                Height = -MaxHeight.Value / 4;
            }
            var textHeight = 0f;
            // In model space blocks advance toward negative X; in pixel space they advance toward
            // positive X.
            var widthMultiplicator = IsDrawnInModelSpace ? -1 : 1;
            var rows = _richTextBlockGraphicModel.GetRichTextRows<RichTextBlockGraphicModel>();
            var rowsWidths = new float[rows.Length];
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                var row = rows[rowIndex];
                if (row.All(x => x.SegmentKey == null || !x.IsVisible))
                {
                    continue;
                }

                var maxHeight = 0f;
                Height += textHeight * LineSpacingMultiplier;
                foreach (var textBlock in row)
                {
                    textBlock.Resize();
                    maxHeight = Math.Max(maxHeight, textBlock.Height);
                }
                Height += maxHeight;
                textHeight = maxHeight;
                var widthOffset = 0f;
                foreach (var textBlock  in row)
                {
                    textBlock.PositionX = -widthOffset * widthMultiplicator;
                    textBlock.PositionY = -Height;
                    widthOffset += textBlock.Width;
                }

                rowsWidths[rowIndex] = widthOffset;
                Width = Math.Max(Width, widthOffset);
            }

            // With both limits set, the layout width is MaxWidth rather than the width of the
            // widest row.
            if (MaxWidth != null && MaxHeight != null)
            {
                Width = MaxWidth.Value;
            }

            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                var row = rows[rowIndex];
                if (row.All(x => x.SegmentKey == null || !x.IsVisible))
                {
                    continue;
                }

                // The second pass shifts each block by half the layout width and half the total
                // height, then by the row's spare width for alignment. With Width 100 and a row 60
                // wide in pixels, Center moves the row back by 20 and Right moves it back by 40.
                foreach (var textBlock in row)
                {
                    textBlock.PositionX += Width * widthMultiplicator / 2;
                    if (_textHorizontalAlignment == TextHorizontalAlignment.Center)
                    {
                        textBlock.PositionX -= (Width - rowsWidths[rowIndex]) * widthMultiplicator / 2;
                    }
                    else if (_textHorizontalAlignment == TextHorizontalAlignment.Right)
                    {
                        textBlock.PositionX -= (Width - rowsWidths[rowIndex]) * widthMultiplicator;
                    }
                    textBlock.PositionY += Height/2;

                    // The matrix is set rather than combined, so repeated Resize calls do not
                    // accumulate offsets.
                    textBlock.SegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(textBlock.PositionX, textBlock.PositionY, 0));
                }
            }

            // Taken from the last block of the last row.
            EndCharacterRect = rows.Last().Last().EndCharacterRect;
        }

        /// <summary>
        /// Rebuilds the blocks only when a limit actually changes, within the Math3DUtilities.Equal
        /// tolerance, and the root block exists.
        /// </summary>
        public void SetMaxSize(float width, float height)
        {
            bool needUpdate = false;
            if (MaxWidth == null || !Math3DUtilities.Equal(MaxWidth.Value, width))
            {
                MaxWidth = width;
                needUpdate = true;
            }

            if (MaxHeight == null || !Math3DUtilities.Equal(MaxHeight.Value, height))
            {
                MaxHeight = height;
                needUpdate = true;
            }

            if (needUpdate && _richTextBlock != null)
            {
                UpdateRichTextBlocks();
            }
        }

        /// <summary>
        /// Falls back to the document's LabelsTextFont and sets the limits before the first
        /// UpdateRichTextBlocks, so that pass already sees them.
        /// </summary>
        public static RichTextGraphicModel CreateRichTextGraphicModel(GraphicsModel graphicsModel, string text, bool fixFontForUnsupportedCharacters, 
            FontModel textFont,
            bool isDrawnInModelSpace,
            float? maxWidth = null,
            float? maxHeight = null)
        {
            var result = new RichTextGraphicModel(graphicsModel, text, fixFontForUnsupportedCharacters, textFont ?? graphicsModel.LabelsTextFont, isDrawnInModelSpace)
            {
                MaxWidth = maxWidth,
                MaxHeight = maxHeight
            };
            result.UpdateRichTextBlocks();

            return result;
        }

        /// <summary>
        /// _needToParseText starts true, so the first Draw fits the text to the limits.
        /// </summary>
        private RichTextGraphicModel(GraphicsModel graphicsModel, string text, bool fixFontForUnsupportedCharacters, FontModel textFont, bool isDrawnInModelSpace) : base(text,  fixFontForUnsupportedCharacters, textFont)
        {
            GraphicsModel = graphicsModel;
            IsDrawnInModelSpace = isDrawnInModelSpace;
            _needToParseText = true;
            _textHorizontalAlignment = TextHorizontalAlignment.Left;
            VerticalAlignment = TextVecticalAlignment.Center;
        }
    }
}
