namespace SpinFire.Graphics.Models.Views.Serialization
{
    public partial class Graphics3DViewData
    {
        /// <summary>The order the saved views are applied in: a higher rank first.</summary>
        public int GraphicsViewKitRank { get; set; }
    }
}
