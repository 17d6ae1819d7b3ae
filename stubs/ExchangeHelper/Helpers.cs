// Stand-in for the native helper library that builds PRC drawings through the Exchange toolkit (outside code
// that no registry serves): the colour, hatching, line pattern and picture tables of the drawing being built.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SpinFire.LinearAlgebra.Primitives;

public static class ColorHelper
{
    /// <summary>The colour as one 0xAARRGGBB number and the name it is registered under.</summary>
    public static bool ConvertColor(Color color, out uint argb, out string colorName)
    {
        argb = ((uint)color.A << 24) | ((uint)color.R << 16) | ((uint)color.G << 8) | color.B;
        colorName = "#" + argb.ToString("X8");
        return true;
    }

    private static readonly List<string> hatchings = new List<string>();

    /// <summary>
    /// The index of the hatching style (colour, line width and pattern at the drawing's zoom) in the drawing's
    /// hatching table, added when new, and the name of its material.
    /// </summary>
    public static bool GetHatchingIndex(Color color, float lineWidth, double zoom, Point3D viewCenter, Point2D viewSize, bool hasLinePattern,
        uint linePatternIndex, out uint hatchingIndex, out string materialName)
    {
        ConvertColor(color, out _, out var colorName);
        materialName = $"Hatching {colorName} {lineWidth * zoom:0.###}" + (hasLinePattern ? $" pattern {linePatternIndex}" : string.Empty);
        lock (hatchings)
        {
            int index = hatchings.IndexOf(materialName);
            if (index < 0)
            {
                hatchings.Add(materialName);
                index = hatchings.Count - 1;
            }

            hatchingIndex = (uint)index;
        }

        return true;
    }
}

public static class LinePatternHelper
{
    private static readonly List<float[]> patterns = new List<float[]>();

    /// <summary>The index of the dash sequence in the drawing's line pattern table (added when new) and its name.</summary>
    public static bool GetLinePatternIndexAndMatching(float[] dashes, ref uint patternIndex, ref string patternName)
    {
        if (dashes == null || dashes.Length == 0)
        {
            return false;
        }

        lock (patterns)
        {
            int index = patterns.FindIndex(p => p.SequenceEqual(dashes));
            if (index < 0)
            {
                patterns.Add((float[])dashes.Clone());
                index = patterns.Count - 1;
            }

            patternIndex = (uint)index;
        }

        patternName = "Pattern " + patternIndex;
        return true;
    }
}

public static class TextureHelper
{
    /// <summary>An image as 32-bit BGRA pixels, bottom row first.</summary>
    public class TextureData
    {
        public TextureData(uint width, uint height, byte[] data) { Width = width; Height = height; Data = data; }
        public uint Width { get; }
        public uint Height { get; }
        public byte[] Data { get; }
    }

    /// <summary>A picture of the image, of the given size, with its lower-left corner at the given position.</summary>
    public static bool CreateLocalizedPolygon(TextureData texture, Point2D size, Point2D position, ref nint handle, ref string name)
    {
        if (texture == null || texture.Width == 0 || texture.Height == 0)
        {
            return false;
        }

        handle = ExchangeHelper.NewHandle();
        return true;
    }
}
