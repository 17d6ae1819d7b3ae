/*
 * Stores which of four point glyphs is chosen, under the fixed option name PointGlyph.
 */
using SpinFire.Graphics.Interfaces;
using static SpinFire.Graphics.Models.Options.PointGlyphOptionModel;

namespace SpinFire.Graphics.Models.Options;

public class PointGlyphOptionModel : EnumOptionModel<Glyph> {
    public enum Glyph { Cross, Circle, SolidCircle, Splat }

    public PointGlyphOptionModel(IImportExportModel importExportModel) : base(importExportModel, "PointGlyph") { }
}
