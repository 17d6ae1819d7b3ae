using SpinFire.Graphics.Models.Views.AssemblyItemStates;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class SubassemblyItemModel
    {
        private SegmentStateModel _segmentTransform;

        /// <summary>The state placing the subassembly; setting it moves the subassembly's segment by its matrix.</summary>
        public SegmentStateModel SegmentTransform
        {
            get => _segmentTransform;
            set
            {
                _segmentTransform = value;
                if (value?.Transform != null)
                {
                    SegmentKey?.SetModellingMatrix(value.Transform);
                }
            }
        }
    }
}
