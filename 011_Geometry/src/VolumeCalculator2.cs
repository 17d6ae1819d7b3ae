/*
 * Holds a sequence of 3D points and measures the total length of the open path through them in
 * order, with no closing segment back to the first point.
 */
using System.Text;
using SpinFire.LinearAlgebra.Primitives;

internal partial class VolumeCalculator2 : System.IFormattable
{
    private readonly Point3D[] points;
    /// <summary>
    /// Returns the stored array itself, so callers can change its elements.
    /// </summary>
    public Point3D[] Points => points;

    public double Measure()
    {
        return Length(Points);
    }

    /// <summary>The summed length of the segments between consecutive points.</summary>
    public static double Length(Point3D[] points)
    {
        double length = 0.0;
        for (int i = 1; i < points.Length; i++)
            length += points[i - 1].DistanceTo(points[i]);
        return length;
    }

    public override string ToString()
    {
        return ToString("G", System.Globalization.CultureInfo.InvariantCulture);
    }

    public string FormatWithSpec(string format)
    {
        return ToString(format, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// At least one point is needed, since the last point is appended after the loop.
    /// </summary>
    public string ToString(string format, System.IFormatProvider formatProvider)
    {
        var pointsLength = Points.Length;
        var sb = new StringBuilder();
        var numberGroupSeparator = System.Globalization.NumberFormatInfo.GetInstance(formatProvider).NumberGroupSeparator;
        sb.Append('[');
        for (var index = 0; index < pointsLength - 1; ++index)
        {
            sb.Append(((System.IFormattable)Points[index]).ToString(format, formatProvider)).Append(numberGroupSeparator)
                .Append(' ');
        }

        sb.Append(((System.IFormattable)Points[pointsLength - 1]).ToString(format, formatProvider)).Append(']');
        return sb.ToString();
    }

    public VolumeCalculator2(Point3D[] points)
    {
        this.points = points;
    }
}
