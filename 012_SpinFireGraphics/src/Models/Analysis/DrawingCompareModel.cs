using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using HPS;
using static HPS.Exchange;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Controls.Notifications;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Analysis.DrawingCompare;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize.ExtendedHPS;
using DateTime = System.DateTime;
using Guid = System.Guid;
using Point = HPS.Point;
using Rectangle = System.Drawing.Rectangle;
using CADModel = HPS.Exchange.CADModel;
using File = System.IO.File;

namespace SpinFire.Graphics.Models.Analysis
{
  /// <summary>
  /// Model that is usod for comparing geometry in different ways, for example by comparing
  /// two different versions of the same 3D model, or two 2D drawings using one of the rendering methods
  /// </summary> 
  public partial class DrawingCompareModel : IDisposable
  {
    #region Constants

    /// <summary>
    /// Name of the segment holding the reference drawings comparison image
    /// </summary>
    private const string ReferenceImageDataSegment = "DrawingCompareReferenceDrawingsImageData";

    /// <summary>
    /// Image name of the reference comparison image
    /// </summary>
    private const string ReferenceImageName = "DrawingCompareReferenceImage";

    /// <summary>
    /// Name of the segment holding the result comparison image
    /// </summary>
    private const string ResultImageDataSegment = "DrawingCompareResultImageData";

    /// <summary>
    /// Image name of the result comparison image
    /// </summary>
    private const string ResultImageName = "DrawingCompareImage";

    #endregion Constants

    #region Members

    private CameraKit _referenceCamera;
    private CameraKit _comparisonResultCamera;

    private bool _isDisposed;
    private Graphics2DModel _graphics2DModel;
    private DrawingCompareData _drawingCompareData;
    private int _transparancy;
    private CADModel _compareCADModel;
    private DrawingRootItemModel _drawingRootItemModel;
    private IBrowser2DDrawingViewModel _browser2DDrawingsViewModel;

    #endregion Members

    #region Properties

    /// <summary>
    /// Drawing compare users data, declares what kind of comparison needs to be run, along with comparison progress
    /// and of which drawings comparison is defined
    /// </summary>
    public DrawingCompareData DrawingCompareData
    {
      get => _drawingCompareData;
      private set => _drawingCompareData = value;
    }

    /// <summary>
    /// Id of the Drawing compare
    /// </summary>
    public string ID => DrawingCompareData.ID;

    /// <summary>
    /// Transparency of the resulting image
    /// </summary>
    public int Transparency
    {
      get
      {
        return _transparancy;
      }

      set
      {
        _transparancy = value;
      }
    }

    /// <summary>
    /// Loaded CADModel representing model/drawings that is used for comparing against Current drawing
    /// </summary>
    public CADModel CADModel
    {
      get => _compareCADModel;
      private set => _compareCADModel = value;
    }

    public DrawingRootItemModel DrawingRootItemModel
    {
      get => _drawingRootItemModel;
      private set => _drawingRootItemModel = value;
    }

    /// <summary>
    /// Browser 2D drawings list view model, to track currently selected drawing items. Set only
    /// when available. For example when user is comparing 3d models this property will be null.
    /// </summary>
    public IBrowser2DDrawingViewModel Browser2DDrawingsViewModel
    {
      get => _browser2DDrawingsViewModel;
      set => _browser2DDrawingsViewModel = value;
    }
    #endregion Properties

    #region Methods

    /// <summary>
    /// When disposing with a CADModel, only DrawingRootItemModel is disposed and CADModel is
    /// cleared. Without one, the references are dropped. The finalizer path only marks the object
    /// as disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (_isDisposed)
      {
        return;
      }

      if (disposing)
      {
        if (CADModel != null)
        {
          if (DrawingRootItemModel != null)
          {
            DrawingRootItemModel.Dispose();
          }

          CADModel = null;
        }
        else
        {
          DrawingRootItemModel = null;
          DrawingCompareData = null;
          _graphics2DModel = null;
        }
      }

      _isDisposed = true;
    }

    /// <summary>
    /// Resets drawings compare data, removes result and reference images
    /// </summary>
    ///  
    /// <param name="graphics2DModel">Graphics 2D model that is reseting drawings comparison</param>
    public static void DeleteResultData(Graphics2DModel graphics2DModel)
    {
      var doDeleteAnalysisData = false;
      // First remove result bitmap
      var resultImageData = graphics2DModel.DrawingRoot.SegmentKey.Subsegment(ResultImageDataSegment, false);
      // Subsegment with false does not create the segment; Type None means no image of that kind
      // is present.
      if (resultImageData.Type() != HPS.Type.None)
      {
        resultImageData.Flush();
        resultImageData.Delete();
        doDeleteAnalysisData = true;
      }

      var referenceImageData = graphics2DModel.DrawingRoot.SegmentKey.Subsegment(ReferenceImageDataSegment, false);
      if (referenceImageData.Type() != HPS.Type.None)
      {
        referenceImageData.Flush();
        referenceImageData.Delete();
        doDeleteAnalysisData = true;
      }

      // The canvas is refreshed only when something was actually removed.
      if (doDeleteAnalysisData)
      {
        graphics2DModel.SynchronousRefreshUpdateCanvas();
      }
    }

    #region Screenshot comparer Methods

    /// <summary>
    /// Marks a bitmap artificially by adding red dot to the specified x,y bit location
    /// </summary>
    /// <param name="x">X bitmap location</param>
    /// <param name="y">Y bitmap location</param>
    /// <param name="width">Widt of the bitmap it overrides the x stride marking</param>
    /// <param name="height">Height of the bitmap it overrides the y stride marking</param>
    /// <param name="symbolColor">The color of the difference</param>
    /// <param name="showCrosses">should draw crosses</param>
    /// <param name="showCircles">Should draw circles</param>
    /// <param name="showLargeSymbols">Is large symbols</param>
    /// <param name="imageData">The image bit array which is updated with a mark</param>
    private static void MarkBitmap(int x, int y, int width, int height, Color symbolColor, bool showCrosses, bool showCircles, bool showLargeSymbols, ref byte[] imageData)
    {
      // The pixel index is (y * width + x) * 4 in BGRA byte order, so width must be the pixel
      // width of an unpadded row. Only blue, green and red are written; alpha keeps its value.
      var dataStride = y * width;

      // If both crosses and circles are to be ignored for some reason return
      if (!showCrosses && !showCircles)
      {
        var dataIndex = dataStride + x;
        // Get index into the pixel data
        dataIndex = dataIndex << 2;  // x4 because of RGBA

        //blue
        imageData[dataIndex] = symbolColor.B;
        //green
        imageData[dataIndex + 1] = symbolColor.G;
        //red
        imageData[dataIndex + 2] = symbolColor.R;

        return;
      }
    
      // This is the arm length and circle radius in pixels: 8, or 48 with large symbols.
      var markSize = showLargeSymbols ? 48 : 8;
      if (showCrosses)
      {
        for (var xIter = x - markSize; xIter <= x + markSize; xIter++)
        {
          // The center pixel is skipped, so with symbols on the differing pixel keeps its own
          // color. Points outside the bitmap are clipped.
          if (xIter == x ||
              xIter < 0 ||
              xIter >= width)
          {
            continue;
          }

          var dataIndex = dataStride + xIter;
          // Get index into the pixel data
          dataIndex = dataIndex << 2;  // x4 because of RGBA

          //blue
          imageData[dataIndex] = symbolColor.B;
          //green
          imageData[dataIndex + 1] = symbolColor.G;
          //red
          imageData[dataIndex + 2] = symbolColor.R;
        }

        for (var yIter = y - markSize; yIter <= y + markSize; yIter++)
        {
          if (yIter == y ||
              yIter < 0 ||
              yIter >= height)
          {
            continue;
          }

          var dataIndex = yIter * width + x;
          // Get index into the pixel data
          dataIndex = dataIndex << 2;  // x4 because of RGBA

          //blue
          imageData[dataIndex] = symbolColor.B;
          //green
          imageData[dataIndex + 1] = symbolColor.G;
          //red
          imageData[dataIndex + 2] = symbolColor.R;
        }
      }

      if (showCircles)
      {
        // Steps of 0.02 rad give about 315 samples, under one pixel apart even at radius 48. The
        // int cast truncates toward zero.
        for (var rad = 0.0; rad < 2 * Math.PI; rad += 0.02)
        {
          var circleX = (int)(Math.Cos(rad) * markSize) + x;
          if (circleX < 0 || circleX >= width)
          {
            continue;
          }

        
          var circleY = (int)(Math.Sin(rad) * markSize) + y;
          if (circleY < 0 || circleY >= height)
          {
            continue;
          }

          var dataIndex = circleY * width + circleX;
          // Get index into the pixel data
          dataIndex = dataIndex << 2;  // x4 because of RGBA

          //blue
          imageData[dataIndex] = symbolColor.B;
          //green
          imageData[dataIndex + 1] = symbolColor.G;
          //red
          imageData[dataIndex + 2] = symbolColor.R;
        }
      }
    }

    /// <summary>
    /// Imports drawing comparer data from a bitmap file
    /// </summary>
    /// <param name="resultBitmap">The image of the drawing compare result display</param>
    /// <param name="graphics2DModel">The graphics control by which the image is being displayed</param>
    /// <param name="events">The event aggregator</param>
    /// <returns>True if imported succesfully, false otherwise</returns>
    public static bool ImportDrawingCompareResultBitmap(System.Drawing.Image resultBitmap, Graphics2DModel graphics2DModel, IEventAggregator events)
    {
      // Save result bitmap to the temporary files
      var resultImageName = Application.Current.TryFindResource("DrawingCompareResultImageName")?.ToString() + ".png";
      // The PNG exists only for the import call and is deleted once ImportFile returns, whatever
      // its result.
      var tempFilesPath = Path.Combine(Path.GetTempPath(), @"Pellenix\SpinFire\Files");
      var resultImagePath = Path.Combine(tempFilesPath, resultImageName);

      if (!Directory.Exists(tempFilesPath))
      {
        Directory.CreateDirectory(tempFilesPath);
      }

      resultBitmap.Save(resultImagePath, ImageFormat.Png);

      // Import comparison screenshot image
      var importedComparisonImage =
        graphics2DModel.ImportFile(resultImagePath,
          events, new ProgressNotifierModel(events, 0, 1),
          new Visualization2DOptions(), new Visualization3DOptions());

      // Clear temporary images
      if (File.Exists(resultImagePath))
      {
        File.Delete(resultImagePath);
      }

      return importedComparisonImage;

    }

    /// <summary>
    /// Compares two screenshot bitmap images and shows a result (difference) bitmap
    /// showing where the difference can be found for each pixel.
    /// </summary>
    /// <param name="firstBitmap">The first bitmap to compare</param>
    /// <param name="secondBitmap">The second bitmap to compare against the first image</param>
    /// <param name="imageBackgroundColor">Background color of the comparison model, which is used to determine
    /// if that pixel shuld be compared or not</param>
    /// <param name="imageDifferenceColor">The color of the difference</param>
    /// <param name="showCrosses">Drawing compare where crosses will be shown instead of the dots</param>
    /// <param name="showCircles">Drawing compare where circles will be showed instead of dots</param>
    /// <param name="showLargeSymbols">Should the showCrosses/showCircles draw large symbols</param>
    /// <param name="imageComparisonPercentage">Outputs what percentage of image compare result, for
    /// example ten percent means that first image has 10% differences to second image</param>
    /// <param name="resultBitmap">The output result of the bitmap compare</param>
    /// <param name="errorData">Outputs error data of possible failing result</param>
    /// <returns>True if screenshots compare succesful, false otherwise</returns>
    public static bool CompareScreenshots(Bitmap firstBitmap, Bitmap secondBitmap, Color imageBackgroundColor,
      Color imageDifferenceColor, bool showCrosses, bool showCircles, bool showLargeSymbols,
      out float imageComparisonPercentage, out Bitmap resultBitmap, out ErrorData errorData)
    {
      // All outputs are set first, so every return path leaves them defined.
      errorData = new ErrorData();
      resultBitmap = null;
      imageComparisonPercentage = 0.0f;

      // We expect images to have the same size
      if (firstBitmap.Width != secondBitmap.Width || firstBitmap.Height != secondBitmap.Height)
      {
        errorData = new ErrorData("Dimensions of first and second bitmap to compare are not equal.");
        return false;
      }


      // The result starts as a copy of the second image, so unmarked pixels show the second
      // drawing and only the differences are painted over it.
      resultBitmap = new Bitmap(secondBitmap);

      var width = firstBitmap.Width;
      var height = firstBitmap.Height;
      var rect = new Rectangle(0, 0, width, height);

      try
      {
        var firstBitmapData = firstBitmap.LockBits(rect, ImageLockMode.ReadOnly,
          PixelFormat.Format32bppRgb);
        var secondBitmapData = secondBitmap.LockBits(rect, ImageLockMode.ReadOnly,
          PixelFormat.Format32bppRgb);
        var resultBitmapData = resultBitmap.LockBits(rect, ImageLockMode.WriteOnly,
          PixelFormat.Format32bppRgb);

        var firstBitmapPointer = firstBitmapData.Scan0;
        var secondBitmapPointer = secondBitmapData.Scan0;
        var resultBitmapPointer = resultBitmapData.Scan0;

        var firstBitmapSize = Math.Abs(firstBitmapData.Stride) * firstBitmap.Height;
        var imageData1 = new byte[firstBitmapSize];
        Marshal.Copy(firstBitmapPointer, imageData1, 0, firstBitmapSize);

        var secondBitmapSize = Math.Abs(secondBitmapData.Stride) * secondBitmap.Height;
        var imageData2 = new byte[secondBitmapSize];
        Marshal.Copy(secondBitmapPointer, imageData2, 0, secondBitmapSize);

        var resultBitmapSize = secondBitmapSize;
        var imageResultData = new byte[resultBitmapSize];
        // The result buffer is seeded from the second bitmap's pixels, matching the copy held by
        // resultBitmap.
        Marshal.Copy(secondBitmapPointer, imageResultData, 0, resultBitmapSize);

        var comparisonPoints = 0;
        var differenceCount = 0;
        // Rows run in parallel, so both counters go through Interlocked. A mark drawn for one row
        // can reach up to 8 or 48 rows above or below, which another thread may be handling. Every
        // thread writes the same color bytes, and the comparison reads only imageData1 and
        // imageData2, so marks never feed back into later comparisons.
        Parallel.For(0, height - 1, CompareScreenshotRow);

        // We have done actions over imageResultData, we just need to push it back into the bitmap
        Marshal.Copy(imageResultData, 0, resultBitmapPointer, resultBitmapSize);

        firstBitmap.UnlockBits(firstBitmapData);
        secondBitmap.UnlockBits(secondBitmapData);
        resultBitmap.UnlockBits(resultBitmapData);

        // This is the share of non-background pixels that differ, rounded to four decimals. For
        // example, 50 differing out of 200 compared gives 25.
        var check = (float)differenceCount * 100 / comparisonPoints;
        imageComparisonPercentage = (float)Math.Round(check, 4);

        return true;

        void CompareScreenshotRow(int rowIndex)
        {
          var dataStride = rowIndex * width;
          for (var bitmapXIndex = 0; bitmapXIndex < width; bitmapXIndex++)
          {
            // Format32bppRgb rows are width * 4 bytes with no padding, so (row * width + column)
            // << 2 addresses the pixel in the flat copy. For example, width 1000, row 2 and column
            // 5 give byte 8020.
            var dataIndex = dataStride + bitmapXIndex;
            // Get index into the pixel data
            dataIndex = dataIndex << 2; // x4 because of RGBA

            // We compare only if bitmaps are not filled with the background
            if (imageData1[dataIndex] != imageBackgroundColor.B ||
                imageData1[dataIndex + 1] != imageBackgroundColor.G ||
                imageData1[dataIndex + 2] != imageBackgroundColor.R ||
                imageData2[dataIndex] != imageBackgroundColor.B ||
                imageData2[dataIndex + 1] != imageBackgroundColor.G ||
                imageData2[dataIndex + 2] != imageBackgroundColor.R)
            {
              Interlocked.Increment(ref comparisonPoints);
            }

            // Consider different only if values are different and not with background
            // This is done to prevent situations where the document has differences only
            // in half of the pixels because of the non-symmetry
            if (imageData1[dataIndex] != imageData2[dataIndex] ||
                imageData1[dataIndex + 1] != imageData2[dataIndex + 1] ||
                imageData1[dataIndex + 2] != imageData2[dataIndex + 2])
            {
              MarkBitmap(bitmapXIndex, rowIndex, width, height, imageDifferenceColor, showCrosses, showCircles, showLargeSymbols, ref imageResultData);
              Interlocked.Increment(ref differenceCount);
            }
          }
        }
      }
      catch (Exception ex)
      {
        resultBitmap.Dispose();
        resultBitmap = null;
        errorData = ex;
        return false;
      }
    }

    /// <summary>
    /// Creates a bitmap from a hpsView and bounds specified
    /// </summary>
    /// <param name="hpsView">The Extended Hps view to create the bitmap from</param>
    /// <param name="width">Width of the bitmap to create</param>
    /// <param name="height">Height of the bitmap to create</param>
    /// <param name="imageBackgroundColor">The color of the background for the created bitmap</param>
    /// <param name="bounds">The bounds for the herein contained objects</param>
    /// <param name="bitmap">The output of a bitmap created</param>
    /// <param name="errorData">The error data if the operation fails</param>
    public static bool CreateScreenshot(HpsViewModel hpsView, int width, int height, Color imageBackgroundColor, SimpleCuboid bounds, out Bitmap bitmap, out ErrorData errorData)
    {
      errorData = new ErrorData();
      bitmap = new Bitmap(width, height);

      // Set camera initially to default values, it will be fit to the world after
      var camera = new CameraKit()
        .SetUpVector(new HPS.Vector(0, 1, 0))
        .SetPosition(new Point(0, 0, 1))
        .SetTarget(new Point(0, 0, 0));

      hpsView.GetSegmentKey().SetCamera(camera);
      // The view is fitted to the supplied bounds rather than its own contents. Both drawings
      // rendered with the same bounds therefore land on the same pixels.
      hpsView.GetSegmentKey().GetBoundingControl().SetVolume(bounds);

      hpsView.FitWorld(hpsView.GetSegmentKey());
      // Extent culling is turned off so primitives that are small on screen still render and take
      // part in the comparison.
      hpsView.GetSegmentKey().GetCullingControl().SetExtent(false, 0)
        .SetDeferralExtent(false, 0);

      // An offscreen window of exactly width by height keeps the image independent of the
      // on-screen canvas size. Its window color is the background color later used to decide which
      // pixels are background.
      var offScreenWindow = Database.CreateOffScreenWindow((uint)width, (uint)height, HPS.Window.Driver.DirectX11);
      offScreenWindow.GetMaterialMappingControl().SetWindowColor(
        new RGBAColor(new RGBA32Color(imageBackgroundColor.R, imageBackgroundColor.G, imageBackgroundColor.B)));
      offScreenWindow.GetSubwindowControl().SetBackground(Subwindow.Background.SolidColor);
      var includeKey = offScreenWindow.IncludeSegment(hpsView.GetSegmentKey());
      // This waits for a complete update, so the image is read only after drawing has finished.
      offScreenWindow.UpdateWithNotifier(HPS.Window.UpdateType.Complete).Wait();

      ImageKit imageKit;
      offScreenWindow.GetWindowOptionsControl().ShowImage(HPS.Image.Format.RGBA, out imageKit);
      // The include key and window are removed before ShowData, so the pixels come from the kit
      // returned by ShowImage.
      includeKey.Delete();
      offScreenWindow.Delete();

      if (!imageKit.ShowData(out byte[] screenShot))
      {
        bitmap.Dispose();
        errorData = new ErrorData("Unable to extract comparer screenshot image data.");
        return false;
      }

      var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

      try
      {
        var bitmapData = bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
        var bitmapPointer = bitmapData.Scan0;

        var bitmapSize = Math.Abs(bitmapData.Stride) * bitmap.Height;
        var imageData = new byte[bitmapSize];

        // Currently bitmap data is correct, but it has to be reversed from RGBA to BGRA
        var bitmapWidth = bitmap.Width;
        var bitmapHeight = bitmap.Height;
        // The loop reads screenShot as width * height * 4 bytes in the same row order as the
        // bitmap.
        for (var bitmapYIndex = 0; bitmapYIndex < bitmapHeight; bitmapYIndex++)
        {
          var dataStride = bitmapYIndex * bitmapWidth;
          for (var bitmapXIndex = 0; bitmapXIndex < bitmapWidth; bitmapXIndex++)
          {
            var dataIndex = dataStride + bitmapXIndex;
            // Get index into the pixel data
            dataIndex = dataIndex << 2; // x4 because of RGBA

            // Revert from RGBA to BGRA
            imageData[dataIndex] = screenShot[dataIndex + 2];
            imageData[dataIndex + 1] = screenShot[dataIndex + 1];
            imageData[dataIndex + 2] = screenShot[dataIndex];

            // This is bitmmap format (bitmap output format is not specified)
            // if we do not manually specify all as 255 the resulting bitmap will
            // be transparent. In subsequent stitching of the bitmaps this will check the
            // image and try to compare extra pixel
            imageData[dataIndex + 3] = 255;
          }
        }

        Marshal.Copy(imageData, 0, bitmapPointer, bitmapSize);

        bitmap.UnlockBits(bitmapData);

        return true;
      }
      catch (Exception ex)
      {
        bitmap.Dispose();
        errorData = ex;
        return false;
      }
    }
    #endregion  //Screenshot comparer methods


    /// <summary>
    /// Enumerates the segment key tree starting from given segment key saving the result
    /// in the segmentKeyList input parameter
    /// </summary>
    /// <param name="sk">The segment key</param>
    /// <param name="segmentKeyList">The list containing the enumerated segment keys</param>
    private void EnumerateSegmentKeysRecursively(SegmentKey sk, ref List<SegmentKey> segmentKeyList)
    {
      SegmentKey[] subSegmentKeys;
      // A key with no subsegments ends the recursion. Children are appended as a batch before each
      // child's own descendants.
      if (sk.ShowSubsegments(out subSegmentKeys) == 0)
      {
        // No subsegments, recursively finished, return
        return;
      }

      // Add all subsegments into list
      segmentKeyList.AddRange(subSegmentKeys);


      // Enumerate children recursively for all
      foreach (var subSegmentKey in subSegmentKeys)
      {
        EnumerateSegmentKeysRecursively(subSegmentKey, ref segmentKeyList);
      }
    }

    /// <summary>
    /// Prepares a given Graphics view and index to extract screenshot and compare it
    /// to the other graphics view screenshot. When the drawing is not the one being compared, its segment keys
    /// are collected, their primitive visibility is stored and the primitives are hidden. Otherwise the stored
    /// visibility is restored to the collected segment keys.
    /// </summary>
    /// <param name="graphics2DModel">The 2d model which has the graphics that are being screenshot</param>
    /// <param name="modelIndex">The index of the model key whose segment keys are processed</param>
    /// <param name="isDrawingBeingCompared">If false, visibility is stored and primitives are hidden, if true the stored visibility is restored</param>
    /// <param name="segmentKeyVisibility">Visibility of the hoops segment key</param>
    /// <param name="segmentKeyList">The segment key list for updating is used if this is not the model being compared. Otherwise this must be empty</param>
    private void CompareEnumerateSegmentKeyPrimitives(Graphics2DModel graphics2DModel, int modelIndex, bool isDrawingBeingCompared, ref List<SegmentKeyPrimitiveVisibilityData> segmentKeyVisibility, ref List<SegmentKey> segmentKeyList)
    {
      // Only subsegments of the model key are collected, so the model key's own visibility
      // settings are never changed.
      if (!isDrawingBeingCompared)
      {
        // Check and collect all segment keys in all labels to pull out primitives from the drawing
        graphics2DModel.ModelKeys[modelIndex].ShowSubsegments(out var subSegmentKeys);
        foreach (var subSegmentKey in subSegmentKeys)
        {
          segmentKeyList.Add(subSegmentKey);
          EnumerateSegmentKeysRecursively(subSegmentKey, ref segmentKeyList);
        }
      }

      // Get the segment key visibility data
      var segmentKeyVisibilityIndex = 0;
      // On the restore pass, segmentKeyList must be the same list, in the same order, that the
      // hide pass filled, with one entry per key in segmentKeyVisibility.
      foreach (var segmentKey in segmentKeyList)
      {
        // Fill out the segment key data
        bool? hasLines = null;
        bool? hasFaces = null;
        bool? hasText = null;
        bool? hasEdges = null;
        if (!isDrawingBeingCompared)
        {
          // When a query reports no local setting the value stays null. Restore then unsets it
          // instead of forcing a value, so the inherited visibility comes back.
          if (segmentKey.GetVisibilityControl().ShowLines(out var linesVisible))
          {
            hasLines = linesVisible;
          }

          if (segmentKey.GetVisibilityControl().ShowFaces(out var facesVisible))
          {
            hasFaces = facesVisible;
          }

          if (segmentKey.GetVisibilityControl().ShowText(out var textVisible))
          {
            hasText = textVisible;
          }

          if (segmentKey.GetVisibilityControl().ShowHardEdges(out var hardEdgesVisible))
          {
            hasEdges = hardEdgesVisible;
          }

          // Store and unset visibility for the screen shot comparison
          segmentKeyVisibility.Add(new SegmentKeyPrimitiveVisibilityData(hasLines, hasFaces, hasText, hasEdges));

          // Set primitives to not show initially
          segmentKey.GetVisibilityControl().SetLines(false)
            .SetFaces(false)
            .SetText(false)
            .SetEdges(false);
        }
        else // Restore visibility values as they have been before the screen shot comparison
        {
          hasLines = segmentKeyVisibility[segmentKeyVisibilityIndex].HasLines;
          hasFaces = segmentKeyVisibility[segmentKeyVisibilityIndex].HasFaces;
          hasText = segmentKeyVisibility[segmentKeyVisibilityIndex].HasText;
          hasEdges = segmentKeyVisibility[segmentKeyVisibilityIndex].HasEdges;

          // Move to the next stored segment key visibility
          segmentKeyVisibilityIndex++;

          // Restore all properties set previously
          if (hasLines.HasValue)
          {
            segmentKey.GetVisibilityControl().SetLines(hasLines.Value);
          }
          else
          {
            segmentKey.GetVisibilityControl().UnsetLines();
          }

          if (hasFaces.HasValue)
          {
            segmentKey.GetVisibilityControl().SetFaces(hasFaces.Value);
          }
          else
          {
            segmentKey.GetVisibilityControl().UnsetFaces();
          }

          if (hasText.HasValue)
          {
            segmentKey.GetVisibilityControl().SetText(hasText.Value);
          }
          else
          {
            segmentKey.GetVisibilityControl().UnsetText();
          }

          if (hasEdges.HasValue)
          {
            segmentKey.GetVisibilityControl().SetEdges(hasEdges.Value);
          }
          else
          {
            segmentKey.GetVisibilityControl().UnsetEdges();
          }
        }
      }
    }

    /// <summary>
    /// This restores the camera captured after the last successful comparison, once. Later calls do
    /// nothing until another comparison stores it again.
    /// </summary>
    public void RestoreCamera(Graphics2DModel graphics2DModel)
    {
      if (_referenceCamera == null)
      {
        return;
      }

      // Restore camera without animation
      graphics2DModel.Graphics2DView.SetCamera(_referenceCamera, true);
      _referenceCamera = null;
    }

    /// <summary>
    /// This is paired with RestoreResultCamera, which CompareTwoDrawings calls after inserting the
    /// images; the stored camera is used once and then cleared.
    /// </summary>
    public void StoreResultCamera(Graphics2DModel graphics2DModel)
    {
      _comparisonResultCamera = graphics2DModel.Graphics2DView.GetCamera();
    }

    public void RestoreResultCamera(Graphics2DModel graphics2DModel)
    {
      if (_comparisonResultCamera == null)
      {
        return;
      }

      // Restore camera without animation
      graphics2DModel.Graphics2DView.SetCamera(_comparisonResultCamera, true);
      _comparisonResultCamera = null;
    }


    /// <summary>
    /// Method compares two drawings removing all segment keys from the other drawing while extracting just one of them
    /// </summary>
    /// <param name="graphics2DModel">Graphics 2D model which drawings are compared</param>
    /// <param name="bitmapsToCompare">Bitmap input parameter, if its null it will extract the bitmaps and set it into the output array
    /// Make sure to dispose the bitmaps afterwards</param>
    /// <param name="selectedTwoItemsToCompare">Exactly two selected drawings in the Browser Items model to compare (this parameter controls if labels will be removed or not)</param>
    /// <param name="imageBackgroundColor">Background color of the image, used to determine if pixel is different or not</param>
    /// <param name="imageDifferenceColor">Color of the different image areas</param>
    /// <param name="showCrosses">Compare image differences indicating differences with red crosses</param>
    /// <param name="showCircles">Compare image differences indicating differences with red circles</param>
    /// <param name="showLargeSymbols">If showCrausses/showCircles is enabled this setting controls if symbols are large or not</param>
    /// <param name="imageComparisonPercentage">Image comparison percentage image comparison result (0 all pixels are same, 15.25% - 15.25% of the pixel are different)</param>
    /// <param name="outBitmapsToCompare">Output bitmaps used for comparison (used if comparison reruns exactly over same results, no regeneration for drawings needed)</param>
    /// <param name="resultBitmap">Result bitmap if comparison result percentage</param>
    /// <param name="errorData">Error data if comparison fails</param>
    /// <returns>True if two drawings comparison completes succesfully, false otherwise</returns>
    public bool CompareTwoDrawings(Graphics2DModel graphics2DModel, Bitmap[] bitmapsToCompare, DrawingItemModel[] selectedTwoItemsToCompare, Color imageBackgroundColor, Color imageDifferenceColor,
      bool showCrosses, bool showCircles, bool showLargeSymbols, out float imageComparisonPercentage, out Bitmap[] outBitmapsToCompare, out Bitmap resultBitmap, out ErrorData errorData)
    {

      errorData = new ErrorData();
      imageComparisonPercentage = 0.0f;
      outBitmapsToCompare = new Bitmap[2];
      resultBitmap = null;

      // Should this ever happen somehow it would be a bug
      if (selectedTwoItemsToCompare.Length != 2)
      {
        errorData = new ErrorData("Two comparison items are expected.");
        return false;
      }

      // We need to make sure that we update canvas visually for the comparison screenshots process
      var graphicsViewCount = graphics2DModel.ModelKeys.Count;

      // Get view screen shots to compare
      var hpsViewModel = HpsViewFactory.Create();
      hpsViewModel.AttachModel(graphics2DModel.HPSModel);

      // Get selected item bounding box, we need to do some calculations to unify bounding for both selected
      // drawings
      selectedTwoItemsToCompare[0].SegmentKey.GetBoundingControl().ShowVolume(out var firstModelSphereBoxBounds, out var firstModelBoxBounds);
      selectedTwoItemsToCompare[1].SegmentKey.GetBoundingControl().ShowVolume(out var secondModelSphereBoxBounds, out var secondModelBoxBounds);

      // Get bounding values in global plane
      selectedTwoItemsToCompare[0].SegmentKey.ShowModellingMatrix(out var firstModelModellingMatrix);
      selectedTwoItemsToCompare[1].SegmentKey.ShowModellingMatrix(out var secondModelModellingMatrix);
      firstModelBoxBounds = firstModelModellingMatrix.Transform(firstModelBoxBounds);
      secondModelBoxBounds = secondModelModellingMatrix.Transform(secondModelBoxBounds);

      // Calculate unified box bounding values
      var solutionBoundingRectangle = new HPS.Rectangle(
        firstModelBoxBounds.min.x < secondModelBoxBounds.min.x ? firstModelBoxBounds.min.x : secondModelBoxBounds.min.x,
        firstModelBoxBounds.max.x > secondModelBoxBounds.max.x ? firstModelBoxBounds.max.x : secondModelBoxBounds.max.x,
        firstModelBoxBounds.min.y < secondModelBoxBounds.min.y ? firstModelBoxBounds.min.y : secondModelBoxBounds.min.y,
        firstModelBoxBounds.max.y > secondModelBoxBounds.max.y ? firstModelBoxBounds.max.y : secondModelBoxBounds.max.y);

      // Create comparison box from solution bounding rectangle
      var unifiedComparisonBoundingCuboid = new SimpleCuboid(solutionBoundingRectangle);
      // For example, boxes x 0..300, y 0..200 and x 50..400, y -20..150 give the union x 0..400, y
      // -20..200: width 400, height 220, center (200, 90).
      float width = unifiedComparisonBoundingCuboid.max.x - unifiedComparisonBoundingCuboid.min.x;
      float height = unifiedComparisonBoundingCuboid.max.y - unifiedComparisonBoundingCuboid.min.y;

      // Center and size come from the union before the offset below, and they are reused later to
      // place the overlay.
      float centerX = (unifiedComparisonBoundingCuboid.min.x + unifiedComparisonBoundingCuboid.max.x) / 2.0f;
      float centerY = (unifiedComparisonBoundingCuboid.min.y + unifiedComparisonBoundingCuboid.max.y) / 2.0f;

      // If both bitmaps are not yet created, extract screenshots
      if (bitmapsToCompare != null &&
        bitmapsToCompare.Length == 2 &&
        bitmapsToCompare[0] == null &&
        bitmapsToCompare[1] == null)
      {
        // Store index of the first and second model
        int[] drawingItemIndex = { -1, -1 };
        var drawingItemIndexIterator = 0;
        // Indices are collected in ModelKeys order, not selection order, so bitmapsToCompare[0] is
        // whichever selected drawing comes first in ModelKeys.
        for (var i = 0; i < graphicsViewCount; i++)
        {
          var segmentKey = graphics2DModel.ModelKeys[i];
          if (segmentKey == selectedTwoItemsToCompare[0].SegmentKey ||
              segmentKey == selectedTwoItemsToCompare[1].SegmentKey)
          {
            drawingItemIndex[drawingItemIndexIterator++] = i;
            if (drawingItemIndexIterator == 2)
            {
              break;
            }
          }
        }

        // This should never happen, as we assume selected two drawings are always in the scene
        if (drawingItemIndex[0] == -1 || drawingItemIndex[1] == -1)
        {
          errorData = new ErrorData("Failed getting selected drawing indices.");
          return false;
        }

        // Width and height bitmaps that will be used
        int bitmapWidth;
        int bitmapHeight;
        float offsetX;
        float offsetY;
        // The longer side gets 8192 pixels and the shorter scales to keep the aspect ratio. For
        // example, width 400 and height 220 give 8192 by 4505.
        if (width > height)
        {
          bitmapWidth = 8192;
          bitmapHeight = (int)(8192 * height / width);
          // Both ends of the longer axis move inward by length / 2.1, and the shorter axis keeps
          // its unified extent. For width 400 the x range becomes about 19 units wide around the
          // center.
          offsetX = -width / 2.1f;
          offsetY = 0.0f;
        }
        else
        {
          bitmapWidth = (int)(8192 * width / height);
          bitmapHeight = 8192;
          offsetX = 0.0f;
          offsetY = -height / 2.1f;
        }

        solutionBoundingRectangle = new HPS.Rectangle(
          unifiedComparisonBoundingCuboid.min.x - offsetX,
          unifiedComparisonBoundingCuboid.max.x + offsetX,
          unifiedComparisonBoundingCuboid.min.y - offsetY,
          unifiedComparisonBoundingCuboid.max.y + offsetY);

        // Create comparison box from solution bounding rectangle
        unifiedComparisonBoundingCuboid = new SimpleCuboid(solutionBoundingRectangle);

        for (var drawingItemModelIndex = 0; drawingItemModelIndex < 2; drawingItemModelIndex++)
        {
          // Store visibility for items being compared and others respectively
          var segmentKeyTreeBeingCompared = new List<SegmentKey>[graphicsViewCount];
          var segmentKeyTreeVisibility = new List<SegmentKeyPrimitiveVisibilityData>[graphicsViewCount];

          // Reset comparisons
          for (var k = 0; k < graphicsViewCount; k++)
          {
            segmentKeyTreeBeingCompared[k] = new List<SegmentKey>();
            segmentKeyTreeVisibility[k] = new List<SegmentKeyPrimitiveVisibilityData>();
            // Every drawing except the one being rendered has its subsegment primitives hidden.
            // The rendered drawing gets empty lists and is left untouched.
            CompareEnumerateSegmentKeyPrimitives(graphics2DModel, k, k == drawingItemIndex[drawingItemModelIndex],
              ref segmentKeyTreeVisibility[k],
              ref segmentKeyTreeBeingCompared[k]);
          }

          // Force visual update the canvas, otherwise graphics view will not catch modifications
          graphics2DModel.SynchronousRefreshUpdateCanvas();

          // Create screenshot for drawing
          var isScreenShotCreated = CreateScreenshot(hpsViewModel, bitmapWidth, bitmapHeight,
            imageBackgroundColor, unifiedComparisonBoundingCuboid, out var bitmap, out errorData);

          // Restore to default, all visible
          for (var k = 0; k < graphicsViewCount; k++)
          {
            // The rendered drawing was never hidden, so there is nothing to restore for it.
            if (k == drawingItemIndex[drawingItemModelIndex])
            {
              continue;
            }
            CompareEnumerateSegmentKeyPrimitives(graphics2DModel, k, true, ref segmentKeyTreeVisibility[k],
              ref segmentKeyTreeBeingCompared[k]);
          }

          // Force visual update the canvas, otherwise graphics view will not catch modifications
          graphics2DModel.SynchronousRefreshUpdateCanvas();

          if (isScreenShotCreated)
          {
            bitmapsToCompare[drawingItemModelIndex] = bitmap;
          }
          else
          {
            // A bitmap from the first pass may already sit in either slot, so both are disposed.
            bitmapsToCompare[0]?.Dispose();
            bitmapsToCompare[1]?.Dispose();
            MessageBox.Show(errorData.Message);
            return false;
          }
        }
      }

      // Compare screenshots
      if (!CompareScreenshots(bitmapsToCompare[0], bitmapsToCompare[1], imageBackgroundColor, imageDifferenceColor,
        showCrosses, showCircles, showLargeSymbols, out imageComparisonPercentage, out resultBitmap, out errorData))
      {
        MessageBox.Show(errorData.Message);
        return false;
      }

      // O percentage means that all pixels are identical and comparison image is not needed
      if (imageComparisonPercentage == 0.0f)
      {
        // A zero result returns success with no overlay and a null resultBitmap. The screenshots
        // are still handed back for reuse.
        outBitmapsToCompare = bitmapsToCompare;
        resultBitmap.Dispose();
        resultBitmap = null;
        return true;
      }

      // Get bounding values
      float BoundingWidth = width * 1.15f / 2.0f;
      float BoundingHeight = height * 1.15f / 2.0f;
      var leftmostBound = centerX - BoundingWidth;
      var rightmostBound = centerX + BoundingWidth;
      var topmostBound = centerY - BoundingHeight;
      var bottomBound = centerY + BoundingHeight;

      // Combine both bitmap screenshots into the reference image
      var referenceImageInput = ImageUtilities.CombineBitmaps(bitmapsToCompare[0], bitmapsToCompare[1], imageBackgroundColor);
      if (referenceImageInput == null)
      {
        errorData = new ErrorData("Unable to create reference bitmap.");
        resultBitmap.Dispose();
        resultBitmap = null;
        return false;
      }

      var referenceImageSegmentKey = graphics2DModel.DrawingRoot.SegmentKey.Subsegment(ReferenceImageDataSegment);
      var resultingImageSegmentKey = graphics2DModel.DrawingRoot.SegmentKey.Subsegment(ResultImageDataSegment);

      resultingImageSegmentKey.GetDrawingAttributeControl().SetDepthRange(0.0f, 1.0f);
      // A depth range starting at 0.01 puts the reference image slightly behind the result image,
      // so the result draws on top where they overlap.
      referenceImageSegmentKey.GetDrawingAttributeControl().SetDepthRange(0.01f, 1.0f);

      var stitchedImagePoints = new Point[4]
      {
        new Point(leftmostBound, topmostBound, 0.0f), new Point(rightmostBound, topmostBound, 0.0f), new Point(rightmostBound, bottomBound, 0.0f),
        new Point(leftmostBound, bottomBound, 0.0f)
      };

      var portfolioKey = graphics2DModel.StyleManager.PortfolioKey;

      // Load difference bitmap
      if (!ImageUtilities.InsertBitmapToSegmentKey(resultBitmap, resultingImageSegmentKey, ResultImageName, portfolioKey, stitchedImagePoints, true))
      {
        errorData = new ErrorData("Unable to add result bitmap.");
        referenceImageInput.Dispose();
        resultBitmap.Dispose();
        resultBitmap = null;
        return false;
      }

      var isImageInserted = ImageUtilities.InsertBitmapToSegmentKey(referenceImageInput, referenceImageSegmentKey, ReferenceImageName, portfolioKey, stitchedImagePoints, true);
      referenceImageInput.Dispose();

      // If the reference image fails, the result image stays inserted, the canvas is still
      // refreshed and false is returned.
      if (!isImageInserted)
      {
        errorData = new ErrorData("Unable to add reference bitmap.");
        resultBitmap.Dispose();
        resultBitmap = null;
      }
      else
      {
        // The current view camera is kept for RestoreCamera; it is stored only when both images
        // were inserted.
        _referenceCamera = graphics2DModel.Graphics2DView.GetCamera();
      }

      // Force visual update as we need to restore camera to the result comparison view
      graphics2DModel.SynchronousRefreshUpdateCanvas();

      // Restore resulting camera with no animation
      RestoreResultCamera(graphics2DModel);
      outBitmapsToCompare = bitmapsToCompare;
      return isImageInserted;
    }

    /// <summary>
    /// Updates an image comparison result transparency value and applies to live to selected graphics view
    /// </summary>
    /// <param name="graphics2DModel">Graphics 2D model to update image comparison result in</param>
    public void UpdateResultTransparency(Graphics2DModel graphics2DModel)
    {
      var transparencyPercentage = (float)Transparency;
      var resultSegmentKey = graphics2DModel.DrawingRoot.SegmentKey.Subsegment(ResultImageDataSegment, false);
      // There is nothing to update until a comparison has inserted the result image.
      if (resultSegmentKey.Type() == HPS.Type.None)
      {
        return;
      }

      // Transparency is a percent: 0 is opaque, 25 gives alpha 0.75 and 100 gives 0. The value is
      // not clamped here, so values outside 0..100 give alpha outside 0..1.
      var faceColorAlpha = 1.0f - transparencyPercentage * 0.01f;
      resultSegmentKey.GetMaterialMappingControl().SetFaceColor(new RGBAColor(1.0f, 1.0f, 1.0f, faceColorAlpha));
      graphics2DModel.SelectedGraphicsView.RefreshUpdate();
    }

    #endregion Methods
    #region Enumerators
    /// <summary>
    /// One entry is kept per segment key; null means the segment had no local setting for that
    /// primitive.
    /// </summary>
    public struct SegmentKeyPrimitiveVisibilityData
    {
      public SegmentKeyPrimitiveVisibilityData(bool? hasLines, bool? hasFaces, bool? hasText, bool? hasEdges)
      {
        HasLines = hasLines;
        HasFaces = hasFaces;
        HasText = hasText;
        HasEdges = hasEdges;
      }

      public bool? HasLines;
      public bool? HasFaces;
      public bool? HasText;
      public bool? HasEdges;
    }
    #endregion //Enumerators

    #region Constructors

    public DrawingCompareModel(Graphics2DModel graphics2DModel)
    {
      // Only this constructor applies the default colors from settings. The second leaves the new
      // data's colors as DrawingCompareData sets them, and the third uses the passed data as is.
      DrawingCompareData = new DrawingCompareData
      {
        ID = Guid.NewGuid().ToString()
      };

      // Apply default comparison colors
      DrawingCompareData.DifferencesColor = Viewer2DSettings.Default.DrawingCompareDifferencesColor;
      DrawingCompareData.BackgroundColor = Viewer2DSettings.Default.DrawingCompareBackgroundColor;

      _graphics2DModel = graphics2DModel;

      _referenceCamera = null;
      _comparisonResultCamera = null;
    }

    public DrawingCompareModel(CADModel compareCADModel, Graphics2DModel graphics2DModel)
    {
      DrawingCompareData = new DrawingCompareData
      {
        ID = Guid.NewGuid().ToString()
      };

      _graphics2DModel = graphics2DModel;
      _referenceCamera = null;
      _comparisonResultCamera = null;

      CADModel = compareCADModel;
      DrawingRootItemModel = new DrawingRootItemModel(graphics2DModel, "Drawings", graphics2DModel.ModelSegmentKey);
    }

    public DrawingCompareModel(Graphics2DModel graphics2DModel, DrawingCompareData modelCompareData, CADModel cadModel)
    {
      _graphics2DModel = graphics2DModel;
      _referenceCamera = null;
      _comparisonResultCamera = null;

      DrawingCompareData = modelCompareData;
      CADModel = cadModel;
      // The drawing tree is built only when a CAD model is supplied.
      if (cadModel != null)
      {
        DrawingRootItemModel = new DrawingRootItemModel(graphics2DModel, "Drawings", graphics2DModel.ModelSegmentKey);
      }
    }
    #endregion Constructors

    #region Destructors
    ~DrawingCompareModel()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion Destructors
  }
}
