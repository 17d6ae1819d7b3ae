using System.Linq;
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class CADModelItemModel
    {
        /// <summary>The segment the CAD model is drawn in.</summary>
        public SegmentKey ModelSegmentKey => SegmentKey;

        /// <summary>The placement of the whole CAD model (its segment's matrix).</summary>
        public MatrixKit RootCADModelItemTransform
        {
            get => ModelSegmentKey.ShowLocalMatrix();
            set => ModelSegmentKey.SetModellingMatrix(value);
        }

        /// <summary>The top product occurrence of the CAD model (null when it has none).</summary>
        public ProductOccurrenceItemModel ProductOccurrenceItemModel => Children.OfType<ProductOccurrenceItemModel>().FirstOrDefault();
    }
}
