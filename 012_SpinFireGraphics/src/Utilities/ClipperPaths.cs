using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using HPS;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// Rings of points that lie in one plane, held in the plane's own 2D axes for Clipper's polygon
    /// operations; the results come back as rings of points in the same plane.
    /// </summary>
    public class ClipperPaths
    {
        private const int Precision = 6;
        private readonly Vector _xAxis;
        private readonly Vector _yAxis;
        private readonly Vector _normalOffset;
        private readonly PathsD _paths;

        public ClipperPaths(IEnumerable<IEnumerable<Point>> rings, Vector xAxis, Vector yAxis)
        {
            _xAxis = new Vector(xAxis).Normalize();
            _yAxis = new Vector(yAxis).Normalize();
            var normal = _xAxis.Cross(_yAxis).Normalize();
            var first = rings.SelectMany(ring => ring).Select(point => new Vector(point)).FirstOrDefault();
            _normalOffset = normal * first.Dot(normal);
            _paths = new PathsD(rings.Select(ring => new PathD(ring.Select(point => new PointD(new Vector(point).Dot(_xAxis), new Vector(point).Dot(_yAxis))))));
        }

        private ClipperPaths(PathsD paths, ClipperPaths plane)
        {
            _xAxis = plane._xAxis;
            _yAxis = plane._yAxis;
            _normalOffset = plane._normalOffset;
            _paths = paths;
        }

        /// <summary>The rings as points in the plane (open: the last point is not repeated).</summary>
        public List<List<Point>> Paths => _paths
            .Select(path => path.Select(p => new Point(_xAxis * (float)p.x + _yAxis * (float)p.y + _normalOffset)).ToList())
            .ToList();

        /// <summary>
        /// The union of the rings under the even-odd rule: edges that two neighbouring rings share
        /// drop out, leaving the outer boundaries and the holes.
        /// </summary>
        public ClipperPaths RemoveOverlapEvenOdd() => new ClipperPaths(Clipper.Union(_paths, new PathsD(), FillRule.EvenOdd, Precision), this);
    }
}
