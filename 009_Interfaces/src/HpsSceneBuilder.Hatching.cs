using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;

internal partial class HpsSceneBuilder
{
    /// <summary>
    /// Hatches the outline formed by the first <paramref name="pointCount"/> points with parallel
    /// lines at <paramref name="fHatchingAngle"/> degrees, <paramref name="fHatchingSpacing"/>
    /// apart, over the bounding box of all points. With <paramref name="clipToOutline"/> (and at
    /// least three outline points) each line keeps only its pieces inside the outline (even-odd);
    /// otherwise lines run across the whole box, for a clip region set on the segment to trim.
    /// <paramref name="initialHandedness"/> shifts the first line by that fraction of the spacing.
    /// </summary>
    public void DrawSegments(IList<Point2F> points2D, int pointCount, float fHatchingAngle, float fHatchingSpacing, bool clipToOutline, float initialHandedness)
    {
        if (points2D.Count == 0 || fHatchingSpacing <= 0f) return;
        double angle = fHatchingAngle * Math.PI / 180.0;
        double dx = Math.Cos(angle), dy = Math.Sin(angle);
        // Coordinates along the line (u) and across it (v).
        double minU = double.MaxValue, maxU = double.MinValue, minV = double.MaxValue, maxV = double.MinValue;
        foreach (var p in points2D)
        {
            double u = p.X * dx + p.Y * dy, v = -p.X * dy + p.Y * dx;
            minU = Math.Min(minU, u); maxU = Math.Max(maxU, u);
            minV = Math.Min(minV, v); maxV = Math.Max(maxV, v);
        }
        bool clip = clipToOutline && pointCount >= 3;
        int n = Math.Min(pointCount, points2D.Count);
        for (double v = minV + initialHandedness * fHatchingSpacing; v <= maxV; v += fHatchingSpacing)
        {
            var cuts = new List<double>();
            if (clip)
            {
                for (int i = 0; i < n; i++)
                {
                    Point2F a = points2D[i], b = points2D[(i + 1) % n];
                    double va = -a.X * dy + a.Y * dx, vb = -b.X * dy + b.Y * dx;
                    if ((va <= v) == (vb <= v)) continue;
                    double t = (v - va) / (vb - va);
                    double ua = a.X * dx + a.Y * dy, ub = b.X * dx + b.Y * dy;
                    cuts.Add(ua + t * (ub - ua));
                }
                cuts.Sort();
            }
            else
            {
                cuts.Add(minU);
                cuts.Add(maxU);
            }
            for (int i = 0; i + 1 < cuts.Count; i += 2)
            {
                var from = new Point2F((float)(cuts[i] * dx - v * dy), (float)(cuts[i] * dy + v * dx));
                var to = new Point2F((float)(cuts[i + 1] * dx - v * dy), (float)(cuts[i + 1] * dy + v * dx));
                m_CurrentSegment.InsertLine(SpinFire.Visualize.Utilities.PointConversions.ToHpsPoints(new[] { from, to }));
            }
        }
    }
}
