using System.Linq;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models.Markups.Graphics;
using Xunit;

namespace SpinFire.Tests.Graphics
{
    public class RichTextTests
    {
        private sealed class Block : RichTextBlock
        {
            public Block(string text, RichTextBlock parent = null) : base(text, null, parent) { }

            protected override RichTextBlock CreateRichTextBlock(string text, FontModel textFont, RichTextBlock parent) => new Block(text, parent);
        }

        private sealed class NoteText : RichText
        {
            public NoteText(string text) : base(text, false, null) { }

            public RichTextBlock Root => _richTextBlock;

            protected override RichTextBlock CreateRootRichTextBlock() => new Block(Text);
        }

        [Fact]
        public void EachLineOfANoteIsARowOfItsOwn()
        {
            var note = new NoteText("first\r\nsecond\nthird");
            note.UpdateRichTextBlocks();

            var rows = note.Root.GetRichTextRows<Block>();

            Assert.Equal(new[] { "first", "second", "third" }, rows.Select(row => string.Concat(row.Select(block => block.Text))));
            note.Text = "one line";
            Assert.Equal("one line", note.Root.GetRichTextRows<Block>().Single().Single().Text);
        }
    }
}
