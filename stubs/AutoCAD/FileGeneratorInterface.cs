// Stand-in for the DXF/DWG writer library that the AutoCAD export calls (outside code that no registry serves):
// the drawing-sheet side. It takes the sheets' layers, fonts, shapes and images as the export hands them over and
// keeps them; it has no DXF/DWG encoder, so writing the file fails with a message saying nothing was written.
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
        public FontDesc(string name, bool bold, bool italic) { Name = name; Bold = bold; Italic = italic; }
        public string Name { get; }
        public bool Bold { get; }
        public bool Italic { get; }
    }

    /// <summary>An image as 32-bit pixels, bottom row first.</summary>
    public class ImageDesc
    {
        public ImageDesc(uint width, uint height, bool hasTransparency, List<byte> pixels) { Width = width; Height = height; HasTransparency = hasTransparency; Pixels = pixels; }
        public uint Width { get; }
        public uint Height { get; }
        public bool HasTransparency { get; set; }
        public List<byte> Pixels { get; }
    }

    /// <summary>Where an image is placed: its lower-left corner, its size, and which image it shows.</summary>
    public class TextureDesc
    {
        public TextureDesc(Point2D placement, float sizeU, float sizeV, int imageIndex) { Placement = placement; SizeU = sizeU; SizeV = sizeV; ImageIndex = imageIndex; }
        public Point2D Placement { get; }
        public float SizeU { get; }
        public float SizeV { get; }
        public int ImageIndex { get; }
    }

    /// <summary>A radial hatch line of a clip region; Positions holds the number of points of each of the region's loops.</summary>
    public class ClipArrow
    {
        public ClipArrow(double angle, float radius, int loopCount) { Angle = angle; Radius = radius; Positions = new int[loopCount]; }
        public double Angle { get; }
        public float Radius { get; }
        public int[] Positions { get; }
    }

    public class TextDesc
    {
        public TextDesc(string text, Point2D position, int alignment, float height, float width, float scale, float rollAngle)
        {
            Text = text; Position = position; Alignment = alignment; Height = height; Width = width; Scale = scale; RollAngle = rollAngle;
        }
        public string Text { get; }
        public Point2D Position { get; }
        public int Alignment { get; }
        public float Height { get; }
        public float Width { get; }
        public float Scale { get; }
        public float RollAngle { get; }
    }

    public class ShapeData
    {
        public ShapeData(ShapeType type, Color color, float weight, ClipArrow clipArrow, TextDesc text, TextureDesc texture, List<Point2D> points)
        {
            Type = type; Color = color; Weight = weight; ClipArrow = clipArrow; Text = text; Texture = texture; Points = points;
        }
        public ShapeType Type { get; }
        public Color Color { get; }
        public float Weight { get; }
        public ClipArrow ClipArrow { get; }
        public TextDesc Text { get; }
        public TextureDesc Texture { get; }
        public List<Point2D> Points { get; }
    }

    /// <summary>The file being built: its name, layers and fonts, and the shapes and images given per layer.</summary>
    internal sealed class FileData
    {
        public string Directory, FileName, NameModifier;
        public bool PartOfAll;
        public List<string> Layers;
        public List<FontDesc> Fonts;
        public readonly Dictionary<string, List<ShapeData>> ShapesByLayer = new Dictionary<string, List<ShapeData>>();
        public readonly List<ImageDesc> Images = new List<ImageDesc>();
    }

    internal static FileData Current;

    public static bool BeginFile(string directory, string fileName, string nameModifier, List<string> layers, List<FontDesc> fonts, bool exportAll, out ErrorData error)
    {
        error = new ErrorData();
        Current = new FileData
        {
            Directory = directory, FileName = fileName, NameModifier = nameModifier, PartOfAll = exportAll,
            Layers = layers.ToList(), Fonts = fonts.ToList()
        };
        return true;
    }

    /// <summary>Adds the shapes to the layer, and the images from imageIndex on (imageIndex then points past them).</summary>
    public static bool ExportSegmentData(string layer, List<ShapeData> shapes, List<ImageDesc> images, ref int imageIndex, out ErrorData error)
    {
        error = new ErrorData();
        if (Current == null || !Current.Layers.Contains(layer))
        {
            error = new ErrorData($"The layer '{layer}' is not one of the file's layers.");
            return false;
        }

        if (!Current.ShapesByLayer.TryGetValue(layer, out var list))
        {
            Current.ShapesByLayer[layer] = list = new List<ShapeData>();
        }

        list.AddRange(shapes);
        for (; imageIndex < images.Count; imageIndex++)
        {
            Current.Images.Add(images[imageIndex]);
        }

        return true;
    }

    /// <summary>Forgets the file without writing it.</summary>
    public static void ClearInternal() { Current = null; }

    /// <summary>Writes the file: the stand-in has no DXF/DWG encoder, so it writes nothing and says so.</summary>
    public static bool ExportPostData(string filePath, out ErrorData error)
    {
        ClearInternal();
        error = AutoCADExportSystem.NotWritten(filePath);
        return false;
    }
}
