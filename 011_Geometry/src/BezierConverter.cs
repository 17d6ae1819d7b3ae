/*
 * Turns a window of polyline points into cubic Bezier control data. Each inner point is written
 * with an inbound control before it and an outbound control after it, both on a line parallel to
 * the chord between its neighbours. ToBezier walks the window of boundaryLength points that starts
 * at controlIndex and uses the two Interpolate overloads for this. A window end that meets an
 * array end gets one control, placed 0.3 of the way toward its neighbour.
 */
using SpinFire.LinearAlgebra.Primitives;

internal static partial class BezierConverter {
    /// <summary>
    /// Delta for both Interpolate overloads, so end controls sit 0.3 along their segment.
    /// </summary>
    const double INV_artanh1 = 0.3;
    
    /// <summary>
    /// Returns origin + delta * (interpolationPoint - origin): with (0,0), (10,0) and 0.3 it gives
    /// (3,0).
    /// </summary>
    private static Point2D Interpolate(in Point2D origin, in Point2D interpolationPoint, double delta)
    {
        var dx = interpolationPoint.X - origin.X;
        var dy = interpolationPoint.Y - origin.Y;

        return new Point2D(
            delta * dx + origin.X,
            delta * dy + origin.Y
        );
    }

    /// <summary>
    /// The inbound and outbound controls of a point: on the line through it parallel to the chord
    /// from its previous to its next point, each delta times half that chord away, so equally
    /// spaced points get controls delta of the way to their neighbours.
    /// </summary>
    private static ControlPointPair Interpolate(in Point2D previous, in Point2D point, in Point2D next, double delta)
    {
        var dx = 0.5 * delta * (next.X - previous.X);
        var dy = 0.5 * delta * (next.Y - previous.Y);
        return new ControlPointPair(new Point2D(point.X - dx, point.Y - dy), new Point2D(point.X + dx, point.Y + dy));
    }

    /// <summary>
    /// First is the inbound control (point minus the offset) and Second the outbound one (point
    /// plus it).
    /// </summary>
    private readonly struct ControlPointPair {
        public readonly Point2D First;
        public readonly Point2D Second;

        public ControlPointPair(in Point2D first, in Point2D second)
        {
            First = first;
            Second = second;
        }
    }

    /// <summary>
    /// Needs at least two points, else false with a null array. Output holds three slots per window
    /// point, less one per array end reached: 4 points, controlIndex 0 and boundaryLength 4 give 10
    /// slots, laid out p0, c, c, p1, c, c, p2, c, c, p3.
    /// </summary>
    public static bool ToBezier(
        this Point2D[] points, int controlIndex, int boundaryLength,
        out Point2D[]? subdividedPoints
    )
    {
        if (points is not {Length: >= 2}) {
            subdividedPoints = null;
            return false;
        }

        var xLeftSpecial  = false;
        var xRightSpecial = false;

        int outputCount = boundaryLength * 3;
        int inputStart  = (controlIndex - 1);

        var tripleCount  = boundaryLength;
        int outputStart = 0;

        // At the array start there is no previous point, so slots 0 and 1 hold the point and its
        // outbound control, and triples start at slot 2 with points[1] as their middle.
        if (controlIndex == 0) {
            xLeftSpecial =  true;
            outputCount--;
            tripleCount--;
            inputStart  = 0;
            outputStart = 2;
        }

        // When the window reaches the last array point, that point has no next neighbour, so it
        // and a single inbound control fill the last two slots.
        if ((controlIndex + boundaryLength) == points.Length) {
            xRightSpecial =  true;

            outputCount--;
            tripleCount--;
        }

        subdividedPoints = new Point2D[outputCount];

        if (xLeftSpecial) {
            subdividedPoints[1] = Interpolate(
                in points[controlIndex],
                in points[controlIndex + 1],
                INV_artanh1
            );

            subdividedPoints[0] = new Point2D(points[controlIndex].X, points[controlIndex].Y);
        }

        for (var xCurveIndex = 0; xCurveIndex < tripleCount; xCurveIndex++) {
            int originIndex = (inputStart + xCurveIndex);
            int outputIndex = ((3 * xCurveIndex) + outputStart);

            var interpolation = Interpolate(
                in points[originIndex],
                in points[originIndex + 1],
                in points[originIndex + 2], INV_artanh1
            );

            subdividedPoints[outputIndex]     = interpolation.First;
            subdividedPoints[outputIndex + 2] = interpolation.Second;
            subdividedPoints[outputIndex + 1] = new Point2D(points[originIndex + 1].X, points[originIndex + 1].Y);
        }

        if (xRightSpecial) {
            // Last point of the window, whose control lies 0.3 of the way back toward the point
            // before it.
            int originIndex = (controlIndex + boundaryLength - 1);

            subdividedPoints[outputCount - 2] = Interpolate(
                in points[originIndex],
                in points[originIndex - 1],
                INV_artanh1
            );
            subdividedPoints[outputCount - 1] = new Point2D(points[originIndex].X, points[originIndex].Y);
        }

        return true;
    }
}
