// Stand-in for the HOOPS Visualize renderer (HPS): members the markups and the 3D math utilities call.
// Kits keep what is set on them; a shell optimises by really merging points that lie within the tolerance.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    /// <summary>How finely a curve is split into straight pieces.</summary>
    public enum ApproximationType { Low, Medium, High }

    public partial struct Vector
    {
        public Vector(Vector in_that) : this(in_that.x, in_that.y, in_that.z) { }
    }

    public static partial class Shell { public enum ToleranceUnits { ObjectSpace, FeatureSizePercentage } }

    public partial class ShellOptimizationOptionsKit : Kit
    {
        public ShellOptimizationOptionsKit SetTolerance(float in_tolerance, Shell.ToleranceUnits in_units) { Put("Tolerance", in_tolerance); Put("ToleranceUnits", in_units); return this; }
    }

    public partial class ShellKit
    {
        public ShellKit EditPointsByInsertion(ulong in_offset, Point[] in_points) { var l = (Get<Point[]>("Points") ?? new Point[0]).ToList(); l.InsertRange(Math.Min((int)in_offset, l.Count), in_points); Put("Points", l.ToArray()); return this; }
        public ShellKit EditFacelistByInsertion(ulong in_offset, int[] in_facelist) { var l = (Get<int[]>("Facelist") ?? new int[0]).ToList(); l.InsertRange(Math.Min((int)in_offset, l.Count), in_facelist); Put("Facelist", l.ToArray()); return this; }

        /// <summary>
        /// Merges points closer than the tolerance (object space; a percentage of the shell's size
        /// otherwise) into the first of them, renumbers the faces and drops the unused points.
        /// </summary>
        public ShellKit Optimize(ShellOptimizationOptionsKit in_options)
        {
            ShowPoints(out var points);
            ShowFacelist(out var faces);
            float tolerance = in_options.Get<float>("Tolerance");
            if (in_options.Get<Shell.ToleranceUnits>("ToleranceUnits") == Shell.ToleranceUnits.FeatureSizePercentage && points.Length > 0)
                tolerance *= (new Point(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z)) - new Point(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z))).Length() / 100;
            var kept = new List<Point>();
            var map = new int[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                int found = kept.FindIndex(p => (p - points[i]).Length() <= tolerance);
                if (found < 0) { found = kept.Count; kept.Add(points[i]); }
                map[i] = found;
            }
            for (int i = 0; i < faces.Length; i += Math.Abs(faces[i]) + 1)
                for (int j = 1; j <= Math.Abs(faces[i]); j++) faces[i + j] = map[faces[i + j]];
            return SetPoints(kept.ToArray()).SetFacelist(faces);
        }
    }

    public partial class ShellKey
    {
        /// <summary>The shell's faces as triangle fans (a negative count, then the face's point indices); holes are left out.</summary>
        public bool ShowTristrips(out int[] out_tristrips)
        {
            ShowFacelist(out var faces);
            var strips = new List<int>();
            for (int i = 0; i < faces.Length; i += Math.Abs(faces[i]) + 1)
                if (faces[i] >= 3) { strips.Add(-faces[i]); strips.AddRange(faces.Skip(i + 1).Take(faces[i])); }
            out_tristrips = strips.ToArray();
            return strips.Count > 0;
        }
    }

    public partial class NURBSCurveKey
    {
        public NURBSCurveKey EditPointsByReplacement(ulong in_offset, Point[] in_points) => Change<NURBSCurveKey, NURBSCurveKit>(k => k.SetPoints(Tessellation.Replace(k.Get<Point[]>("Points"), in_offset, in_points)));
    }

    public partial class SelectabilityControl
    {
        public SelectabilityControl SetLines(bool in_state) => SetLines(in_state ? Selectability.Value.On : Selectability.Value.Off);
    }

    public partial class AttributeLockKit
    {
        public AttributeLockKit SetLock(AttributeLock.Type in_type, bool in_state) { Put("Lock." + in_type, in_state); return this; }
        public AttributeLockKit SetSubsegmentLockOverride(AttributeLock.Type in_type, bool in_state) { Put("Override." + in_type, in_state); return this; }
    }

    public partial class SegmentKey
    {
        public SegmentKey SetAttributeLock(AttributeLockKit in_kit) { GetAttributeLockControl().Set(in_kit); return this; }
        /// <summary>A cylinder through the points with a radius at each (a zero radius makes a cone).</summary>
        public NURBSCurveKey InsertNURBSCurve(ulong in_degree, Point[] in_points, float[] in_weights, float[] in_knots, float in_start_u, float in_end_u)
            => InsertNURBSCurve(new NURBSCurveKit().SetDegree(in_degree).SetPoints(in_points).SetWeights(in_weights).SetKnots(in_knots).SetParameters(in_start_u, in_end_u));
        public CylinderKey InsertCylinder(Point[] in_points, float[] in_radii) => InsertCylinder(new CylinderKit().SetPoints(in_points).SetRadii(in_radii).SetCaps(Cylinder.Capping.Both));
    }

    public partial class ImageKit
    {
        /// <summary>This kit becomes the source image turned into the given layout.</summary>
        public ImageKit Convert(ImageKit in_source, Image.Format in_format)
        {
            in_source.ShowData(out var data);
            in_source.ShowSize(out var width, out var height);
            in_source.ShowFormat(out var format);
            return SetData(data).SetSize(width, height).SetFormat(format).Convert(in_format);
        }
    }

    public partial class Component
    {
        /// <summary>One path per key the component holds, from that key up to the root.</summary>
        public static KeyPath[] GetKeyPath(Component in_component)
            => in_component.keys.Count == 0 ? new[] { new KeyPath() } : in_component.keys.Select(k => new KeyPath(new[] { k })).ToArray();
    }

    public partial class KeyPath
    {
        /// <summary>
        /// The matrix from one space to another. Object and world space relate through the net
        /// modelling matrix; the stand-in has no camera or window, so other spaces give the
        /// identity and false (as ConvertCoordinate does).
        /// </summary>
        public bool ComputeTransform(Coordinate.Space in_space, Coordinate.Space in_output_space, out MatrixKit out_matrix)
        {
            out_matrix = new MatrixKit();
            bool Model(Coordinate.Space s) => s == Coordinate.Space.Object || s == Coordinate.Space.World || s == Coordinate.Space.WorkingWorld;
            if (in_space == in_output_space) return true;
            if (!Model(in_space) || !Model(in_output_space)) return false;
            if ((in_space == Coordinate.Space.Object) == (in_output_space == Coordinate.Space.Object)) return true;
            ShowNetModellingMatrix(out var net);
            out_matrix = in_space == Coordinate.Space.Object ? net : net.Invert();
            return true;
        }
    }
}
