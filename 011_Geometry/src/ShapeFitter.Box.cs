using System;
using System.Collections.Generic;
using System.Threading;
using SpinFire.LinearAlgebra.Primitives;

internal static partial class ShapeFitter
{
    /// <summary>
    /// Fits a tight oriented box to the points. It starts from the frame of the initial fit and
    /// turns it about its own axes, keeping every turn that makes the box smaller; the turn angle
    /// starts at 45 degrees and halves after each of the <paramref name="iterations"/> rounds.
    /// At most <paramref name="maxRounds"/> rounds run. False (and a null result) on cancellation
    /// or without points.
    /// </summary>
    private static bool FitBox(int iterations, in IList<Point3D> points, in Fit initial, in Matrix4x4D transform, int maxRounds,
        out Fit result, CancellationToken cancellationToken)
    {
        result = null;
        if (points.Count == 0)
            return false;

        initial.GetAxes(out Vector3D x, out Vector3D y, out Vector3D z);
        var frame = new[] { Unit(x, Vector3D.UnitX), Unit(y, Vector3D.UnitY), Unit(z, Vector3D.UnitZ) };
        double best = BoxVolume(points, frame, out _, out _);
        double angle = Math.PI / 4.0;

        for (int round = 0; round < Math.Min(iterations, maxRounds); round++)
        {
            if (cancellationToken.IsCancellationRequested)
                return false;
            bool improved = true;
            while (improved)
            {
                improved = false;
                for (int axis = 0; axis < 3; axis++)
                {
                    foreach (double turn in new[] { angle, -angle })
                    {
                        var turned = Rotate(frame, axis, turn);
                        double volume = BoxVolume(points, turned, out _, out _);
                        if (volume < best - DegenerateLengthSquared)
                        {
                            best = volume;
                            frame = turned;
                            improved = true;
                        }
                    }
                }
            }

            angle *= 0.5;
        }

        BoxVolume(points, frame, out double[] min, out double[] max);
        Point3D origin = Point3D.Origin + frame[0] * min[0] + frame[1] * min[1] + frame[2] * min[2];
        result = new Fit(in origin, frame[0] * (max[0] - min[0]), frame[1] * (max[1] - min[1]), frame[2] * (max[2] - min[2]),
            transform == default ? Matrix4x4D.Identity : transform);
        return true;
    }

    private static Vector3D Unit(in Vector3D axis, in Vector3D fallback) =>
        axis.LengthSquared() > DegenerateLengthSquared ? axis.Normalize() : fallback;

    /// <summary>Volume of the box around the points in the frame, with the frame coordinates' ranges.</summary>
    private static double BoxVolume(IList<Point3D> points, Vector3D[] frame, out double[] min, out double[] max)
    {
        min = new[] { double.MaxValue, double.MaxValue, double.MaxValue };
        max = new[] { double.MinValue, double.MinValue, double.MinValue };
        foreach (var point in points)
        {
            var v = (Vector3D)point;
            for (int i = 0; i < 3; i++)
            {
                double c = v.Dot(frame[i]);
                min[i] = Math.Min(min[i], c);
                max[i] = Math.Max(max[i], c);
            }
        }

        return (max[0] - min[0]) * (max[1] - min[1]) * (max[2] - min[2]);
    }

    /// <summary>The frame turned by the angle about one of its own axes.</summary>
    private static Vector3D[] Rotate(Vector3D[] frame, int axis, double angle)
    {
        int a = (axis + 1) % 3, b = (axis + 2) % 3;
        double cos = Math.Cos(angle), sin = Math.Sin(angle);
        var turned = (Vector3D[])frame.Clone();
        turned[a] = frame[a] * cos + frame[b] * sin;
        turned[b] = frame[b] * cos - frame[a] * sin;
        return turned;
    }
}
