namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    public partial class SegmentStateStyle
    {
        /// <summary>
        /// Removes the render mode the layer applies under its rendering and line conditions, so the
        /// item takes its mode from its owners again.
        /// </summary>
        public void RemoveStyleApplyCondition(Layer layer) => UnsetRendering(layer);
    }
}
