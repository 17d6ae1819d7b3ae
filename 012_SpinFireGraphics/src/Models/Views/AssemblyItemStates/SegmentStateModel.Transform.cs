using HPS;

namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    public partial class SegmentStateModel
    {
        /// <summary>
        /// A state that places its item by a matrix (a subassembly placed where its occurrence sits); it
        /// holds no view style until one is set.
        /// </summary>
        public SegmentStateModel(MatrixKit transform)
        {
            Transform = transform;
            _segmentStates = new SegmentStateStyle[0];
            _styleSegments = new (Key, IncludeKey)?[0];
        }

        /// <summary>The placement the state gives its item (null for a style-only state).</summary>
        public MatrixKit Transform { get; }
    }
}
