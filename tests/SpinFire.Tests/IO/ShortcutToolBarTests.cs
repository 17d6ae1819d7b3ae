using SpinFire.IO.Models.ShortcutToolBar;
using SpinFire.IO.Utilities;
using Xunit;

namespace SpinFire.Tests.IO
{
    public class ShortcutToolBarTests
    {
        // The built-in bar (the one a viewer shows while the user has saved none) offers the
        // vertex note that its tool bar activates: the 2D tool bar knows VertexNote, the 3D one Vertex.
        [Theory]
        [InlineData(ShortcutToolBarModel.ShortcutToolBarType.ShortcutToolBar2D, "VertexNote", "Vertex")]
        [InlineData(ShortcutToolBarModel.ShortcutToolBarType.ShortcutToolBar3D, "Vertex", "VertexNote")]
        public void DefaultBar_OffersTheVertexNoteOfItsToolBar(ShortcutToolBarModel.ShortcutToolBarType type, string note, string otherNote)
        {
            var buttons = ShortcutToolBarUtilities.GetDefaultShortcutToolBarViews(type).ShortcutToolBarButtons;

            Assert.Contains(note, buttons);
            Assert.DoesNotContain(otherNote, buttons);
        }
    }
}
