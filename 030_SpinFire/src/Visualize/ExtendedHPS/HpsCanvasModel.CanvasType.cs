namespace SpinFire.Visualize.ExtendedHPS
{
    public partial class HpsCanvasModel
    {
        /// <summary>The kinds of window a canvas draws into, as its <see cref="Type"/> reports them.</summary>
        public static class CanvasType
        {
            /// <summary>A canvas over a window handle the application owns (released, not closed).</summary>
            public const HPS.Type FromHandle = HPS.Type.ApplicationWindowKey;
        }
    }
}
