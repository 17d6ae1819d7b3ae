using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class CADModelItemModel
    {
        /// <summary>True when the CAD model's segment is drawn as a static model.</summary>
        public bool IsStaticItem => CADModel.GetModel().GetSegmentKey().GetPerformanceControl().ShowStaticModel(out var staticModel) && staticModel != Performance.StaticModel.None;

        /// <summary>The canvas a static item's state is shown with.</summary>
        public StaticStateCanvas StaticStateCanvasToUse { get; } = new StaticStateCanvas();
    }

    /// <summary>The canvas a static item's state is shown with: the overlay image made of it, if any.</summary>
    public class StaticStateCanvas
    {
        public string OverlayImagePath { get; set; }
    }
}
