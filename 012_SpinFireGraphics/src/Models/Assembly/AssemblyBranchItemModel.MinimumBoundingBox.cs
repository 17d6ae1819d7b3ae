namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyBranchItemModel
    {
        /// <summary>Width, depth, height and volume of the part's minimum box (zeros when it has no points), in model units.</summary>
        public void GetMinimumBoundingBoxDimensions(out double width, out double depth, out double height, out double volume)
        {
            var dimensions = GetMinimumBoxDimensions();
            width = dimensions[0];
            depth = dimensions[1];
            height = dimensions[2];
            volume = dimensions[3];
        }
    }
}
