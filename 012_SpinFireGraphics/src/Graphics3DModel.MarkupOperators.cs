using HPS;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        /// <summary>
        /// Takes the markups out of picking while the camera moves (so the markup operators can't catch
        /// them) and puts them back afterwards; with both false nothing changes.
        /// </summary>
        public void ToggleMarkupOperators(bool disable, bool enable)
        {
            if (disable == enable)
                return;
            foreach (var graphics3DView in Graphics3DViews ?? new Graphics3DView[0])
                graphics3DView.MarkupsSegmentKey.GetSelectabilityControl().SetEverything(disable ? Selectability.Value.Off : Selectability.Value.On);
        }
    }
}
