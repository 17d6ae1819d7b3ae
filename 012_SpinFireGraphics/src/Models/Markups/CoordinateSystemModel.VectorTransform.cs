using System.Linq;
using HPS;

namespace SpinFire.Graphics.Models.Markups
{
    public partial class CoordinateSystemModel
    {
        /// <summary>
        /// The directions in this system's axes, each of unit length; the global system keeps
        /// them as they are.
        /// </summary>
        public Vector[] TransformAndNormalize(Vector[] vectors)
        {
            return vectors.Select(v => (this is GlobalCoordinatesModel ? v : new Vector(v.Dot(_x), v.Dot(_y), v.Dot(_z))).Normalize()).ToArray();
        }
    }
}
