/*
 * Models a cylinder by origin, axis, radius and height, derives surface area, volume and centre
 * from them, and formats itself in the same layout as Cone. The private static helpers hold the
 * algebra for scoring candidate axis directions against a point cloud. ComputeMoments makes one
 * pass over the points and produces averaged second-, third- and fourth-order moment terms.
 * EvaluateDirection takes exactly those outputs and, for a unit direction, returns a centre in the
 * perpendicular plane, an offset and an error score without reading the points again.
 * MeasureExtent gives how far the points spread along a direction.
 */
using MathNet.Numerics.LinearAlgebra.Double;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using System;
using System.Globalization;
using System.Text;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;


internal class Cylinder : IPointProvider<Point3D>, IFormattable, IArea, IMeasurable
{
    private const int MinimumPointCount = 9;
    private const double UnitScale = 1d;
    private const int AzimuthSteps = 512;
    private const double PolarStep = 0.0030679615757712823;
    private const double AzimuthStep = 0.01227184630308513;
    private const double MaxIterations = 500d;

    /// <summary>
    /// ComputeCenter returns this origin unchanged, so it serves as the cylinder's centre rather
    /// than as a point on one end.
    /// </summary>
    private readonly Point3D origin;
    private readonly Vector3D axis;
    private readonly double radius;
    private readonly double height;

    public Point3D Origin => this.origin;
    public Vector3D Axis => this.axis;
    public double Radius => this.radius;
    public double Height => this.height;

    /// <summary>
    /// Groups the outcome for one candidate: its parameter vector, axis normal, offset and
    /// residual.
    /// </summary>
    private readonly struct FitResult
    {
        public readonly Vector<double> Parameters;
        public readonly Vector<double> Normal;
        public readonly double Offset;
        public readonly double Residual;
        public FitResult(Vector<double> parameters, Vector<double> normal, double offset, double residual) { this.Parameters = parameters; this.Normal = normal; this.Offset = offset; this.Residual = residual; }
    }

    /// <summary>
    /// Reduces the points to the averaged moments that EvaluateDirection needs, so each candidate
    /// direction can be scored without visiting the points again. Each point must have at least
    /// three components, and only indices 0 to 2 are read. The scatter and cross terms use raw
    /// coordinates and do not subtract a mean point.
    /// </summary>
    private static void ComputeMoments(
        Vector<double>[] points,
        out Vector<double> mean,
        out Matrix<double> scatter,
        out Matrix<double> cross,
        out Matrix<double> fourth)
    {
        int count = points.Length;
        Vector<double>[] array = new Vector<double>[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = Vector<double>.Build.Dense(6);
        }
        mean = Vector<double>.Build.Dense(6);
        for (int j = 0; j < count; j++)
        {
            // Stores the six distinct coordinate products in the order xx, xy, xz, yy, yz, zz,
            // which matches the order of projectorTerms in EvaluateDirection.
            array[j][0] = points[j][0] * points[j][0];
            array[j][1] = points[j][0] * points[j][1];
            array[j][2] = points[j][0] * points[j][2];
            array[j][3] = points[j][1] * points[j][1];
            array[j][4] = points[j][1] * points[j][2];
            array[j][5] = points[j][2] * points[j][2];
            mean[0] += array[j][0];
            // Off-diagonal products are doubled so that a dot product with the upper-triangle
            // entries of a symmetric matrix M equals pᵀMp. For p = (1, 2, 0), the xy term adds
            // 2·1·2 = 4 before averaging.
            mean[1] += 2.0 * array[j][1];
            mean[2] += 2.0 * array[j][2];
            mean[3] += array[j][3];
            mean[4] += 2.0 * array[j][4];
            mean[5] += array[j][5];
        }
        double inverseCount = 1.0 / count;
        mean *= inverseCount;
        scatter = Matrix<double>.Build.Dense(3, 3);
        cross = Matrix<double>.Build.Dense(3, 6);
        fourth = Matrix<double>.Build.Dense(6, 6);
        for (int k = 0; k < count; k++)
        {
            // Each point's centred product vector: its doubled quadratic terms minus their mean.
            Vector<double> sumVec = new DenseVector(new double[]
            {
                array[k][0] - mean[0],
                2.0 * array[k][1] - mean[1],
                2.0 * array[k][2] - mean[2],
                array[k][3] - mean[3],
                2.0 * array[k][4] - mean[4],
                array[k][5] - mean[5]
            });
            // Only the upper triangle is summed here, and the lower triangle is mirrored after
            // averaging.
            scatter[0, 0] += array[k][0];
            scatter[0, 1] += array[k][1];
            scatter[0, 2] += array[k][2];
            scatter[1, 1] += array[k][3];
            scatter[1, 2] += array[k][4];
            scatter[2, 2] += array[k][5];
            // cross averages p·δᵀ and fourth averages δ·δᵀ, which supply the third- and
            // fourth-order terms of the error score.
            cross += points[k].OuterProduct(sumVec);
            fourth += sumVec.OuterProduct(sumVec);
        }
        scatter *= inverseCount;
        scatter[1, 0] = scatter[0, 1];
        scatter[2, 0] = scatter[0, 2];
        scatter[2, 1] = scatter[1, 2];
        cross *= inverseCount;
        fourth *= inverseCount;
    }

    private static double EvaluateDirection(int count, Vector<double> mean, Matrix<double> scatter, Matrix<double> cross, Matrix<double> fourth, Vector<double> direction, out Vector<double> center, out double offset)
    {
        // This is a projector onto the plane perpendicular to direction only when direction has
        // unit length, and the algebra below relies on that.
        Matrix<double> projection = Matrix<double>.Build.DenseIdentity(3, 3) - direction.OuterProduct(direction);
        Matrix<double> skew = Matrix<double>.Build.Dense(3, 3);
        // Builds the cross-product matrix, so skew * v equals direction × v.
        skew[0, 0] = 0.0;
        skew[0, 1] = -direction[2];
        skew[0, 2] = direction[1];
        skew[1, 0] = direction[2];
        skew[1, 1] = 0.0;
        skew[1, 2] = -direction[0];
        skew[2, 0] = -direction[1];
        skew[2, 1] = direction[0];
        skew[2, 2] = 0.0;
        Matrix<double> projectedScatter = projection * scatter * projection;
        // Within that plane, −S·A·S is the adjugate of the 2×2 projected scatter A. So A'·A is
        // det(A) times the plane projector, and its trace is 2·det(A). Dividing by that trace
        // gives half the inverse of A in the plane without inverting the singular 3×3 matrix.
        Matrix<double> skewedScatter = -(skew * projectedScatter * skew);
        double trace = (skewedScatter * projectedScatter).Trace();
        Matrix<double> scaledSkewedScatter = skewedScatter / trace;
        // Holds the projector's upper-triangle entries in the product order, so a dot product with
        // a point's product vector gives pᵀPp, the squared distance of p from the axis line
        // through the origin.
        Vector<double> projectorTerms = new DenseVector(new double[]
        {
            projection[0, 0],
            projection[0, 1],
            projection[0, 2],
            projection[1, 1],
            projection[1, 2],
            projection[2, 2]
        });
        Vector<double> vBar = cross * projectorTerms;
        // The candidate centre in the perpendicular plane is half of A⁻¹ applied to the averaged
        // p·(pᵀPp − mean) terms.
        center = scaledSkewedScatter * vBar;
        // The mean of pᵀPp over the points plus the squared length of the centre.
        offset = projectorTerms.DotProduct(mean) + center.DotProduct(center);
        // Combines the fourth-order, cross and scatter moments into one score for this direction.
        // The moments are precomputed, so apart from the division the cost does not depend on the
        // point count, and Math.Abs keeps the score non-negative.
        return Math.Abs(((projectorTerms.DotProduct(fourth * projectorTerms) - 4.0 * vBar.DotProduct(center) + 4.0 * center.DotProduct(scatter * center)) / count));
    }

    /// <summary>
    /// Gives the span of the points along direction, measured from points[0]. Minimum and maximum
    /// start at 0 because points[0] itself projects to 0. Relative projections of −1, 2 and 3 give
    /// an extent of 4, and a single point gives 0. The span is in model units only for a unit
    /// direction.
    /// </summary>
    private static double MeasureExtent(Vector<double>[] points, Vector<double> direction)
    {
        Vector<double> value = points[0];
        double minimum = 0.0;
        double maximum = 0.0;
        for (int i = 1; i < points.Length; i++)
        {
            double projection = direction.DotProduct(points[i] - value);
            minimum = Math.Min(projection, minimum);
            maximum = Math.Max(projection, maximum);
        }
        return maximum - minimum;
    }

    public Point3D ComputeCenter() => this.Origin;

    /// <summary>
    /// Lateral surface 2πrh plus the two end discs 2πr². With r = 1 and h = 2 this gives 4π + 2π =
    /// 6π.
    /// </summary>
    public double Area() => AngleUtilities.Tau * Radius * this.Height + AngleUtilities.Tau * Radius * Radius;

    /// <summary>
    /// Disc area times height.
    /// </summary>
    public double Measure() => Math.PI * Radius * Radius * this.Height;

    public override string ToString()
    {
        return ToString("G", CultureInfo.InvariantCulture);
    }

    public string ToInvariantString(string format)
    {
        return ToString(format, CultureInfo.InvariantCulture);
    }

    public string ToString(string format, IFormatProvider provider)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The fields go in brackets, each followed by the culture's number-group separator and a
        // space.
        string numberGroupSeparator = NumberFormatInfo.GetInstance(provider).NumberGroupSeparator;
        stringBuilder.Append('[').Append(this.Origin.ToString(format, provider)).Append(numberGroupSeparator)
                     .Append(' ').Append(this.Axis.ToString(format, provider)).Append(numberGroupSeparator)
                     .Append(' ').Append(this.Radius.ToString(format, provider)).Append(numberGroupSeparator)
                     .Append(' ').Append(this.Height.ToString(format, provider)).Append(']');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Stores the values as given, with no normalization of the axis and no range checks.
    /// </summary>
    public Cylinder(in Point3D origin, in Vector3D axis, double radius, double height)
    {
        this.origin = origin;
        this.axis = axis;
        this.radius = radius;
        this.height = height;
    }
}
