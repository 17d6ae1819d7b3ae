/*
 * Creates an HPS model, attaches it to a new view model and labels its root segment. It then uses
 * the portfolio shown at the top of that segment as the store for images, textures, glyphs and
 * line patterns, all defined by name. The constructor sets Portfolio, and every method here relies
 * on it. Layers starts empty, and LayerNode constructors add themselves to it.
 */
using System;
using System.Collections.Generic;
using HPS;

internal class ModelView : RenderHost
{
    #region Properties (4) 

    public HPS.Model Model { get; }

    public SpinFire.Visualize.ExtendedHPS.HpsViewModel ViewModel { get; }

    public PortfolioKey Portfolio { get; }
    
    public List<LayerNode> Layers { get; }

    #endregion Properties 

    #region Methods (6) 

    public void AddTexture(ImageData imageData, String imageName, String textureName, PointOrder interpolationFilter = PointOrder.Reverse, CapStyle decimationFilter = CapStyle.Flat)
    {

        // The image is registered first because the texture definition refers to the image
        // definition returned here.
        var imageDefinition = Portfolio.DefineImage(imageName, imageData.Image);
        var kit = new HPS.TextureOptionsKit();
        kit.SetParameterizationSource(HPS.Material.Texture.Parameterization.BottomLeftClamp);
        kit.SetTiling(HPS.Material.Texture.Tiling.None);
        // Reverse counts as "no choice", so the interpolation filter is set only for other values.
        if (interpolationFilter != PointOrder.Reverse)
            kit.SetInterpolationFilter(interpolationFilter);
        // In the same way, Flat leaves the decimation filter unset.
        if (decimationFilter != CapStyle.Flat)
            kit.SetDecimationFilter(decimationFilter);

        Portfolio.DefineTexture(textureName, imageDefinition, kit);
    }

    /// <summary>
    /// Builds a line pattern whose body is a single solid line with the named glyph as its start
    /// cap, and stores it under linePatternName. Both callers define the glyph in the portfolio
    /// before calling this.
    /// </summary>
    private void DefineGlyphLinePattern(in String glyphName, in String linePatternName, Single scaleFactor)
    {
        var glyphElement = new HPS.GlyphLinePatternElement();
        glyphElement.SetSource(glyphName);
        // The glyph weight is fixed in world units, while its size follows the line pattern
        // through scaleFactor.
        glyphElement.SetWeight(0.66f, HPS.LinePattern.SizeUnits.WorldDistance);
        glyphElement.SetSize(scaleFactor, HPS.LinePattern.SizeUnits.LinePattern);
        glyphElement.SetInsetBehavior(HPS.LinePattern.InsetBehavior.ScaleBody);
        var parallel = new HPS.LinePatternParallelKit();
        parallel.SetBody(new HPS.LinePatternElement[] { new HPS.SolidLinePatternElement() })
            .SetStartCap(glyphElement);
        var linePatternKit = new HPS.LinePatternKit();
        linePatternKit.SetParallels(new HPS.LinePatternParallelKit[] { parallel });
        Portfolio.DefineLinePattern(linePatternName, linePatternKit);
    }

    public String CreateGlyphLine(CharacterSet markerType, Single scaleFactor)
    {
        // Both names come from one lookup key, with the suffixes "glyph" and "line" added. Only
        // the pattern name is returned.
        var lookUpKey = HpsSceneBuilder.GetMarkerName(markerType, scaleFactor);
        var glyphName = lookUpKey + "glyph";
        var linePatternName = lookUpKey + "line";

        var glyphKit = HPS.GlyphKit.GetDefault(markerType);
        Portfolio.DefineGlyph(glyphName, glyphKit);
        DefineGlyphLinePattern(glyphName, linePatternName, scaleFactor);

        return linePatternName;
    }

    public String CreatePolylineGlyph(SByte radius, in SpinFire.LinearAlgebra.Primitives.Point2F offset, Orientation color, IList<SpinFire.LinearAlgebra.Primitives.Point2F> points, String markerName, Single scaleFactor)
    {
        var kit = new HPS.GlyphKit();
        kit.SetRadius(radius);
        kit.SetOffset(offset.ToGlyphPoint());
        int count = points.Count;
        HPS.GlyphPoint[] glyphPoints = new HPS.GlyphPoint[count];
        // Each coordinate is cast to sbyte, which drops any fraction.
        for (int i = 0; i < count; ++i)
            glyphPoints[i] = new HPS.GlyphPoint((sbyte)points[i].X, (sbyte)points[i].Y);
        HPS.LineGlyphElement element = new HPS.LineGlyphElement();
        element.SetPoints(glyphPoints);
        element.SetFill(color);
        kit.SetElements(new HPS.GlyphElement[] { element });

        // The scale is formatted with the invariant culture and at most two decimals. For example,
        // marker "Dot" with 1.5f gives "Dot1.5glyph" and "Dot1.5line", and 2.0f gives "Dot2glyph".
        var glyphName = markerName + scaleFactor.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "glyph";
        var linePatternName = markerName + scaleFactor.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "line";
        Portfolio.DefineGlyph(glyphName, kit);
        DefineGlyphLinePattern(glyphName, linePatternName, scaleFactor);

        return linePatternName;
    }

    /// <summary>
    /// Stores the given elements as the body of one parallel under markerName, with no caps set.
    /// </summary>
    public void DefineLinePatternElements(String markerName, HPS.LinePatternElement[] linePatterns)
    {
        var linePatternParallelKit = new HPS.LinePatternParallelKit();
        linePatternParallelKit.SetBody(linePatterns);
        var linePatternKit = new HPS.LinePatternKit();
        linePatternKit.SetParallel(linePatternParallelKit);
        Portfolio.DefineLinePattern(markerName, linePatternKit);
    }

    public void DefineDefaultLinePattern(HPS.LinePattern.Default defaultLineStyle)
    {
        HPS.LinePattern.Default ln_default = defaultLineStyle;
        // Registers the built-in HPS kit for this default under the name HpsSceneBuilder produces
        // for it.
        String lineStyleName = HpsSceneBuilder.GetPatternName(ln_default);
        HPS.LinePatternKit linePatternKit = HPS.LinePatternKit.GetDefault(ln_default);
        Portfolio.DefineLinePattern(lineStyleName, linePatternKit);
    }

    #endregion Methods 

    #region Constructors (1) 

    public ModelView(String viewName, String grayLineStyle = "Solid", Boolean lighting = false) : base(TextAlignment.Left)
    {
        ViewModel = SpinFire.Visualize.ExtendedHPS.HpsViewFactory.Create();
        Model = Factory.CreateModel();
        ViewModel.AttachModel(Model);
        Segment = Model.GetSegmentKey();
        UserLabel = viewName;

        Segment.GetPortfolioControl().ShowTop(out HPS.PortfolioKey portfolioKey);
        Portfolio = portfolioKey;
        // Whatever name is passed as grayLineStyle, it is bound to the 1-pixel solid default
        // pattern.
        Portfolio.DefineLinePattern(grayLineStyle, HPS.LinePatternKit.GetDefault(HPS.LinePattern.Default.Solid1PixelWeight));

        Layers = new List<LayerNode>();

        if (lighting)
        {
            // One camera-relative kit is inserted twice with different directions, giving two
            // distant lights, both with negative z.
            var topLights = new HPS.DistantLightKit().SetCameraRelative(true);

            topLights.SetDirection(new HPS.Vector(1, 1, -1));
            Segment.InsertDistantLight(topLights);

            topLights.SetDirection(new HPS.Vector(-1, -1, -1));
            Segment.InsertDistantLight(topLights);

            // These gray light and ambient colors are applied only when lighting is requested.
            Segment.GetMaterialMappingControl().SetLightColor(new HPS.RGBAColor(0.3f, 0.3f, 0.3f));
            Segment.GetMaterialMappingControl().SetAmbientLightColor(new HPS.RGBAColor(0.5f, 0.5f, 0.5f));
        }
    }

    #endregion Constructors 
}
