namespace SpinFire.Graphics.Models.Sectioning
{
  public partial class SectionCutGraphicsModel
  {
    /// <summary>The segment of the model the section cuts (its cut geometry lies below it).</summary>
    public HPS.SegmentKey HPSModelKey => Graphics3DModel.ModelSegmentKey;
  }
}
