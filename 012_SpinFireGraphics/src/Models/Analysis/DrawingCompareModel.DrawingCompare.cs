using System.Drawing;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.Graphics.Models.Analysis
{
  public partial class DrawingCompareModel
  {
    /// <summary>
    /// Compares the first drawing of each list by their images (CompareTwoDrawings) with the default
    /// colours, and shows the differences in the graphics model. The image comparison takes no
    /// tolerance, so it is not used. Returns null when the comparison fails.
    /// </summary>
    public static DrawingCompareModel DrawingCompare(DrawingItemModel[] firstDrawingList, DrawingItemModel[] secondDrawingList, double tolerance,
      Graphics2DModel graphics2DModel, IEventAggregator events)
    {
      var model = new DrawingCompareModel(graphics2DModel);
      var background = model.DrawingCompareData.BackgroundColor;
      var differences = model.DrawingCompareData.DifferencesColor;
      var isCompared = model.CompareTwoDrawings(graphics2DModel, new Bitmap[2], new[] { firstDrawingList[0], secondDrawingList[0] },
        Color.FromArgb(background.R, background.G, background.B), Color.FromArgb(differences.R, differences.G, differences.B),
        false, false, false, out _, out var bitmaps, out var resultBitmap, out _);

      bitmaps[0]?.Dispose();
      bitmaps[1]?.Dispose();
      resultBitmap?.Dispose();
      if (isCompared)
        return model;

      model.Dispose();
      return null;
    }
  }
}
