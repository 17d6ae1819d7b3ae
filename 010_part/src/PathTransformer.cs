/*
 * Replaces every path in the list, in place, with TransformPath's result and returns the same list
 * instance. DeviceState groups the transforms, mapping extents and origins, fill mode, colors,
 * miter limit and paths in one value.
 */
using SpinFire.Core.Diagnostics;
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;
using System.Drawing;

static partial class PathTransformer {
    public static List<List<Point2F>> TransformPaths(List<List<Point2F>> paths) {
        for (int i = 0; i < paths.Count; i++) {
            paths[i] = TransformPath(paths[i]);
        }
        return paths;
    }

    /// <summary>
    /// Because this is a struct holding a List, copies of it share the same Paths list.
    /// </summary>
    public struct DeviceState {
        public Matrix3x3F WorldTransform;
        public Matrix3x3F PageTransform;
        public Size WindowExtent;
        public Size ViewportExtent;
        public Point WindowOrigin;
        public Point ViewportOrigin;
        public uint PolyFillMode;
        public Color? TextColor;
        public Color? BackgroundColor;
        public float MiterLimit;
        public List<List<Point2F>> Paths;
    }
}
