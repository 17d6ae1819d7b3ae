/*
 * Treats a polyline as a curve parameterized by arc length and derives three label anchors from
 * it. These are the first point, the point halfway along the total length (or a caller-supplied
 * midpoint) and the last point. `ComputeLabelPosition` projects a query point onto the polyline
 * and measures its arc length from the start. It then snaps to whichever anchor matches the
 * quarter of the length that the point falls in.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models
{
    class ArcedParameterization
    {
	/// <summary>
	/// Values 1 to 4, so subtracting two quarters gives the number of quarter boundaries crossed,
	/// read back as `First` to `Third`.
	/// </summary>
	enum Quarter
	{
	    First = 1,
	    Second = 2,
	    Third = 3,
	    Forth = 4
	}

	readonly HPS.Point[] points;
	readonly List<Segment> segments;
	readonly Point3D[] point3Ds;
	/// <summary>
	/// Total polyline length, summed in `ComputeSegments`.
	/// </summary>
	double fullDistance;
	HPS.Point start;
	HPS.Point mid;
	HPS.Point end;

        public HPS.Point ComputeLabelPosition(HPS.Point p)
        {
            Point3D point = p.ToPoint3D();

	    Point3D sx = default;
	    int index = default;
	    // `index` is then used as the segment that holds the projected point `sx`.
	    ProjectionUtilities.ProjectPoint(ref point, point3Ds, ref sx, ref index);

	    double sum = 0;
	    // The arc length to `sx` is the full length of every earlier segment plus the part of
	    // segment `index` up to `sx`.
	    for (var i = 0; i < index; i++)
	    {
                Segment segment = segments[i];
		sum += segment.Length;
	    }

	    Segment lastSegment = segments[index];

	    sum += (sx.ToHpsPoint() - lastSegment.Start.ToHpsPoint()).Length();

	    Quarter quarter = GetDistanceWithoutChordToCurveQuarter(sum);
	    HPS.Point closestPoint;
	    // The first quarter maps to `start`, the second and third to `mid`, and the fourth to
	    // `end`.
	    switch (quarter)
	    {
		case Quarter.First:
		    closestPoint = start;
		    break;
		case Quarter.Second:
		    closestPoint = mid;
		    break;
		case Quarter.Third:
		    closestPoint = mid;
		    break;
		case Quarter.Forth:
		    closestPoint = end;
		    break;
		default:
		    closestPoint = mid;
		    break;
	    }

	    return closestPoint;
	}

	void ComputeSegments()
	{
	    // Builds one segment per consecutive point pair and accumulates `fullDistance`.
	    for (var i = 0; i < points.Length - 1; i++)
	    {
		Point3D start = point3Ds[i];
		Point3D end = point3Ds[i + 1];
		var segment = new Segment(start, end);
		segments.Add(segment);
		fullDistance += segment.Length;
	    }
	}

	HPS.Point CalcHalfPoint(double a, Segment b, double ratio = 0.5)
        {
	    // Walks from the segment's start by the remaining distance to `ratio` of the total. With
	    // `fullDistance` 4 and `a` 1, it steps 1 unit along the segment.
	    double dist = (fullDistance * ratio) - a;
            HPS.Vector vector = b.Vector.Normalize() * (float) dist;
            return b.Start.ToHpsPoint() + vector;
	}

	void ComputeClosestRegionPoint()
	{
            start = this.points[0];
            end = this.points[points.Length-1];

	    double accumLength = 0;
	    foreach (var segment in segments)
	    {
		Quarter thisQuarter = GetDistanceWithoutChordToCurveQuarter(accumLength);
		Quarter quarter = GetDistanceWithoutChordToCurveQuarter(accumLength + segment.Length);
		// `mid` is only set on the segment that crosses the halfway mark, which is any jump into
		// `Third` or a jump of two or three quarters into `Forth`. For points on x at 0, 1, 3 and
		// 4 the lengths are 1, 2 and 1, giving a total of 4. The second segment goes from `Second`
		// to `Forth`, a difference of 2, so `mid` becomes (2,0,0).
		if (thisQuarter != quarter)
		{
                    var type = (Quarter)(quarter - thisQuarter);
		    switch (quarter)
		    {
			case Quarter.First:
			    break;
			case Quarter.Second:
			    break;
			case Quarter.Third:
			    switch (type)
			    {
				case Quarter.First:
				    mid = CalcHalfPoint(accumLength, segment);
				    break;
				case Quarter.Second:
				    mid = CalcHalfPoint(accumLength, segment);
				    break;
			    }
			    break;
			case Quarter.Forth:
			    switch (type)
			    {
				case Quarter.First:
				    break;
				case Quarter.Second:
				    mid = CalcHalfPoint(accumLength, segment);
				    break;
				case Quarter.Third:
				    mid = CalcHalfPoint(accumLength, segment);
				    break;
			    }
			    break;
		    }
		}
		accumLength += segment.Length;
	    }
	}

		
	Quarter GetDistanceWithoutChordToCurveQuarter(double distance)
	{
	    // A zero total gives NaN or infinity, and both fall through to `Forth`.
	    var normalizedDistance = distance / fullDistance;
	    if (normalizedDistance < 0.25)
	    {
		return Quarter.First;
	    }
		
	    if (normalizedDistance < 0.5)
	    {
		return Quarter.Second;
	    }
		
	    if (normalizedDistance < 0.75)
	    {
		return Quarter.Third;
	    }
		
	    return Quarter.Forth;
	}

        public ArcedParameterization(HPS.Point[] points, HPS.Point? midPoint = null)
        {
            this.points = points;
	    this.segments = new List<Segment>();
	    this.point3Ds = points.ToPoint3Ds().ToArray();
            // Segments and `fullDistance` must exist before the anchors, because quarters divide
            // by the total.
            ComputeSegments();
            ComputeClosestRegionPoint();
	    if (midPoint.HasValue)
	    {
		// A supplied midpoint replaces the computed one.
		mid = midPoint.Value;
	    }
        }

	class Segment
	{
	    public Point3D Start { get; }
	    public Point3D End { get; }
	    
	    public HPS.Vector Vector { get; }

	    public double Length => Vector.Length();

	    public Segment(Point3D start, Point3D end)
	    {
		Start = start;
		End = end;
		Vector = end.ToHpsPoint() - start.ToHpsPoint();
	    }
	}
    }
}
