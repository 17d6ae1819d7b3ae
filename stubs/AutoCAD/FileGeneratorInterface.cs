// Stand-in for the DXF/DWG writer library that the AutoCAD export calls (outside code that no registry serves):
// the drawing-sheet side. It takes the sheets' layers, fonts, shapes and images as the export hands them over and
// checks that each shape's layer is one of the file's; it has no DXF/DWG encoder, so it keeps none of them, and
// writing the file fails with a message saying nothing was written.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SpinFire.Core.Diagnostics;
using SpinFire.LinearAlgebra.Primitives;

public static class FileGeneratorInterface
{
    public enum ShapeType { Line, PolyLine, Text, Image, ClipRegion }

    public enum TextAlignment { TopLeft, TopCenter, TopRight, CenterLeft, Center, CenterRight, BottomLeft, BottomCenter, BottomRight }

    public class FontDesc
    {
        public FontDesc(string name, bool bold, bool italic) { }
    }

    /// <summary>An image as 32-bit pixels, bottom row first.</summary>
    public class ImageDesc
    {
        public ImageDesc(uint width, uint height, bool hasTransparency, List<byte> pixels) { Pixels = pixels; }
        public bool HasTransparency { get; set; }
        public List<byte> Pixels { get; }
    }

    /// <summary>Where an image is placed: its lower-left corner, its size, and which image it shows.</summary>
    public class TextureDesc
    {
        public TextureDesc(Point2D placement, float sizeU, float sizeV, int imageIndex) { }
    }

    /// <summary>A radial hatch line of a clip region; Positions holds the number of points of each of the region's loops.</summary>
    public class ClipArrow
    {
        public ClipArrow(double angle, float radius, int loopCount) { Positions = new int[loopCount]; }
        public int[] Positions { get; }
    }

    public class TextDesc
    {
        public TextDesc(string text, Point2D position, int alignment, float height, float width, float scale, float rollAngle) { }
    }

    public class ShapeData
    {
        public ShapeData(ShapeType type, Color color, float weight, ClipArrow clipArrow, TextDesc text, TextureDesc texture, List<Point2D> points) { Points = points; }
        public List<Point2D> Points { get; }
    }

    /// <summary>The layers of the file being built.</summary>
    internal static List<string> CurrentLayers;

    public static bool BeginFile(string directory, string fileName, string nameModifier, List<string> layers, List<FontDesc> fonts, bool exportAll, out ErrorData error)
    {
        error = new ErrorData();
        CurrentLayers = layers.ToList();
        return true;
    }

    /// <summary>Checks the shapes' layer and takes the images from imageIndex on (imageIndex then points past them).</summary>
    public static bool ExportSegmentData(string layer, List<ShapeData> shapes, List<ImageDesc> images, ref int imageIndex, out ErrorData error)
    {
        error = new ErrorData();
        if (CurrentLayers == null || !CurrentLayers.Contains(layer))
        {
            error = new ErrorData($"The layer '{layer}' is not one of the file's layers.");
            return false;
        }

        imageIndex = System.Math.Max(imageIndex, images.Count);
        return true;
    }

    /// <summary>Forgets the file without writing it.</summary>
    public static void ClearInternal() { CurrentLayers = null; }

    /// <summary>Writes the file: the stand-in has no DXF/DWG encoder, so it writes nothing and says so.</summary>
    public static bool ExportPostData(string filePath, out ErrorData error)
    {
        ClearInternal();
        error = AutoCADExportSystem.NotWritten(filePath);
        return false;
    }
}
