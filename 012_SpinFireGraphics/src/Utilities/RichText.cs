using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.Models;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// A piece of text in one font. A block whose text was split (into lines, or by wrapping) holds the pieces
    /// as its child blocks and shows them instead of its own text; a piece that starts with a new line opens a row.
    /// </summary>
    public abstract class RichTextBlock : IDisposable
    {
        protected internal List<RichTextBlock> _richTextBlocks;

        public RichTextBlock Parent { get; }
        public string Text { get; }
        public bool StartWithNewLine { get; set; }
        public string FontName { get; }
        public double Size { get; }
        public bool IsBold { get; }
        public bool IsItalic { get; }
        public bool IsUnderline { get; }
        public bool IsStrikethrough { get; }

        /// <summary>A block made without a font takes its parent's.</summary>
        protected RichTextBlock(string text, FontModel textFont, RichTextBlock parent = null)
        {
            Text = text ?? string.Empty;
            Parent = parent;
            FontName = textFont?.Name ?? parent?.FontName;
            Size = textFont?.Size ?? parent?.Size ?? 0;
            IsBold = textFont?.IsBold ?? parent?.IsBold ?? false;
            IsItalic = textFont?.IsItalic ?? parent?.IsItalic ?? false;
            IsUnderline = textFont?.IsUnderline ?? parent?.IsUnderline ?? false;
            IsStrikethrough = textFont?.IsStrikethrough ?? parent?.IsStrikethrough ?? false;
        }

        protected abstract RichTextBlock CreateRichTextBlock(string text, FontModel textFont, RichTextBlock parent);

        /// <summary>Splits the text at its line breaks into child blocks, each after the first starting a new row.</summary>
        internal void SplitLines()
        {
            var lines = Text.Replace("\r\n", "\n").Split('\n');
            if (lines.Length < 2) return;
            _richTextBlocks = lines.Select((line, i) =>
            {
                var block = CreateRichTextBlock(line, null, this);
                block.StartWithNewLine = i > 0;
                return block;
            }).ToList();
        }

        /// <summary>The blocks that show text, in reading order: this one, or the pieces it was split into.</summary>
        public IEnumerable<T> GetAllTextBlocks<T>() where T : RichTextBlock
        {
            if (_richTextBlocks == null || _richTextBlocks.Count == 0)
            {
                if (this is T block) yield return block;
                yield break;
            }
            foreach (var child in _richTextBlocks.ToArray())
                foreach (var block in child.GetAllTextBlocks<T>()) yield return block;
        }

        /// <summary>The text blocks grouped into rows.</summary>
        public T[][] GetRichTextRows<T>() where T : RichTextBlock
        {
            var rows = new List<List<T>>();
            foreach (var block in GetAllTextBlocks<T>())
            {
                if (rows.Count == 0 || block.StartWithNewLine && rows[rows.Count - 1].Count > 0) rows.Add(new List<T>());
                rows[rows.Count - 1].Add(block);
            }
            return rows.Select(row => row.ToArray()).ToArray();
        }

        /// <summary>Wraps the text into the space available; a block that knows no size leaves it as it is.</summary>
        public virtual void FitToMaximumSize() { }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _richTextBlocks != null)
                foreach (var block in _richTextBlocks) block.Dispose();
            _richTextBlocks = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>Text in a font, laid out as a tree of <see cref="RichTextBlock"/>s that subclasses draw.</summary>
    public abstract class RichText : IDisposable
    {
        private string _text;
        private FontModel _font;
        private readonly bool _fixFontForUnsupportedCharacters;

        protected RichTextBlock _richTextBlock;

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
                if (_text == value) return;
                _text = value ?? string.Empty;
                UpdateRichTextBlocks();
            }
        }

        /// <summary>
        /// The font the text is drawn in. When asked to, text with characters beyond Latin-1 is drawn in
        /// <see cref="FontModel.ArialUnicodeMS"/> where that font is installed.
        /// </summary>
        public FontModel Font
        {
            get
            {
                if (!_fixFontForUnsupportedCharacters || _font == null || !_text.Any(c => c > '\u00FF') || !FontModel.IsFontAvailable(FontModel.ArialUnicodeMS))
                    return _font;
                var data = _font.FontData;
                return new FontModel(new IO.Data.Markups.FontData
                {
                    Name = FontModel.ArialUnicodeMS, Size = data.Size, Weight = data.Weight, IsStrikethrough = data.IsStrikethrough,
                    IsUnderline = data.IsUnderline, Stretch = data.Stretch, Style = data.Style
                });
            }
            set
            {
                var sizeChanged = _font?.Size != value?.Size;
                _font = value;
                UpdateRichTextBlocks();
                OnFontChanged();
                if (sizeChanged) OnTextSizeChanged();
            }
        }

        protected abstract RichTextBlock CreateRootRichTextBlock();

        protected virtual void OnFontChanged() { }

        protected virtual void OnTextSizeChanged() { }

        protected virtual void OnTextChanged() { }

        /// <summary>Builds the blocks again from the text and font, then lets the subclass lay them out.</summary>
        public void UpdateRichTextBlocks()
        {
            _richTextBlock?.Dispose();
            _richTextBlock = CreateRootRichTextBlock();
            _richTextBlock.SplitLines();
            OnTextChanged();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) _richTextBlock?.Dispose();
            _richTextBlock = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
