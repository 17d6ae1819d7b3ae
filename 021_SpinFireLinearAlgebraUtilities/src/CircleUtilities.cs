using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.LinearAlgebra.Utilities;

public static class CircleUtilities
{
    /// <summary>
    /// The closest pair between two sampled circles (or any two point sets): one sample of each.
    /// The first of equally close pairs wins.
    /// </summary>
    public static void GetContactPointsOfCircles(IList<Point3D> firstPoints, IList<Point3D> secondPoints, out Point3D firstPoint, out Point3D secondPoint)
    {
        firstPoint = firstPoints[0];
        secondPoint = secondPoints[0];
        double best = double.MaxValue;
        foreach (var first in firstPoints)
        {
            foreach (var second in secondPoints)
            {
                double distance = first.DistanceSquaredTo(second);
                if (distance < best)
                {
                    best = distance;
                    firstPoint = first;
                    secondPoint = second;
                }
            }
        }
    }
}
