using System.Collections.Generic;
using SpinFire.Graphics.Models.Packing3D;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        /// <summary>
        /// The precomputed orientations of each packable part, by its unique assembly id, that the
        /// packing part selection box shows.
        /// </summary>
        internal Dictionary<string, PackingPartSelectionBoxModel.DataStruct[]> UniqueOrientationsEachPart { get; } = new Dictionary<string, PackingPartSelectionBoxModel.DataStruct[]>();
    }
}
