/*
 * Converts SpinFire graphics models into AutoCAD output through two paths. For 2D drawings, the
 * instance ExportToFile walks each sheet segment with ExportSegmentShapes, which turns HPS lines,
 * infinite lines, circles, ellipses, polygons, shells, textured planes and text into
 * FileGeneratorInterface shape records in scaled 2D coordinates, and writes one CAD layer per
 * sheet. For 3D scenes, ExtractData flattens assembly items into LayeredFileExporter.ExportData
 * layers of polygons and hands them to AutoCADExportSystem. ExportFile handles one model, while
 * ExportAll writes every model into one client file and passes shared name lists so that file and
 * layer names stay unique. Within one segment walk, the clip-region fields and the texture and
 * image name lists are shared state between the Export* helpers.
 */
using HPS;
using SpinFire.Common.Interfaces;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options.Export;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
  /// <summary>
  /// ExportModel subclass for the AutoCAD format. Callers set SaveFilePath (or pass it to the
  /// constructor) and then call ExportFile for a single model or ExportAll for several; both call
  /// ExportManager.InitExportSystem first.
  /// </summary>
  public class AutoCADExportModel : ExportModel
  {
    #region Constants

    /// <summary>
    /// Used by FinishClipRegion as the arrow radius when no other pending line runs within one
    /// degree of a given line.
    /// </summary>
    private const float CircleTessellation       = 0.2f;
    /// <summary>
    /// Multiplier that ScalarScale applies to the text height, only on the branch where the matrix
    /// determinant is positive.
    /// </summary>
    private const float SSCompensation           = 0.84666663f;
    private const string UnderlineStylingHPS     = @"\L";
    private const string StrikethroughStylingHPS = @"\K";
    private const string OverlineStylingHPS      = @"\O";
    private const string UnderlineStylingDXF     = @"%%u";
    private const string StrikethroughStylingDXF = @"%%k";
    private const string OverlineStylingDXF      = @"%%o";
    /// <summary>
    /// Applied only when the weight units are object space or world space; weights in any other
    /// unit are passed through unchanged.
    /// </summary>
    private const float MsToDxfLineWeightScale   = 0.3f; // There is no exact correlation between these values. This is just a good approximation.

    #endregion

    /// <summary>
    /// Replaces any illegal character from a file name/layer name
    /// </summary>
    private static readonly Regex s_invalidNameRegex = new Regex(@"[,<>/\\"":;?*|=`]", RegexOptions.Compiled);
    /// <summary>
    /// Name of the main-model layer. A drawing child whose user data carries this name is not given
    /// a layer of its own, and a solid item with this name keeps it as its layer in ExtractData.
    /// </summary>
    private static string s_mainModelName = AutoCADExportNames.MainModelName();
    /// <summary>
    /// Static, so it is shared by every instance. ExtractData sets it to true at the start of each
    /// call, so during that call every assembly item triggers the on-demand surface load.
    /// </summary>
    private static bool s_loadSurfacesOnExport = true;

    /// <summary>
    /// Backing field of SaveFilePath; the constructor sets it.
    /// </summary>
    private string            m_savePath;

    // List of Cached Definitions
    private List<string> m_textureDefinitionNameStrings;
    /// <summary>
    /// Parallel to m_textureDefinitionNameStrings: entry i is the source string of texture
    /// definition i. ExportTextures rebuilds both lists, and ExportPlane maps a texture name to its
    /// source through them.
    /// </summary>
    private List<string> m_textureDefinitionSourceStrings;
    /// <summary>
    /// Names of the portfolio's image definitions, in the order their ImageDesc entries were
    /// appended. ExportPlane uses the position where a source name matches as the image index of
    /// the texture.
    /// </summary>
    private List<string> m_imageDefinitionNameStrings;

    #region Vector Geometry Tesselation Members

    // The current Clip Region
    private Point[][]             m_prevClipRegion;
    /// <summary>
    /// Modelling matrix of the last infinite line added to the pending clip region.
    /// FinishClipRegion transforms every clip polygon point with it.
    /// </summary>
    private MatrixKit             m_modellingMatrixKit;
    /// <summary>
    /// Line color of the last infinite line added; every ClipRegion shape emitted by
    /// FinishClipRegion uses it.
    /// </summary>
    private System.Drawing.Color  m_currentColor;
    /// <summary>
    /// First points of the pending infinite lines, already transformed but not yet scaled. Index i
    /// here pairs with index i in m_clipPoints2.
    /// </summary>
    private List<Point>           m_clipPoints1;
    private List<Point>           m_clipPoints2;
    #endregion

    /// <summary>
    /// Hides the base Options with the AutoCAD-specific type; the constructor always assigns a
    /// non-null instance.
    /// </summary>
    public new AutoCADOptions Options { get; protected set; }

    /// <summary>
    /// Plain wrapper over m_savePath. ExportFile, ExportDrawing and ExportAll's BuildClientFile all
    /// write to this path.
    /// </summary>
    public override string SaveFilePath
    {
      get
      {
        return m_savePath;
      }

      set
      {
        m_savePath = value;
      }
    }

    /// <summary>
    /// Builds the transform that every exported point goes through before scaling: primitiveMatrix
    /// × (segmentMatrix × drawingSegmentMatrix), where these are the modelling matrices of the
    /// primitive's owning segment, the drawing root and the sheet segment.
    /// </summary>
    private static MatrixKit GetModellingMatrix(
      Key key,
      SegmentKey segment,
      SegmentKey segmentOwner)
    {
      key.Owner().ShowModellingMatrix(out MatrixKit primitiveMatrix);
      segmentOwner.ShowModellingMatrix(out MatrixKit drawingSegmentMatrix);
      segment.ShowModellingMatrix(out MatrixKit segmentMatrix);
      segmentMatrix.MultiplyAndAssign(drawingSegmentMatrix);
      return primitiveMatrix.Multiply(segmentMatrix);
    }

    /// <summary>
    /// Every character matched by s_invalidNameRegex becomes a space, and the result is trimmed.
    /// For example, "Part:1" becomes "Part 1", while ":::" trims to an empty string and becomes
    /// "Layer".
    /// </summary>
    private static string Sanitize(string s)
    {
      // Remove invalid characters for layer names
      var layerName = s_invalidNameRegex.Replace(s, " ");
      layerName = layerName.Trim();

      if (layerName.Length == 0)
      {
        layerName = "Layer";
      }

      return layerName;
    }

    /// <summary>
    /// Appends a " (n)" suffix when the uppercased name is already listed, then records the
    /// uppercased original name, not the suffixed one. With isName0 false and the list ["WALL"],
    /// "Wall" has count 1 and becomes "Wall (2)"; a later "wall" has count 2 and becomes "wall
    /// (3)". With isName0 true, the first duplicate gets "(1)" instead. A null list leaves the name
    /// untouched and records nothing.
    /// </summary>
    private static void ResolveLayerName(ref List<string> layerNames, ref string name, bool isName0 )
    {
      if (layerNames == null)
      {
        return;
      }

      var nameKey = name.ToUpper();
      var duplicatedLayers = layerNames.Count(n => n == nameKey);

      if (duplicatedLayers > 0)
      {
        int mult = duplicatedLayers + (isName0 ? 0 : 1);
        string suffix = " " + (isName0 ? "(" + mult.ToString() + ")" : "(" + mult.ToString() + ")");
        name = name + suffix;
      }

      layerNames.Add(nameKey);
    }

    /// <summary>
    /// Uses a fresh list on every call, so only duplicates inside data.Layers are renamed. Names
    /// are replaced in place, so the caller sees the suffixed names.
    /// </summary>
    private static void ResolveLayerNames(ref LayeredFileExporter.ExportData data)
    {
      List<string> names = new List<string>();
      for (int i = 0; i < data.Layers.Count; i++)
      {
        var name = data.Layers[i];
        ResolveLayerName(ref names, ref name, false);
        data.Layers[i] = name;
      }
    }

    /// <summary>
    /// Renames duplicate layers before writing, because data is passed on to AutoCADExportSystem
    /// unchanged apart from that.
    /// </summary>
    private static bool ExportToFile(string filePath,
      ref LayeredFileExporter.ExportData data, float scale, out ErrorData error )
    {
      ResolveLayerNames(ref data);
      return AutoCADExportSystem.ExportToFile(filePath, data, scale, out error);
    }

    /// <summary>
    /// Exports one drawing. Sheet layer names come from each child segment's user data and are
    /// reserved in layerNames. Fonts are registered with FileGeneratorInterface.BeginFile, and then
    /// each sheet's shapes are sent to the matching layer. With exportAll, nameModifier is kept and
    /// the file is left open for ExportAll. Otherwise nameModifier is replaced by the drawing's own
    /// name and the file is finished with ExportPostData.
    /// </summary>
    private bool ExportToFile(string filePath,
      Graphics2DModel graphicsModel,
      bool onlyVisible, 
      float scale, bool exportAll, string nameModifier,
      ref List<string> layerNames, out ErrorData error)
    {
      error = new ErrorData();

      // The first model key is taken as the drawing's root segment; its subsegments are treated as
      // the sheets.
      var drawingMainItem = graphicsModel.ModelKeys[0];

      // On failure the returned error is a default ErrorData. The callers then fall back to the
      // "ExportFailed" resource text, because they check for an empty message.
      if (!drawingMainItem.ShowUserData(out IntPtr[] sizes, out byte[][] bytes))
      {
        return false;
      }

      List<string> layers = new List<string>();
      List<FileGeneratorInterface.FontDesc> fonts = new List<FileGeneratorInterface.FontDesc>();
      List<FileGeneratorInterface.ImageDesc> images = new List<FileGeneratorInterface.ImageDesc>();

      if (!exportAll)
      {
        // The first user-data blob is decoded as UTF-16 text.
        var text = System.Text.Encoding.Unicode.GetString(bytes[0]);
        if( string.IsNullOrEmpty(text))
        {
          text = "Drawing";
        }
        nameModifier = text;
      }

      // Strip any invalid file characters.
      nameModifier = s_invalidNameRegex.Replace(nameModifier, " ");

      int numSkippedSheets = 0;
      bool[] sheetsToExport = null;
      // Builds sheetsToExport[i] = true for each visible child i of the first drawing branch. When
      // the mask stays null, every sheet is exported. This also happens when onlyVisible is set
      // but the root's first child is not a DrawingBranchItemModel.
      if (onlyVisible)
      {
        // In case of multi sheets, only export selected
        int numSelectedSheets = 0;
        if (graphicsModel.DrawingRoot.Children[0] is DrawingBranchItemModel drawing)
        {
          int drawingViewCount = drawing.Children.Count;
          sheetsToExport = new bool[drawingViewCount];
          for (int i = 0; i < drawingViewCount; ++i)
          {
            if (drawing.Children[i].IsVisible.GetValueOrDefault())
            {
              sheetsToExport[i] = true;
              ++numSelectedSheets;
            }
            else
            {
              ++numSkippedSheets;
            }
          }

          if (0 == numSelectedSheets)
          {
            // With a mask present and no visible sheet, export stops before any file is started.
            error = new ErrorData(System.Windows.Application.Current.TryFindResource("NoItemsSelectedForExport").ToString(), ""); 
            return false;
          }
        }
      }

      // Once any sheet is skipped, childSegments still includes skipped entries, so the later
      // loops switch to the filtered layerSegments list.
      bool someSheetSkipped = (numSkippedSheets > 0);

      // Find the next set of model paths to the children segments.
      List<SegmentKey> layerSegments = new List<SegmentKey>();

      // A drawing with no subsegments is exported as one segment: the root item itself.
      int childSegmentCount = (int)drawingMainItem.ShowSubsegments(out SegmentKey[] childSegments );
      if (0 == childSegmentCount)
      {
        // If there are no children, just create the file directly from the given graphics model.
        childSegments = new SegmentKey[ ] { drawingMainItem };
        childSegmentCount = 1;
      }

      // The main-model layer is always layers[0], and it is paired with the last child segment.
      layers.Add(s_mainModelName);
      layerSegments.Add(childSegments[childSegmentCount - 1]);

      bool forceMainModelShowsUp = false;

      // Walks children from last to first, so the mask index childSegmentCount - i runs opposite
      // to childIndex. For example, with 3 children, i = 3 reads childIndex 2 against mask entry
      // 0. The mask is only checked for children that carry user data.
      for (int i = childSegmentCount; i > 0; --i)
      {
        int childIndex = i - 1;
        string layerName;

        bool hasUserData = childSegments[childIndex].ShowUserData(out sizes, out bytes);
        if (hasUserData)
        {
          if (null != sheetsToExport && !sheetsToExport[childSegmentCount - i])
          {
            continue;
          }

          layerName = System.Text.Encoding.Unicode.GetString(bytes[0]);
          if (string.IsNullOrEmpty(layerName))
          {
            layerName = "Drawing View";
          }
          else
          {
            // Strip any invalid file characters.
            layerName = s_invalidNameRegex.Replace(layerName, " ");
            layerName = layerName.Trim();
          }

          // A child named after the main model is folded into layers[0] instead of getting its own
          // layer. The forceMainModelShowsUp flag shifts the layer index mapping below.
          if (layerName == s_mainModelName)
          {
            hasUserData = false;
            forceMainModelShowsUp = true;
          }
        }
        else
        {
          layerName = s_mainModelName;
        }

        // The name is reserved in the shared list even for children that are not added as layers.
        // This is how later drawings in ExportAll get suffixed names.
        ResolveLayerName(ref layerNames, ref layerName, false);

        if (hasUserData)
        {
          layers.Add(layerName);
          layerSegments.Add(childSegments[childIndex]);
        }
      }

      // Trace with children A, B, C, all carrying user data: layerSegments is built as [C, C, B,
      // A], and Reverse gives [A, B, C, C], while layers is [Main, C, B, A].
      layerSegments.Reverse();
      // From here on, childSegmentCount counts only the sheets that are exported.
      childSegmentCount -= numSkippedSheets;

      // One FontDesc per text item is collected from every exported segment before BeginFile,
      // which receives the complete font list.
      for (int idx = 0; idx < childSegmentCount; ++idx)
      {
        // If unselected sheets were cut, the lists are off
        CollectFonts(someSheetSkipped ? layerSegments[idx] : childSegments[idx], ref fonts);
      }

      string directory = System.IO.Path.GetDirectoryName(filePath);
      string fileName = System.IO.Path.GetFileName(filePath);
      if (!FileGeneratorInterface.BeginFile(directory, fileName, nameModifier, layers, fonts, exportAll, out error))
      {
        return false;
      }

      bool singleLayer = layers.Count == 1 && childSegmentCount == 1;
      // Passed by ref to every ExportSegmentData call, so image numbering continues across sheets
      // instead of restarting.
      int imageIndex = 0;

      for (int idx = 0; idx < childSegmentCount; ++idx)
      {
        List<FileGeneratorInterface.ShapeData> shapes = new List<FileGeneratorInterface.ShapeData>();

        ExportSegmentShapes( drawingMainItem,
          // If unselected sheets were cut, the lists are off
          (someSheetSkipped ? layerSegments[idx] : childSegments[idx] ),
          scale, 
          ref shapes,
          ref images);

        // Invert the index to match the visible sheets with the corresponding cad layer.
        int currentIdx = ( forceMainModelShowsUp || singleLayer ) ? childSegmentCount - 1 - idx : childSegmentCount - idx;

        if (!FileGeneratorInterface.ExportSegmentData(layers[currentIdx], shapes, images, ref imageIndex, out error))
        {
          return false;
        }
      }

      // In ExportAll mode this drawing is not finished here; ClearInternal runs instead of
      // ExportPostData, and ExportAll completes the output with BuildClientFile.
      if (exportAll)
      {
        FileGeneratorInterface.ClearInternal();
        return true;
      }

      return FileGeneratorInterface.ExportPostData(filePath, out error);
    }

    /// <summary>
    /// Converts every primitive found under segmentOwner, including its subsegments and includes,
    /// into shape records appended to shapeData. Any clip region still pending at the end is
    /// flushed. Always returns true.
    /// </summary>
    private bool ExportSegmentShapes(
      SegmentKey root,
      SegmentKey segmentOwner,
      float scale,
      ref List<FileGeneratorInterface.ShapeData> shapeData,
      ref List<FileGeneratorInterface.ImageDesc> imageDescs)
    {
      // The single null entry makes IsClipRegionEqual report a change for the first infinite line.
      // The FinishClipRegion call that follows returns early, because both point lists are empty.
      m_prevClipRegion = new Point[1][];
      m_clipPoints1    = new List<Point>();
      m_clipPoints2    = new List<Point>();

      // Latches: ExportTextures is retried on each shell until one call succeeds. After that, the
      // texture and image lists are not rebuilt for the rest of this segment.
      bool exportTextures = false;
      int numClipRegions = 0;

      SearchResults results;
      segmentOwner.Find(Search.Type.Everything, Search.Space.SubsegmentsAndIncludes, out results);
      SearchResultsIterator iter = results.GetIterator();

      while (iter.IsValid())
      {
        Key item = iter.GetItem();
        if (!item.Empty())
        {
          switch (item.Type())
          {
            case HPS.Type.LineKey:
              ExportLine(root,
                  segmentOwner,
                  new LineKey(item), scale, ref shapeData);
              break;
            case HPS.Type.InfiniteLineKey:
              ExportInfiniteLine(root,
                  segmentOwner,
                  new InfiniteLineKey(item),
                  scale, ref numClipRegions, ref shapeData);
              break;
            case HPS.Type.CircleKey:
              ExportCircle(root,
                  segmentOwner,
                  new CircleKey(item), scale, ref shapeData);
              break;
            case HPS.Type.EllipseKey:
              ExportEllipse(root,
                  segmentOwner,
                  new EllipseKey(item), scale, ref shapeData);
              break;
            case HPS.Type.PolygonKey:
              ExportPolygon(root,
                  segmentOwner,
                  new PolygonKey(item), scale, ref shapeData);
              break;
            case HPS.Type.ShellKey:
              if (!exportTextures)
              {
                exportTextures = ExportTextures(
                        root,
                        new ShellKey(item), ref imageDescs);
              }
              // A shell is tried as a textured image only once textures are loaded. ExportShell
              // writes it as a polyline when textures are missing or when ExportPlane rejects it.
              bool notExportedAsPlane = exportTextures &&
                  !ExportPlane(root,
                      segmentOwner,
                      new ShellKey(item), scale, ref shapeData, ref imageDescs);
              if (!exportTextures || notExportedAsPlane)
              {
                ExportShell(root,
                    segmentOwner,
                    new ShellKey(item), scale, ref shapeData);
              }

              break;
            case HPS.Type.TextKey:
              ExportText(root,
                  segmentOwner,
                  new TextKey(item), scale, ref shapeData);
              break;
          }
        }

        iter.Next();
      }

      // Infinite lines collected since the last region change have not been emitted yet, so they
      // are written here.
      if (m_clipPoints1.Count > 0)
      {
        FinishClipRegion(scale, ref shapeData);
      }

      return true;
    }

    /// <summary>
    /// Only an RGB or RGBA line material yields its color; any other material, or no color set,
    /// gives white.
    /// </summary>
    private static System.Drawing.Color GetLineAttributeColor(Key key)
    {
      if (key.Owner().GetMaterialMappingControl().ShowLineColor(out HPS.Material.Type materialType, out RGBAColor rgbaColor, out float lineAlpha))
      {
        if (materialType == HPS.Material.Type.RGBAColor || materialType == HPS.Material.Type.RGBColor)
        {
          return ColorConversions.ToDrawingColor(rgbaColor);
        }
      }

      return System.Drawing.Color.White;
    }

    /// <summary>
    /// Reads the diffuse face channel. As with line colors, any non-RGB material falls back to
    /// white.
    /// </summary>
    private static System.Drawing.Color GetFaceLineColor(Key key)
    {
      if (key.Owner().GetMaterialMappingControl().ShowFaceChannel(HPS.Material.Channel.DiffuseColor, out HPS.Material.Type materialType, out RGBAColor rgba, out string textureName, out _))
      {
        if (materialType == HPS.Material.Type.RGBAColor || materialType == HPS.Material.Type.RGBColor)
        {
          return ColorConversions.ToDrawingColor(rgba);
        }
      }

      return System.Drawing.Color.White;
    }

    /// <summary>
    /// Clears elements 12 and 13, then measures how the matrix stretches the unit Y direction. If
    /// the determinant is positive, it returns value / length2D × SSCompensation; otherwise it
    /// returns value × full 3D length. A zero length is treated as 1. For example, with a uniform
    /// scale of 2 and value 1, a positive determinant gives 1 / 2 × 0.84666663 ≈ 0.4233, while a
    /// non-positive one gives 2.
    /// </summary>
    private static float ScalarScale(MatrixKit matKit, float value)
    {
      var scaleMatKit = matKit;
      scaleMatKit.SetElement(12, 0.0f);
      scaleMatKit.SetElement(13, 0.0f);

      float scalar = 0.0f;
      scaleMatKit.ShowDeterminant(out float matrixDeterminant);
      if (matrixDeterminant > 0.0f )
      {
        var t = new Vector(0.0f, 1.0f, 0.0f);
        t = scaleMatKit.Transform(t);
        scalar = (float)t.Length2D();
        scalar = (scalar == 0.0f) ? 1.0f : scalar;
        return value / scalar * SSCompensation;
      }

      var v = new Point(0.0f, 1.0f, 0.0f);
      v = scaleMatKit.Transform(v);
      scalar = (float)Math.Sqrt((v.x * v.x) + (v.y * v.y) + (v.z * v.z));
      scalar = (scalar == 0.0f) ? 1.0f : scalar;
      return value * scalar;
    }

    /// <summary>
    /// Maps the nine HPS alignments one to one; any other value becomes TopLeft.
    /// </summary>
    private static FileGeneratorInterface.TextAlignment GetAutoCADAlignment(HPS.Text.Alignment hps)
    {
      switch (hps)
      {
        case HPS.Text.Alignment.BottomCenter:
          return FileGeneratorInterface.TextAlignment.BottomCenter;
        case HPS.Text.Alignment.BottomLeft:
          return FileGeneratorInterface.TextAlignment.BottomLeft;
        case HPS.Text.Alignment.BottomRight:
          return FileGeneratorInterface.TextAlignment.BottomRight;
        case HPS.Text.Alignment.Center:
          return FileGeneratorInterface.TextAlignment.Center;
        case HPS.Text.Alignment.CenterLeft:
          return FileGeneratorInterface.TextAlignment.CenterLeft;
        case HPS.Text.Alignment.CenterRight:
          return FileGeneratorInterface.TextAlignment.CenterRight;
        case HPS.Text.Alignment.TopCenter:
          return FileGeneratorInterface.TextAlignment.TopCenter;
        case HPS.Text.Alignment.TopLeft:
          return FileGeneratorInterface.TextAlignment.TopLeft;
        case HPS.Text.Alignment.TopRight:
          return FileGeneratorInterface.TextAlignment.TopRight;
      }

      return FileGeneratorInterface.TextAlignment.TopLeft;
    }

    /// <summary>
    /// Null arrays, a different polygon count, a null polygon, or any point mismatch (compared with
    /// the default equality of Point) all count as different.
    /// </summary>
    private static bool IsClipRegionEqual(Point[][] region1, Point[][] region2)
    {
      if (region1 == null || region2 == null || region1.Length != region2.Length)
        return false;

      for (int i = 0; i < region1.Length; i++)
      {
        if (region1[i] == null || region2[i] == null ||
            region1[i].Length != region2[i].Length ||
            !region1[i].SequenceEqual(region2[i]))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Rebuilds the texture and image name lists from the top portfolio of segment, and appends one
    /// ImageDesc per image definition to desc. Pixels are stored bottom row first in B, G, R, A
    /// order. Returns true only when the shell has vertex parameters and both definition lookups
    /// succeed.
    /// </summary>
    private bool ExportTextures(
      SegmentKey segment,
      ShellKey shell,
      ref List<FileGeneratorInterface.ImageDesc> desc)
    {
      // Get the vertex parameters
      if (!shell.ShowVertexParameters(out bool[] normals, out float[] textures))
      {
        // The caller treats false as "not loaded yet" and retries on the next shell.
        return false;
      }

      m_textureDefinitionNameStrings = new List<string>();
      m_textureDefinitionSourceStrings = new List<string>();
      m_imageDefinitionNameStrings = new List<string>();

      segment.GetPortfolioControl().ShowTop(out PortfolioKey portfolio);

      // Collect the texture definitions
      if (portfolio.ShowAllTextureDefinitions(out TextureDefinition[] textureDefinitions))
      {
        foreach (var def in textureDefinitions)
        {
          m_textureDefinitionNameStrings.Add(def.Name());
          def.ShowSource(out string source);
          m_textureDefinitionSourceStrings.Add(source);
        }
      }
      else
      {
        return false;
      }

      // Collect the image definitions
      if (portfolio.ShowAllImageDefinitions(out ImageDefinition[] images))
      {
        for (int i = 0; i < images.Length; i++)
        {
          m_imageDefinitionNameStrings.Add(images[i].Name());

          // Get underlying image data.
          images[i].Show(out ImageKit kit);
          kit.ShowSize(out uint width, out uint height);
          kit.ShowFormat(out HPS.Image.Format format);

          // Set up target images metadata
          desc.Add(new FileGeneratorInterface.ImageDesc(width, height, false, new List<byte>() ));
          
          int idx = desc.Count - 1;

          // Extract data
          var converted = kit;
          // Anything but grayscale is converted to RGBA, so the loops below can assume 4 bytes per
          // pixel.
          if (format != HPS.Image.Format.Grayscale)
          {
            converted.Convert(HPS.Image.Format.RGBA);
            converted.ShowData(out byte[] bytes);
            // For a 2×2 image this is 16 bytes. The scan stops at the first pixel whose alpha is
            // not 255.
            uint numBytes = width * height * 4;
            for (uint b = 0; b < numBytes; b += 4)
            {
              if (bytes[b + 3] != 255)
              {
                // Transparency check
                desc[idx].HasTransparency = true;
                break;
              }
            }

            for (uint row = 0; row < height; ++row)
            {
              for (uint col = 0; col < width; ++col)
              {
                // Origin is top left corner in HOOPS, the target has its origin bottom left.
                // The color channels are written in the order 2, 1, 0, the alpha channel stays last.
                uint idx_pos = ((height - 1 - row) * width + col) * 4;
                desc[idx].Pixels.Add(bytes[idx_pos + 2]);
                desc[idx].Pixels.Add(bytes[idx_pos + 1]);
                desc[idx].Pixels.Add(bytes[idx_pos]);
                desc[idx].Pixels.Add(bytes[idx_pos + 3]);
              }
            }
          }
          else
          {
            converted.ShowData(out byte[] bytes);
            
            for (uint row = 0; row < height; ++row)
            {
              for (uint col = 0; col < width; ++col)
              {
                // Origin is top left corner in HOOPS, the target has its origin bottom left.
                // The grey value is copied into each color channel, the image is opaque.
                byte px = bytes[((height - 1 - row) * width + col)];
                desc[idx].Pixels.Add(px);
                desc[idx].Pixels.Add(px);
                desc[idx].Pixels.Add(px);
                desc[idx].Pixels.Add(255);
              }
            }
          }
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Writes a textured shell as one Image shape. The shell's X/Y bounding box, transformed and
    /// scaled, gives the placement and size. The texture name is resolved through the definition
    /// lists to an image index. Returns false whenever any step fails, and the caller then exports
    /// the shell as a polyline instead.
    /// </summary>
    private bool ExportPlane( 
      SegmentKey segment,
      SegmentKey segmentOwner,
      ShellKey shell,
      float scale,
      ref List<FileGeneratorInterface.ShapeData> shapeData ,
      ref List<FileGeneratorInterface.ImageDesc> textures)
    {
      // Without any ImageDesc there is nothing to reference, so the shell falls back to
      // ExportShell.
      if (textures.Count == 0)
      {
        return false;
      }

      SpinFire.LinearAlgebra.Primitives.Point2D placement;
      float sizeU;
      float sizeV;

      // Get UVs and transform
      if (shell.Owner().GetMaterialMappingControl().ShowFaceChannel(HPS.Material.Channel.DiffuseTexture, 0, out HPS.Material.Type type, out RGBAColor rgbaColor, out string textureName, out float rotationInDegrees))
      {
        if (!shell.ShowPoints(out Point[] points))
        {
          return false;
        }

        // Computes the bounding range of the shell points in X and Y, which serves as the texture
        // extent. Each point is tested against both the minimum and the maximum.
        float textureOffsetU = float.MaxValue;
        // Holds the largest X value, not a width; the width is computed later as textureRangeU -
        // textureOffsetU.
        float textureRangeU = float.MinValue;
        float textureOffsetV = float.MaxValue;
        float textureRangeV = float.MinValue;
        for (int pointIdx = 0; pointIdx < points.Length; ++pointIdx)
        {
          float u = points[pointIdx].x;
          float v = points[pointIdx].y;

          if (u < textureOffsetU)
          {
            textureOffsetU = u;
          }
          if (u > textureRangeU)
          {
            textureRangeU = u;
          }

          if (v < textureOffsetV)
          {
            textureOffsetV = v;
          }
          if (v > textureRangeV)
          {
            textureRangeV = v;
          }
        }

        // Worked example: X spans 0..10, Y spans 0..5, m00 = 2, m11 = -1, scale 0.5. Because m11
        // is negative, the V offset is the top edge (5). sizeU = 10 × 0.5 × 2 = 10 and sizeV = 5 ×
        // 0.5 × 1 = 2.5. Only diagonal elements 0 and 5 enter the size.
        var m = GetModellingMatrix(new Key(shell), segment, segmentOwner);
        m.ShowElement(0, out float m00);
        m.ShowElement(5, out float m11);
        float offsetU = textureOffsetU;
        float offsetV = (m11 < 0.0f ? textureRangeV : textureOffsetV);
        m11 = Math.Abs(m11);
        sizeU = (textureRangeU - textureOffsetU) * scale * m00;
        sizeV = (textureRangeV - textureOffsetV) * scale * m11;
        Point offset = m.Transform(new Point(offsetU, offsetV, 0.0f)) * scale;
        placement = new SpinFire.LinearAlgebra.Primitives.Point2D(offset.x, offset.y);
        int[] faces;
        if (!shell.ShowFacelist(out faces))
        {
          return false;
        }
        // Compares the transformed Y of the vertices at face-list positions 1 and 4; when the
        // first is higher, sizeV is negated.
        float textureV0 = m.Transform(points[faces[1]]).y;
        float textureV1 = m.Transform(points[faces[4]]).y;
        if (textureV0 > textureV1)
        {
          sizeV = -sizeV;
        }
      }
      else
      {
        return false;
      }

      // The channel's texture name is looked up in the definition names to obtain its source
      // string. An unknown name rejects the plane.
      string name = string.Empty;
      for (int i = 0; i < m_textureDefinitionNameStrings.Count; ++i)
      {
        if (m_textureDefinitionNameStrings[i] == textureName)
        {
          name = m_textureDefinitionSourceStrings[i];
          break;
        }
      }

      if (string.IsNullOrEmpty(name))
      {
        return false;
      }

      int imgEntryIndex = -1;
      for (int i = 0; i < m_imageDefinitionNameStrings.Count; ++i)
      {
        if (m_imageDefinitionNameStrings[i] == name)
        {
          imgEntryIndex = i;
          break;
        }
      }

      if (imgEntryIndex == -1)
      {
        // Something is wrong with the mapping, skip values.
        return false;
      }

      var texture = new FileGeneratorInterface.TextureDesc(placement, sizeU, sizeV, imgEntryIndex);

      // The shape color is white, carrying only the alpha of the shell's face color.
      shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.Image, System.Drawing.Color.FromArgb(GetFaceLineColor(new Key(shell)).A, 255, 255, 255), 1.0f, null, null, texture, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));

      return true;  
    }

    /// <summary>
    /// Writes a line as a Line shape, after applying the composite matrix and scale. A line with a
    /// fully transparent RGBA color and line selectability off is skipped entirely. Patterns named
    /// like "arrow&lt;n&gt;line" or "closedtriangle&lt;n&gt;line" also add an arrow head at the
    /// first point, and pull the line back so it ends at the head.
    /// </summary>
    private static void ExportLine(
      SegmentKey segment,
      SegmentKey segmentOwner,
      LineKey line, float scale, 
      ref List<FileGeneratorInterface.ShapeData> shapeData)
    {
      if (!line.ShowPoints(out Point[] points))
      {
        return;
      }

      SegmentKey owner = line.Owner();
      if (owner.GetMaterialMappingControl().ShowLineColor(out HPS.Material.Type materialType, out RGBAColor rgbaColor, out float lineAlpha) &&
          materialType == HPS.Material.Type.RGBAColor && rgbaColor.alpha == 0.0f &&
          owner.GetSelectabilityControl().ShowLines(out Selectability.Value selectability) && selectability == Selectability.Value.Off)
        return;

      owner.GetLineAttributeControl().ShowWeight(out float msLineWeight, out HPS.Line.SizeUnits msLineWeightUnits);
      // Example: a weight of 2 in world space becomes 0.6, while a weight of 2 in any other unit
      // stays 2.
      float dxfLineWeight = ( msLineWeightUnits == HPS.Line.SizeUnits.ObjectSpace || msLineWeightUnits == HPS.Line.SizeUnits.WorldSpace ) ? msLineWeight * MsToDxfLineWeightScale : msLineWeight;

      owner.GetLineAttributeControl().ShowPattern(out string patternName, out LinePatternOptionsKit patternOptions);
      if (!string.IsNullOrEmpty(patternName) && patternName != "Solid" && patternName != "Dashed" && patternName.Contains("line"))
      {
        bool hasArrow = patternName.Contains("arrow");
        bool hasTriArrow = patternName.Contains("closedtriangle");

        int headPatternFirstIdx;
        // The radius is the text between the prefix and the trailing "line". For example,
        // "arrow12line" has end index 11 - 4 = 7, and Substring(5, 2) gives "12". For
        // "closedtriangle8line", Substring(14, 1) gives "8". When the parse fails, mustExtract
        // stays false and a plain line is written.
        int endOfPatternString = patternName.Length - "line".Length; // The index where the arrow size ends.
        var mustExtract = false;
        float lineArrowRadius = 0.0f;

        if (hasTriArrow)
        {
          headPatternFirstIdx = "closedtriangle".Length;
          mustExtract = float.TryParse(patternName.Substring(headPatternFirstIdx, (endOfPatternString - headPatternFirstIdx)), out lineArrowRadius);
        }
        else if (hasArrow)
        {
          headPatternFirstIdx = "arrow".Length;
          mustExtract = float.TryParse(patternName.Substring(headPatternFirstIdx, (endOfPatternString - headPatternFirstIdx)), out lineArrowRadius);
        }

        if (mustExtract) { 
          // Head end Point
          Point head     = points[1];
          Point tip      = points[0];
          float distHeader = lineArrowRadius * 0.5f;
          Vector lineDir = (tip - head).Normalize(false, 1e-20f);
          // This is shortening the line so that it ends at the arrow head.
          Point adjustedTip = new Point(-lineDir * distHeader + new Vector(tip));
          float lineAngleForTriangle = (float)(Math.Atan2(lineDir.y, lineDir.x) * (180.0 / Math.PI));
          float headSize = lineArrowRadius * 0.09090909f;
          MatrixKit headMatrix = MatrixKit.GetDefault().Rotate(0, 0, lineAngleForTriangle);

          Point headTop = new Point(headMatrix.Transform(new Point(0.0f, headSize, tip.z)) + new Vector(adjustedTip));
          Point headBottom = new Point(headMatrix.Transform(new Point(0.0f, -headSize, tip.z)) + new Vector(adjustedTip));
          // The first point is repeated at the end so the head outline closes.
          Point[] headPoints = { headTop, headBottom, tip, headTop };

          // A closed-triangle head is written as a Line shape carrying the line's weight; a plain
          // arrow head is written as a PolyLine with weight 1.
          if (hasTriArrow)
          {
            shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.Line, ColorConversions.ToDrawingColor(rgbaColor), dxfLineWeight, null, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));
          }
          else
          {
            shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.PolyLine, ColorConversions.ToDrawingColor(rgbaColor), 1.0f, null, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));
          }
          MatrixKit trMatrix = GetModellingMatrix(new Key(line), segment, segmentOwner);

          for (int pointIdx = 0; pointIdx < headPoints.Length; ++pointIdx)
          {
            Point p = trMatrix.Transform(headPoints[pointIdx]) * scale;
            shapeData[shapeData.Count - 1].Points.Add(new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y));
          }

          // Replacing the first point makes the shaft written below stop at the base of the head
          // instead of running through it.
          points[0] = adjustedTip;
        }
      }

      shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.Line, ColorConversions.ToDrawingColor(rgbaColor), dxfLineWeight, null, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));

      // Apply the root and local coordinate system layer.
      var mat = GetModellingMatrix(new Key(line), segment, segmentOwner);

      // Apply Scale
      for (int pointIdx = 0; pointIdx < points.Length; ++pointIdx)
      {
        Point p = mat.Transform(points[pointIdx]) * scale;
        shapeData[shapeData.Count - 1].Points.Add(new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y));
      }
    }

    /// <summary>
    /// Rays are ignored. Each other infinite line is transformed (but not scaled) and queued with
    /// its owner's clip region. When the region differs from the pending one, the pending lines are
    /// flushed first. Lines whose owner has no clip region are dropped.
    /// </summary>
    private void ExportInfiniteLine(
      SegmentKey segment,
      SegmentKey segmentOwner,
      InfiniteLineKey line, float scale,
      ref int numClipRegions, 
      ref List<FileGeneratorInterface.ShapeData> shapeData)
    {
      line.ShowType(out InfiniteLine.Type type);
      if (type == InfiniteLine.Type.Ray)
        return;

      MatrixKit mat = GetModellingMatrix(new Key(line), segment, segmentOwner);
      if (!line.ShowFirst(out Point first) || !line.ShowSecond(out Point second))
        return;

      first = mat.Transform(first);
      second = mat.Transform(second);

      // If the clip region changed, finish the previous clip region first.
      if (!line.Owner().GetDrawingAttributeControl().ShowClipRegion(out Point[][] clipRegion, out HPS.Drawing.ClipSpace clipPlane, out HPS.Drawing.ClipOperation clipOps))
        return;

      System.Drawing.Color currentColor = GetLineAttributeColor(new Key(line));

      // The flush must happen before m_prevClipRegion is overwritten, because FinishClipRegion
      // emits the pending lines against the stored region.
      if (!IsClipRegionEqual(m_prevClipRegion, clipRegion))
      {
        FinishClipRegion(scale, ref shapeData);
        numClipRegions = 0;
      }

      m_prevClipRegion     = clipRegion;
      m_modellingMatrixKit = mat;
      m_currentColor       = currentColor;

      m_clipPoints1.Add(first);
      m_clipPoints2.Add(second);

      ++numClipRegions;
    }

    /// <summary>
    /// Turns the pending infinite lines into ClipRegion shapes. Each kept line direction becomes a
    /// ClipArrow (angle in radians, radius, polygon count) whose points are every clip polygon,
    /// transformed and scaled. Regions with fewer than 3 lines are discarded, and both point lists
    /// are always cleared on return.
    /// </summary>
    private void FinishClipRegion(float scale, ref List<FileGeneratorInterface.ShapeData> shapeData)
    {
      int size = m_clipPoints1.Count;
      if (size <= 2)
      {
        m_clipPoints1.Clear();
        m_clipPoints2.Clear();
        return;
      }

      // Convert infinite lines into radial lines.
      // To do so, compute the direction for each line. Keep the lines whose direction differs
      // by at least 1 degree from the previous one and determine the distance to a line that
      // is (nearly) parallel (within 1 degree) with it.

      int radialLineCount = 0;
      // Starts at 360 so the first line is always kept, because atan2 never returns more than 180
      // degrees.
      float prevRadAngle  = 360.0f;

      // For each line, compute the direction
      var radAngles    = new List<float>();
      var arrowRadiis  = new List<float>();

      for (int idx = 0; idx < size; ++idx)
      {
        Vector v = m_clipPoints2[idx] - m_clipPoints1[idx];
        float radAngle = (float)(180.0 / Math.PI * Math.Atan2(v.y, v.x));
        // Only consecutive near-duplicates collapse. Example with angles 0, 0.5 and 90: 0.5 is
        // skipped, and 0 and 90 are kept.
        if (Math.Abs(radAngle - prevRadAngle) < 1.0f)
          continue;

        radAngles.Add(radAngle);
        radialLineCount++;
        prevRadAngle = radAngle;

        float closest = 0.0f;
        for (int idx2 = 0; idx2 < size; ++idx2)
        {
          if (idx2 == idx)
            continue;

          v = m_clipPoints2[idx2] - m_clipPoints1[idx2];
          if (Math.Abs((float)(180.0 / Math.PI * Math.Atan2(v.y, v.x)) - radAngle) < 1.0f)
          {
            Point p0 = m_clipPoints1[idx];
            Point p1 = m_clipPoints1[idx2];
            closest = (float)(p0 - p1).Length2D() * scale;
            break;
          }
        }

        if (closest == 0.0f)
          closest = CircleTessellation;
        arrowRadiis.Add(closest);
      }

      int numClipRegions = m_prevClipRegion.Length;
      for (int rLine = 0; rLine < radialLineCount; ++rLine)
      {
        var clipArrow = new FileGeneratorInterface.ClipArrow(radAngles[rLine] * (Math.PI / 180.0), arrowRadiis[rLine], numClipRegions);

        shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.ClipRegion, m_currentColor, 1.0f, clipArrow, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));

        for (int i = 0; i < numClipRegions; ++i)
        {
          int numPoints = m_prevClipRegion[i].Length;
          // Records the point count of polygon i alongside the flat point list of this shape.
          clipArrow.Positions[i] = numPoints;
          int shapeIdx = shapeData.Count - 1;
          for (int j = 0; j < numPoints; ++j)
          {
            Point p = m_modellingMatrixKit.Transform(m_prevClipRegion[i][j]) * scale;
            shapeData[shapeIdx].Points.Add(new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y));
          }
        }
      }

      m_clipPoints1.Clear();
      m_clipPoints2.Clear();
    }

    /// <summary>
    /// ExportAll path: exportAll is true, so the drawing is left for BuildClientFile. nameModifier
    /// and the shared layer list keep names unique across documents.
    /// </summary>
    private bool ExportDrawing(Graphics2DModel graphicsModel,
      float scale, string nameModifier, ref List<string> layerNames, out string errorMessage)
    {
      errorMessage = string.Empty;
      if (!ExportToFile(SaveFilePath, graphicsModel, Options.OnlyVisible, scale, true, nameModifier, ref layerNames, out ErrorData error))
      {
        errorMessage = error.Message.Length == 0 ? System.Windows.Application.Current.TryFindResource("ExportFailed").ToString() : error.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// ExportAll path for 3D models. A model with nothing selected to export returns true and
    /// contributes nothing. A null model skips that selection check.
    /// </summary>
    private bool ExportScene(Graphics3DModel graphicsModel,
      float scale, ref List<string> layerNames, out string errorMessage)
    {
      errorMessage = string.Empty;

      if (null != graphicsModel && !graphicsModel.AreThereAnySelectedPartsToExport(Options.OnlyVisible))
        return true;

      LayeredFileExporter.ExportData data = new LayeredFileExporter.ExportData();

      if (ExtractData(Options.OnlyVisible, graphicsModel, ref data))
      {
        ResolveLayerNames(ref data);

        // The main-model name and every scene layer are reserved in uppercase, so that drawings
        // exported later in ExportAll get suffixed names instead of colliding.
        if (layerNames != null)
        {
          layerNames.Add(AutoCADExportNames.MainModelName().ToUpper());
          layerNames.AddRange(data.Layers.Select(n => n.ToUpper()));
        }

        // The scene is appended to a shared scene file instead of written directly. A failed
        // append is reported as an error.
        if (!AutoCADExportSystem.AppendSceneData(AutoCADExportNames.SceneFilePath(), data, scale, out ErrorData error))
        {
          errorMessage = error.Message.Length == 0 ? System.Windows.Application.Current.TryFindResource("ExportFailed").ToString() : error.Message;
          return false;
        }
        return true;
      }

      return false;
    }

    /// <summary>
    /// Faces are treated as shown unless visibility is set explicitly with faces off. The circle is
    /// converted to a polyline in a temporary subsegment of segmentOwner. Its points are read
    /// there, then moved through the circle's own composite matrix and scale.
    /// </summary>
    private static void ExportCircle(
      SegmentKey segment,
      SegmentKey segmentOwner,
      CircleKey circle, float scale,
      ref List<FileGeneratorInterface.ShapeData> shapeData)
    {
      // Check if displaying faces is enabled
      bool show = true;
      if (circle.Owner().ShowVisibility(out VisibilityKit visibilityKit) && visibilityKit.ShowFaces(out bool showFaces))
      {
        show = showFaces;
      }

      if (!show)
      {
        return;
      }

      // Create a temporary subsegment holding the circle as a polyline and extract its points.
      var segment2 = segmentOwner.Subsegment();
      if (segment2.InsertLineFromGeometry(circle).ShowPoints(out Point[] points))
      {
        // Add a polyline shape for this piece of geometry.
        shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.PolyLine, GetFaceLineColor(new Key(circle)), 1.0f, null, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));

        // Apply the root and local coordinate system layer.
        var mat = GetModellingMatrix(new Key(circle), segment, segmentOwner);

        // Apply Scale
        // Copy points over.
        for (int pointIdx = 0; pointIdx < points.Length; ++pointIdx)
        {
          Point p = mat.Transform(points[pointIdx]) * scale;
          shapeData[shapeData.Count - 1].Points.Add(new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y));
        }
      }

      // Destroy the temporary segment
      segment2.Delete();
    }

    /// <summary>
    /// Same steps as ExportCircle, applied to an ellipse.
    /// </summary>
    private static void ExportEllipse(
      SegmentKey segment,
      SegmentKey segmentOwner,
      EllipseKey ellipse, float scale,
      ref List<FileGeneratorInterface.ShapeData> shapeData)
    {
      // Check if displaying faces is enabled
      bool show = true;
      if (ellipse.Owner().ShowVisibility(out VisibilityKit visibilityKit) && visibilityKit.ShowFaces(out bool showFaces))
      {
        show = showFaces;
      }

      if (!show)
      {
        return;
      }

      // Create a temporary subsegment holding the ellipse as a polyline and extract its points.
      var segment2 = segmentOwner.Subsegment();
      if (segment2.InsertLineFromGeometry(ellipse).ShowPoints(out Point[] points))
      {
        // Add a polyline shape for this piece of geometry.
        shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.PolyLine, GetFaceLineColor(new Key(ellipse)), 1.0f, null, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));

        // Apply the root and local coordinate system layer.
        var mat = GetModellingMatrix(new Key(ellipse), segment, segmentOwner);

        // Apply Scale
        // Copy points over.
        for (int pointIdx = 0; pointIdx < points.Length; ++pointIdx)
        {
          Point p = mat.Transform(points[pointIdx]) * scale;
          shapeData[shapeData.Count - 1].Points.Add(new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y));
        }
      }

      // Destroy the temporary segment
      segment2.Delete();
    }

    /// <summary>
    /// Writes the polygon's points in stored order as one PolyLine in the face color; no closing
    /// point is added.
    /// </summary>
    private static void ExportPolygon(
      SegmentKey segment,
      SegmentKey segmentOwner,
      PolygonKey polygon, float scale,
      ref List<FileGeneratorInterface.ShapeData> shapeData)
    {
      if (!polygon.ShowPoints(out Point[] points))
        return;

      // Add a polyline shape for this piece of geometry.
      shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.PolyLine, GetFaceLineColor(new Key(polygon)), 1.0f, null, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));

      // Apply world and local coordinate system layer.
      var mat = GetModellingMatrix(new Key(polygon), segment, segmentOwner);

      // Convert to 2D
      for (int pointIdx = 0; pointIdx < points.Length; ++pointIdx)
      {
        Point p = mat.Transform(points[pointIdx]) * scale;
        shapeData[shapeData.Count - 1].Points.Add(new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y));
      }
    }

    /// <summary>
    /// Only the vertex array is written, in stored order, as one PolyLine; the face list is not
    /// read.
    /// </summary>
    private static void ExportShell(
      SegmentKey segment,
      SegmentKey segmentOwner,
      ShellKey shell, float scale,
      ref List<FileGeneratorInterface.ShapeData> shapeData)
    {
      if (!shell.ShowPoints(out Point[] points))
        return;

      // Add a polyline shape for this piece of geometry.
      shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.PolyLine, GetFaceLineColor(new Key(shell)), 1.0f, null, null, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));

      // Apply world and local coordinate system layer.
      var mat = GetModellingMatrix(new Key(shell), segment, segmentOwner);

      // Convert to 2D
      for (int pointIdx = 0; pointIdx < points.Length; ++pointIdx)
      {
        Point p = mat.Transform(points[pointIdx]) * scale;
        shapeData[shapeData.Count - 1].Points.Add(new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y));
      }
    }

    /// <summary>
    /// Writes one Text shape. If the text has a three-point region, height and width come from that
    /// region's edges. Otherwise height comes from the text size times ScalarScale of the text
    /// owner and segmentOwner matrices. Rotation, color, alignment and underline, strikethrough and
    /// overline codes are resolved before the TextDesc is built.
    /// </summary>
    private static void ExportText(
      SegmentKey segment,
      SegmentKey segmentOwner,
      TextKey text, float scale,
      ref List<FileGeneratorInterface.ShapeData> shapeData )
    {
      bool clipped = false;

      // Determine if this text is clipped.
      if (text.ShowRegion(out Point[] points, out HPS.Text.RegionAlignment regionAlignment, out HPS.Text.RegionFitting regionFitting,
          out bool clipping, out bool clipAlignment, out bool clipFitting) && points.Length == 3)
      {
        // Must have clip triangle
        clipped = true;
      }

      // Compose modelling matrix from Markup Model and owner segment.
      var mat = GetModellingMatrix(new Key(text), segment, segmentOwner);

      text.ShowPosition(out Point position);
      Point p = mat.Transform(position) * scale;

      float height;
      float width = 0.0f;

      // Find text size and, if clipped, region width.
      if (clipped)
      {
        // Region edges are measured after the modelling matrix only; scale travels separately in
        // TextDesc.
        Point p0 = mat.Transform(points[0]);
        Point p1 = mat.Transform(points[1]);

        height = (float)(mat.Transform(points[2]) - p1).Length2D();
        width  = (float)(p1 - p0).Length2D();
      }
      else
      {
        text.ShowSize(out height, out HPS.Text.SizeUnits sizeUnits);

        text.Owner().ShowModellingMatrix(out MatrixKit markupSegmentMatrix);
        segmentOwner.ShowModellingMatrix(out MatrixKit inSegmentMatrix);
        MatrixKit myMat = markupSegmentMatrix.Multiply(inSegmentMatrix);
        // Worked example: size 10, scale 1, identity matrices. The determinant is 1, and the unit
        // Y length is 1, so the height becomes 10 × 1 / 1 × 0.84666663 ≈ 8.47.
        height = height * ScalarScale(myMat, scale);
      }

      // Black is used unless the text has an RGB or RGBA color.
      System.Drawing.Color currentColor = System.Drawing.Color.Black;
      if (text.Owner().GetMaterialMappingControl().ShowTextColor(out HPS.Material.Type materialType, out RGBAColor rgbaColor, out float lineAlpha))
      {
        if (materialType == HPS.Material.Type.RGBAColor || materialType == HPS.Material.Type.RGBColor)
        {
          currentColor = ColorConversions.ToDrawingColor(rgbaColor);
        }
      }

      float rollAngle = 0.0f;
      if (clipped)
      {
        // For clipped text, the angle of the region's first edge in local coordinates, in radians.
        rollAngle = (float)Math.Atan2(points[1].y - points[0].y, points[1].x - points[0].x);
      }

      // Zero both for unclipped text and for a horizontal region. In that case the angle comes
      // from the matrix's image of the X axis, with elements 12 and 13 cleared. A 90-degree matrix
      // rotation maps X to (0,1) and gives π/2.
      if (rollAngle == 0.0f)
      {
        var m = new MatrixKit(mat);
        m.SetElement(12, 0.0f);
        m.SetElement(13, 0.0f);
        var v = new Point(1.0f, 0.0f, 0.0f);
        v = m.Transform(v);
        rollAngle = (float)Math.Atan2(v.y, v.x);
      }

      if (!text.ShowAlignment(out HPS.Text.Alignment alignment, out HPS.Text.ReferenceFrame referenceFrame, out HPS.Text.Justification justification))
      {
        // Text without an alignment setting is treated as BottomLeft.
        alignment = HPS.Text.Alignment.BottomLeft;
      }
      int autoCADAlignment = (int)GetAutoCADAlignment(alignment);

      string hpsStyling = string.Empty;

      if (text.ShowUnderline(out bool underline) && underline)
      {
        // Clipped text takes the %%u/%%k/%%o DXF control codes and unclipped text takes the
        // \L/\K/\O escapes. A code is added only when the attribute is set and its flag is on.
        hpsStyling += (clipped ? UnderlineStylingDXF : UnderlineStylingHPS);
      }
      if (text.ShowStrikethrough(out bool strikethrough) && strikethrough)
      {
        hpsStyling += (clipped ? StrikethroughStylingDXF : StrikethroughStylingHPS);
      }
      if (text.ShowOverline(out bool overline) && overline)
      {
        hpsStyling += (clipped ? OverlineStylingDXF : OverlineStylingHPS);
      }

      text.ShowText(out string hpsTextString);

      var textDesc = new FileGeneratorInterface.TextDesc(hpsStyling + hpsTextString, new SpinFire.LinearAlgebra.Primitives.Point2D(p.x, p.y), autoCADAlignment, height, width, scale, rollAngle);

      shapeData.Add(new FileGeneratorInterface.ShapeData(FileGeneratorInterface.ShapeType.Text, currentColor, 1.0f, null, textDesc, null, new List<SpinFire.LinearAlgebra.Primitives.Point2D>()));
    }

    /// <summary>
    /// Adds one FontDesc per text item found, with no de-duplication, so the list can repeat the
    /// same font several times.
    /// </summary>
    private static void CollectFonts(SegmentKey segment, ref List<FileGeneratorInterface.FontDesc> fonts)
    {
      SearchResults results;
      segment.Find(Search.Type.Text, Search.Space.SubsegmentsAndIncludes, out results);
      SearchResultsIterator iter = results.GetIterator();
      while (iter.IsValid())
      {
        Key item = iter.GetItem();
        if (!item.Empty() && item.Type() == HPS.Type.TextKey)
        {
          var extractText = new TextKey(item);

          extractText.ShowFont( out string fontName );
          extractText.ShowBold( out bool bold );
          extractText.ShowItalic( out bool italic );
          fonts.Add(new FileGeneratorInterface.FontDesc(fontName, bold, italic));
        }

        iter.Next();
      }
    }

    /// <summary>
    /// Flattens the scene into layers. Each assembly item takes a name, either from the layer-name
    /// items or from the assembly items themselves. Its solid and open-shell items open new layers
    /// as their type changes. Every shell surface is converted to polygons on the current layer,
    /// and each new layer gets one matrix. Always returns true.
    /// </summary>
    internal static bool ExtractData(bool onlyVisible, Graphics3DModel graphicsModel, ref LayeredFileExporter.ExportData data)
    {
      int layerIndex = -1;
      s_loadSurfacesOnExport = true;
      var scene = graphicsModel.Scene;

      // Pick which of assembly and layers to export
      IEnumerable<AssemblyItemModel> assemblyItems      = scene.GetAutoCADExportAssemblyItems();
      IEnumerable<AssemblyItemModel> layerNameDataItems = scene.GetAutoCADExportLayerNameDataItems();
      int layerItemsCnt = layerNameDataItems.Count();

      bool useAssemblyItemNames = false;
      // When the two lists differ in length, names come from the assembly items: a Part takes its
      // parent's name, any other type its own name. When the lengths match, the layer-name items
      // are paired with the assembly items by position.
      if (layerItemsCnt != assemblyItems.Count())
      {
        layerNameDataItems = assemblyItems;
        useAssemblyItemNames = true;
      }

      var layers = new List<string>(layerItemsCnt);

      foreach (var layerNameData in layerNameDataItems)
      {
        if (useAssemblyItemNames)
        {
          layers.Add(layerNameData.Type == AssemblyItemModel.AssemblyItemType.Part ? layerNameData.Parent.Name : layerNameData.Name);
        }
        else
        {
          layers.Add(layerNameData.Name);
        }
      }

      var aIdx = 0;
      foreach (var assemblyItem in assemblyItems)
      {
        // Surfaces loaded on demand must be present before they can be exported.
        if (graphicsModel.IsSurfacesOnDemandEnabled && s_loadSurfacesOnExport)
        {
          string[] assemblyPath = graphicsModel.GetAssemblyPath(assemblyItem);
          graphicsModel.GetAssemblyItemModel(assemblyPath).AssemblyBranchItemModel.LoadSurfaces();
        }

        // aIdx is incremented for every assembly item, so names stay aligned by position.
        var layerName = layers[aIdx++];

        var partType = AssemblyItemModel.AssemblyItemType.Unknown;

        // Collects the items of type Solid or OpenShell under this assembly item.
        var extractData = assemblyItem.GetAllAssemblyItemsByTwoBaseTypes<AssemblyItemModel>(AssemblyItemModel.AssemblyItemType.Solid, AssemblyItemModel.AssemblyItemType.OpenShell, null);

        foreach (var solidItem in extractData)
        {
          var nameOverride = solidItem.Name == s_mainModelName ? s_mainModelName : layerName;

          // Skip hidden items unless they belong to the main model
          if (onlyVisible && solidItem.IsVisible == false && nameOverride != s_mainModelName)
            continue;

          var changed = false;

          // Because partType starts as Unknown, the first visible item always opens a layer.
          // Example with [Solid, Solid, OpenShell]: the first item opens layerName, the second
          // opens a layer under its own name (more than one item, and solid), and the OpenShell
          // opens layerName again.
          if (solidItem.Type != partType)
          {
            partType = solidItem.Type;
            LayeredFileExporter.AddLayer(Sanitize(nameOverride), ref data);
            changed = true;
            layerIndex++;
          }
          else if (extractData.Count() > 1 && solidItem.IsSolid())
          {
            LayeredFileExporter.AddLayer(Sanitize(solidItem.Name), ref data);
            changed = true;
            layerIndex++;
          }

          var nbrShellSurfaces = 0;

          var shellSurfaces = solidItem.GetAllAssemblyItemsByBaseType(AssemblyItemModel.AssemblyItemType.Surface);

          foreach (var item in shellSurfaces)
          {
            var key = item.Key;
            // Only shell keys carry the face list and points that ConvertTriToPoly needs; other
            // keys are skipped.
            if (key.Empty() || key.Type() != HPS.Type.ShellKey)
              continue;

            var shellKey = new ShellKey(key);
            shellKey.ShowFacelist(out int[] faces);
            shellKey.ShowPoints(out Point[] points);
            // Alpha is scaled from the 0..1 range to a byte: an alpha of 0.5 gives 127.
            var col = System.Windows.Media.Color.FromArgb((byte)(item.Alpha * 255.0f), item.FrontColor.R, item.FrontColor.G, item.FrontColor.B);

            // layerIndex is the index of the layer added most recently. The first visible item
            // always adds one, so the index is at least 0 by this point.
            LayeredFileExporter.ConvertTriToPoly(faces, points.ToVector3FList(), layerIndex, col, ref data);

            nbrShellSurfaces++;
          }

          if (changed)
          {
            // Each newly opened layer gets exactly one matrix: the first surface's net modelling
            // matrix, or the identity when no shell surface was converted.
            if (nbrShellSurfaces > 0)
              LayeredFileExporter.AddMatrix(shellSurfaces.First().NetModellingMatrix.ToMatrixF(), ref data);
            else
              LayeredFileExporter.AddMatrix(SpinFire.LinearAlgebra.Primitives.Matrix4x4F.Identity, ref data);
          }
        }
      }

      // Surfaces only need to be loaded once per extraction.
      if (graphicsModel.IsSurfacesOnDemandEnabled)
      {
        s_loadSurfacesOnExport = false;
      }

      return true;
    }

    /// <summary>
    /// Single-model export. For a 3D model with nothing selected, it reports
    /// "NoItemsSelectedForExport". Cancellation is checked only before the export system starts and
    /// again after the scale is computed, not during the write. HPS.IOException is turned into the
    /// error message; other exceptions reach the caller.
    /// </summary>
    public override bool ExportFile(
    GraphicsModel graphicsModel,
    out string errorMessage,
    CancellationToken cancellationToken = default(CancellationToken))
    {
      errorMessage = string.Empty;

      var sceneGraphicsModel = graphicsModel as Graphics3DModel;
      if (sceneGraphicsModel != null && !sceneGraphicsModel.AreThereAnySelectedPartsToExport(Options.OnlyVisible))
      {
        errorMessage = System.Windows.Application.Current.TryFindResource("NoItemsSelectedForExport").ToString();
        return false;
      }

      if (cancellationToken.IsCancellationRequested)
        return false;

      try
      {
        ExportManager.InitExportSystem();

        // The result of converting 1.0 into inches is the factor applied to every exported
        // coordinate and size.
        float scale = (float)graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(1.0, LengthUnit.Inches);

        if (cancellationToken.IsCancellationRequested)
          return false;

        if (graphicsModel.Type == DocumentType.Document2D)
        {
          // A fresh list means that only duplicate layer names within this one drawing are
          // renamed.
          List<string> layerNames = new List<string>();
          if (!ExportToFile(SaveFilePath, graphicsModel as Graphics2DModel, Options.OnlyVisible, scale, false, string.Empty, ref layerNames, out ErrorData drawingError))
          {
            errorMessage = drawingError.Message.Length == 0 ? System.Windows.Application.Current.TryFindResource("ExportFailed").ToString() : drawingError.Message;
            return false;
          }

          return true;
        }

        LayeredFileExporter.ExportData data = new LayeredFileExporter.ExportData();
        if (ExtractData(Options.OnlyVisible, sceneGraphicsModel, ref data))
        {
          if (!ExportToFile(SaveFilePath, ref data, scale, out ErrorData error))
          {
            errorMessage = error.Message.Length == 0 ? System.Windows.Application.Current.TryFindResource("ExportFailed").ToString() : error.Message;
            return false;
          }

          return true;
        }

        errorMessage = System.Windows.Application.Current.TryFindResource("ExportFailed").ToString();
        return false;
      }
      catch (HPS.IOException hioe)
      {
        errorMessage = hioe.Message;
        return false;
      }
    }

    /// <summary>
    /// Writes all models into one client file. Drawings get unique name modifiers from layerNames,
    /// and CAD layer names are reserved in exportLayerNames across drawings and scenes. Scenes are
    /// appended through ExportScene. After the loop, the drawing and model-space parts are cleaned
    /// up according to which special documents appeared, and BuildClientFile writes SaveFilePath.
    /// </summary>
    public bool ExportAll(Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage)
    {
      errorMessage = string.Empty;

      try
      {
        ExportManager.InitExportSystem();

        if (!AutoCADExportSystem.InitFileGeneratorInterface(out ErrorData error))
        {
          return false;
        }

        // Starts at 2, grows by one per drawing, and drops by one when no drawing named
        // DrawingName exists. Example: a single drawing with another name gives 3 - 1 = 2. Since
        // none is AllDocumentsName either, CleanMSpace then runs. With no drawings the count ends
        // at 1, and CleanMSpace is skipped.
        var fileIdx = 2;

        var existsMainModel = false;
        var existsDrawing = false;

        List<string> layerNames = new List<string>();
        List<string> exportLayerNames = new List<string>();

        foreach (var graphicsModelsKVP in graphicsModelsByName)
        {
          var graphicsModel = graphicsModelsKVP.Value;

          var multi = (float)graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(1.0, LengthUnit.Inches);

          if (graphicsModel.Type == DocumentType.Document2D)
          {
            var name = graphicsModel.DocumentName;

            var tempName = name;

            // Ensure unique file name.
            ResolveLayerName(ref layerNames, ref tempName, true);

            if (!ExportDrawing(graphicsModel as Graphics2DModel,
                multi, tempName, ref exportLayerNames, out errorMessage))
            {
              return false;
            }

            if (name == AutoCADExportNames.AllDocumentsName())
            {
              existsMainModel = true;
            }
            if (name == AutoCADExportNames.DrawingName())
            {
              existsDrawing = true;
            }
            fileIdx += 1;
          }
          else if (!ExportScene(graphicsModel as Graphics3DModel,
                multi, ref exportLayerNames, out errorMessage))
          {
            return false;
          }
        }

        if (!existsDrawing)
        {
          AutoCADExportSystem.CleanFile();
          fileIdx -= 1;
        }

        if (!existsMainModel && fileIdx >= 2)
        {
          AutoCADExportSystem.CleanMSpace();
        }

        if (!AutoCADExportSystem.BuildClientFile(SaveFilePath, out error))
        {
          // The writer's reason reaches the caller, as in ExportFile.
          errorMessage = error.Message;
          return false;
        }

        return true;
      }
      catch (HPS.IOException hioe)
      {
        errorMessage = hioe.Message;
        return false;
      }
    }

    /// <summary>
    /// Overrides method in <see cref="ExportModel"/> to update the Log class and any updated options
    /// model(s) in the respective options model property.
    /// </summary>
    /// <remarks>
    ///  New options produce the following behavior:
    ///  AutoCAD - No options
    /// </remarks>
    /// <param name="changedOptionModel">the changed options model</param>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
      base.UpdateOptionModel(changedOptionModel);

      // UpdateOptions receives this model's own AutoCADOptions instance, not the changed model
      // passed in.
      UpdateOptions(Options);
    }

    public AutoCADExportModel(
      string filePath,
      AutoCADOptions autoCADOptions )
    : base("AutoCAD",
          new ImportExportOptionsModel(
          "AutoCAD",
          GetSettings(autoCADOptions ?? new AutoCADOptions())))
    {
      // When autoCADOptions is null, the base settings and Options each come from their own
      // freshly constructed AutoCADOptions.
      Options = autoCADOptions ?? new AutoCADOptions();
      m_savePath = filePath;
      DisplayName = AutoCADName;
      ExportModelType = ExportModelType.AutoCAD;
    }
  }
}
