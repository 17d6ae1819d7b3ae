using SpinFire.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// A piece of text drawn in one font. A block whose text is split (into lines, or wrapped to a
    /// width) keeps the pieces as child blocks, and only blocks without children are laid out.
    /// </summary>
    public abstract class RichTextBlock : IDisposable
    {
        protected List<RichTextBlock> _richTextBlocks;

        private readonly RichTextBlock _parent;
        private bool _disposed;
        private bool? _needsFallbackFont;

        protected RichTextBlock(string text, FontModel textFont, RichTextBlock parent = null)
        {
            Text = text ?? string.Empty;
            Font = textFont;
            _parent = parent;
        }

        public string Text { get; }

        /// <summary>The block's own font; null takes the parent's.</summary>
        public FontModel Font { get; internal set; }

        /// <summary>True when the block begins a new row of text.</summary>
        public bool StartWithNewLine { get; set; }

        /// <summary>Characters the font cannot show are drawn with a font that has them.</summary>
        internal bool FixFontForUnsupportedCharacters { get; set; }

        private FontModel EffectiveFont => Font ?? _parent?.EffectiveFont;

        private bool FixesFont => FixFontForUnsupportedCharacters || (_parent?.FixesFont ?? false);

        public string FontName
        {
            get
            {
                string name = EffectiveFont?.Name;
                if (_needsFallbackFont == null)
                    _needsFallbackFont = FixesFont && name != null && !FontShowsText(name, Text) && FontModel.IsFontAvailable(FontModel.ArialUnicodeMS);
                return _needsFallbackFont.Value ? FontModel.ArialUnicodeMS : name;
            }
        }

        public double Size => EffectiveFont?.Size ?? 0;

        public bool IsBold => EffectiveFont?.IsBold ?? false;

        public bool IsItalic => EffectiveFont?.IsItalic ?? false;

        public bool IsUnderline => EffectiveFont?.IsUnderline ?? false;

        public bool IsStrikethrough => EffectiveFont?.IsStrikethrough ?? false;

        protected abstract RichTextBlock CreateRichTextBlock(string text, FontModel textFont, RichTextBlock parent);

        /// <summary>Fits the blocks into the available size; the plain block has no limit.</summary>
        public virtual void FitToMaximumSize()
        {
        }

        /// <summary>The blocks that are laid out (those not split further), in text order.</summary>
        public IEnumerable<T> GetAllTextBlocks<T>() where T : RichTextBlock
        {
            if (_richTextBlocks == null || _richTextBlocks.Count == 0)
            {
                if (this is T block)
                    yield return block;
                yield break;
            }

            foreach (RichTextBlock child in _richTextBlocks.ToList())
            {
                foreach (T block in child.GetAllTextBlocks<T>())
                    yield return block;
            }
        }

        /// <summary>The laid-out blocks grouped into rows; a block that starts a new line opens a row.</summary>
        public T[][] GetRichTextRows<T>() where T : RichTextBlock
        {
            var rows = new List<List<T>>();
            foreach (T block in GetAllTextBlocks<T>())
            {
                if (rows.Count == 0 || (block.StartWithNewLine && rows[rows.Count - 1].Count > 0))
                    rows.Add(new List<T>());
                rows[rows.Count - 1].Add(block);
            }

            return rows.Select(row => row.ToArray()).ToArray();
        }

        /// <summary>Splits the text at its line breaks into child blocks, each line after the first on a new row.</summary>
        internal void SplitIntoLines()
        {
            string[] lines = Text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            if (lines.Length < 2)
                return;

            _richTextBlocks = new List<RichTextBlock>();
            for (int index = 0; index < lines.Length; index++)
            {
                RichTextBlock line = CreateRichTextBlock(lines[index], null, this);
                line.StartWithNewLine = index > 0;
                _richTextBlocks.Add(line);
            }
        }

        private static bool FontShowsText(string fontName, string text)
        {
            if (!new Typeface(fontName).TryGetGlyphTypeface(out GlyphTypeface glyphTypeface))
                return true;
            return text.All(character => char.IsControl(character) || glyphTypeface.CharacterToGlyphMap.ContainsKey(character));
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing && _richTextBlocks != null)
            {
                _richTextBlocks.ForEach(block => block.Dispose());
                _richTextBlocks = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Text in a font, held as a tree of <see cref="RichTextBlock"/>s that derived classes measure,
    /// wrap and draw. Changing the text or the font rebuilds the blocks.
    /// </summary>
    public abstract class RichText : IDisposable
    {
        protected RichTextBlock _richTextBlock;

        private readonly bool _fixFontForUnsupportedCharacters;
        private string _text;
        private FontModel _font;
        private bool _disposed;

        protected RichText(string text, bool fixFontForUnsupportedCharacters, FontModel textFont)
        {
            _text = text ?? string.Empty;
            _fixFontForUnsupportedCharacters = fixFontForUnsupportedCharacters;
            _font = textFont;
        }

        public string Text
        {
            get => _text;
            set
            {
                value = value ?? string.Empty;
                if (_text == value)
                    return;
                _text = value;
                UpdateRichTextBlocks();
            }
        }

        public FontModel Font
        {
            get => _font;
            set
            {
                if (Equals(_font, value))
                    return;
                bool sizeChanged = _font == null || value == null || _font.Size != value.Size;
                _font = value;
                if (_richTextBlock == null)
                    return;
                _richTextBlock.Font = value;
                OnFontChanged();
                if (sizeChanged)
                    UpdateRichTextBlocks();
            }
        }

        protected abstract RichTextBlock CreateRootRichTextBlock();

        protected virtual void OnFontChanged()
        {
        }

        protected virtual void OnTextSizeChanged()
        {
        }

        protected virtual void OnTextChanged()
        {
        }

        /// <summary>Builds the blocks again from the text (one per line) and lets the derived class lay them out.</summary>
        public void UpdateRichTextBlocks()
        {
            _richTextBlock?.Dispose();
            _richTextBlock = CreateRootRichTextBlock();
            _richTextBlock.FixFontForUnsupportedCharacters = _fixFontForUnsupportedCharacters;
            _richTextBlock.SplitIntoLines();
            OnTextChanged();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                _richTextBlock?.Dispose();
                _richTextBlock = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
