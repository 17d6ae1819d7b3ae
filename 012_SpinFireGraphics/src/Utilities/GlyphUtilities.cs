namespace SpinFire.Graphics.Utilities
{
    using HPS;
    using SpinFire.Graphics.Models.Options;
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// An utility class for the glyphs used in graphics
    /// </summary>
    public static class GlyphUtilities
    {
        /// <summary>
        /// The suffix of glyph names.
        /// </summary>
        private const string GlyphSuffix = nameof(Glyph);

        /// <summary>
        /// The dictionary to save the custom arrowhead glyphs.
        /// </summary>
        private static Dictionary<PortfolioKey, Dictionary<Color, string>> savedArrowheadGlyph;

        /// <summary>
        /// Defines the types of glyph.
        /// </summary>
        public enum Glyph
        {
            SolidCircle,
            SimpleArrowHead,
            Cross,
            Circle,
            Splat,
            SolidDiamond,
            SolidBox,
            SolidTriangleLeft,
            SolidTriangleRight,
            PolyMarker
        }

        /// <summary>
        /// Gets the name of the glyph.
        /// </summary>
        /// <param name="glyph">The glyph.</param>
        /// <returns>The name of the glyph.</returns>
        public static string GetName(this Glyph glyph)
        {
            // Glyph names are the enum member name plus "Glyph", so SolidCircle maps to
            // "SolidCircleGlyph". Every DefineGlyph and lookup in this class uses this form, so
            // changing it breaks all existing lookups.
            return $"{glyph}{GlyphSuffix}";
        }

        /// <summary>
        /// Defines the custom glyphs.
        /// </summary>
        /// <param name="portfolioKey">The portfolio key.</param>
        private static void DefineCustomPointGlyphs(PortfolioKey portfolioKey)
        {
            // Define solid circle glyph
            GlyphKit toBeDefinedGlyphkit = GlyphKit.GetDefault(HPS.Glyph.Default.SolidCircle);
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.SolidCircle.GetName(), toBeDefinedGlyphkit);

            // Define circle glyph
            toBeDefinedGlyphkit = GlyphKit.GetDefault(HPS.Glyph.Default.Circle);
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.Circle.GetName(), toBeDefinedGlyphkit);

            // Define splat glyph
            toBeDefinedGlyphkit = GlyphKit.GetDefault(HPS.Glyph.Default.Splat);
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.Splat.GetName(), toBeDefinedGlyphkit);

            // Define solid diamond glyph
            toBeDefinedGlyphkit = GlyphKit.GetDefault(HPS.Glyph.Default.SolidDiamond);
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.SolidDiamond.GetName(), toBeDefinedGlyphkit);

            // Define solid box glyph
            toBeDefinedGlyphkit = GlyphKit.GetDefault(HPS.Glyph.Default.SolidBox);
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.SolidBox.GetName(), toBeDefinedGlyphkit);

            // Define solid triangle left glyph
            toBeDefinedGlyphkit = GlyphKit.GetDefault(HPS.Glyph.Default.SolidTriangleLeftV);
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.SolidTriangleLeft.GetName(), toBeDefinedGlyphkit);

            // Define solid triangle right glyph
            toBeDefinedGlyphkit = GlyphKit.GetDefault(HPS.Glyph.Default.SolidTriangleRightV);
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.SolidTriangleRight.GetName(), toBeDefinedGlyphkit);

            // Define poly marker glyph (the marks put on picked points, a circle)
            portfolioKey.DefineGlyph(GlyphUtilities.Glyph.PolyMarker.GetName(), GlyphKit.GetDefault(HPS.Glyph.Default.Circle));
        }

        /// <summary>
        /// Defines the simple arrow head glyph.
        /// </summary>
        /// <param name="color">Optional override color.</param>
        /// <returns>The glyph kit.</returns>
        private static GlyphKit DefineSimpleArrowHead(RGBAColor? color = null)
        {
            GlyphKit arrowHeadGlyphKit = new GlyphKit();

            // The radius matches the 16-unit length of the arrow lines, so the glyph spans its
            // full radius from the tip at the origin.
            arrowHeadGlyphKit.SetRadius(16);
            arrowHeadGlyphKit.SetOffset(new GlyphPoint(0, 0));

            // Three triangles of shrinking half-width (3, 2, 1) all start at the tip (0,0), and a
            // final centre line follows. Stacking them like this fills the arrowhead using line
            // elements only.
            var glyphPoints = new GlyphPoint[]
            {
                new GlyphPoint(0, 0), new GlyphPoint(16, 3), new GlyphPoint(16, -3),
                new GlyphPoint(0, 0), new GlyphPoint(16, 2), new GlyphPoint(16, -2),
                new GlyphPoint(0, 0), new GlyphPoint(16, 1), new GlyphPoint(16, -1),
                new GlyphPoint(0, 0), new GlyphPoint(16, 0)
            };

            LineGlyphElement lineGlyphElement = new LineGlyphElement();
            lineGlyphElement.SetPoints(glyphPoints);

            // With no colour, the line keeps the colour inherited from the segment. An explicit
            // colour fixes this glyph to that colour regardless of segment settings.
            if (color.HasValue)
            {
                lineGlyphElement.SetExplicitColor(color.Value);
            }

            GlyphElement[] glyphElements = new GlyphElement[] { lineGlyphElement };
            arrowHeadGlyphKit.SetElements(glyphElements);

            return arrowHeadGlyphKit;
        }

        /// <summary>
        /// Defines the simple arrow head glyph.
        /// </summary>
        /// <param name="portfolioKey">The portfolio key.</param>
        private static void DefineSimpleArrowHead(PortfolioKey portfolioKey)
        {
            portfolioKey.DefineGlyph(Glyph.SimpleArrowHead.GetName(), DefineSimpleArrowHead(color: null));
        }

        /// <summary>
        /// Gets the simple arrow head glyph.
        /// </summary>
        /// <param name="portfolioKey">The portfolio key.</param>
        /// <param name="color">The color.</param>
        /// <returns>The simple arrowhead glyph name of the given color.</returns>
        public static string GetSimpleColoredArrowHead(PortfolioKey portfolioKey, Color color)
        {
            // This throws KeyNotFoundException if DefineCustomGlyphs has not yet run for this
            // portfolio, or if DisposePortfolioResources has already removed it. The per-portfolio
            // cache makes each colour be defined only once per portfolio.
            if (savedArrowheadGlyph[portfolioKey].ContainsKey(color))
            {
                return savedArrowheadGlyph[portfolioKey][color];
            }

            // The name has no "Glyph" suffix, so it can never equal a GetName result.
            // Color.ToString() from System.Windows.Media gives a distinct string per ARGB value,
            // so each colour gets its own glyph name.
            var glyphName = Glyph.SimpleArrowHead.ToString() + color.ToString();
            portfolioKey.DefineGlyph(glyphName, DefineSimpleArrowHead(ColorUtilities.RGBAColorFromColor(color)));
            // The cache entry is added only after DefineGlyph returns, so if the definition
            // throws, nothing is recorded for that colour.
            savedArrowheadGlyph[portfolioKey].Add(color, glyphName);
            return glyphName;
        }

        /// <summary>
        /// Defines the cross glyph.
        /// </summary>
        /// <param name="portfolioKey">The portfolio key.</param>
        public static void DefineCrossGlyph(PortfolioKey portfolioKey)
        {
            GlyphKit crossGlyphKit = new GlyphKit();

            // With radius 1, the cross corners at (±1, ±1) fill the glyph box.
            crossGlyphKit.SetRadius(1);
            crossGlyphKit.SetOffset(new GlyphPoint(0, 0));

            var points1 = new GlyphPoint[]
            {
                new GlyphPoint(-1, -1),
                new GlyphPoint(1, 1)
            };

            var points2 = new GlyphPoint[]
            {
                new GlyphPoint(-1, 1),
                new GlyphPoint(1, -1)
            };

            GlyphElement[] glyphElements = new GlyphElement[]
            {
                new LineGlyphElement(points1),
                new LineGlyphElement(points2)
            };

            crossGlyphKit.SetElements(glyphElements);

            portfolioKey.DefineGlyph(Glyph.Cross.GetName(), crossGlyphKit);
        }

        /// <summary>
        /// Gets the point glyph.
        /// </summary>
        /// <param name="glyph">The glyph.</param>
        /// <returns>The glyph key.</returns>
        public static string GetPointGlyphName(PointGlyphOptionModel.Glyph glyph)
        {
            switch (glyph)
            {
                case PointGlyphOptionModel.Glyph.Cross:
                    return Glyph.Cross.GetName();
                case PointGlyphOptionModel.Glyph.Circle:
                    return Glyph.Circle.GetName();
                case PointGlyphOptionModel.Glyph.SolidCircle:
                    return Glyph.SolidCircle.GetName();
                case PointGlyphOptionModel.Glyph.Splat:
                    return Glyph.Splat.GetName();
            }

            // Options not listed in the switch return null, so callers must handle a null glyph
            // name.
            return null;
        }

        /// <summary>
        /// Defines the custom glyphs.
        /// </summary>
        /// <param name="portfolioKey">The portfolio key.</param>
        public static void DefineCustomGlyphs(PortfolioKey portfolioKey)
        {
            // All fixed glyphs are defined before the colour cache is registered. Colored
            // arrowheads requested later are defined lazily in GetSimpleColoredArrowHead.
            DefineCustomPointGlyphs(portfolioKey);
            DefineSimpleArrowHead(portfolioKey);
            DefineCrossGlyph(portfolioKey);

            if (savedArrowheadGlyph == null)
            {
                savedArrowheadGlyph = new Dictionary<PortfolioKey, Dictionary<Color, string>>();
            }

            // Dictionary.Add throws if this portfolio is already registered, so call this once per
            // portfolio, paired with DisposePortfolioResources.
            savedArrowheadGlyph.Add(portfolioKey, new Dictionary<Color, string>());
        }

        /// <summary>
        /// Disposes the resources in the given portfolio.
        /// </summary>
        /// <param name="portfolioKey">The portfolio key.</param>
        public static void DisposePortfolioResources(PortfolioKey portfolioKey)
        {
            // Only the cache entry is removed. Glyphs already defined in the portfolio are not
            // touched.
            savedArrowheadGlyph.Remove(portfolioKey);
        }
    }
}
