/*
 * Measures the shells and lines found under one or more HPS segments. Each shell's tristrips are
 * split into triangles whose areas give the total area and an area-weighted centroid. Its face
 * loops are merged into outlines whose lengths, plus any lines not lying on shell vertices, give
 * the perimeter. When no shell area exists, the measure falls back to line length and a
 * length-weighted centroid. The result carries the outline points, the point count of each path
 * and one aggregated shell mesh, which IsAreaPropertiesValid checks against the requested
 * measurement type.
 */
using HPS;
using SpinFire.IO.Data.Markups.Sectioning;
using SpinFire.Controls.MessageBox;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// Holds one measurement result. Its fields are readonly and set only by the constructor, but
    /// the properties return the very list instances that were passed in, so callers can still
    /// change their contents.
    /// </summary>
    public class AreaProperties
    {
        /// <inheritdoc cref="Area"/>
        private readonly double m_Area;

        /// <inheritdoc cref="Perimeter"/>
        private readonly double m_Perimeter;

        /// <inheritdoc cref="Centroid"/>
        private readonly Point3D m_Centroid;

        /// <inheritdoc cref="PerimeterPoints"/>
        private readonly List<Point3D> m_PerimeterPoints;

        /// <inheritdoc cref="PerimeterCounts"/>
        private readonly List<int> m_PerimeterCounts;

        /// <inheritdoc cref="PointList"/>
        private readonly List<Point3D> m_PointList;

        /// <inheritdoc cref="FaceList"/>
        private readonly List<int> m_FaceList;

        public double Area => m_Area;

        public double Perimeter => m_Perimeter;

        public Point3D Centroid => m_Centroid;

        /// <summary>
        /// The points of every perimeter path, all placed in one flat list. Use PerimeterCounts to
        /// split this list back into its separate paths.
        /// </summary>
        public List<Point3D> PerimeterPoints => m_PerimeterPoints;

        /// <summary>
        /// Gives the number of points in each perimeter path, in the same order as PerimeterPoints.
        /// In the area case, each count includes the first point repeated at the end to close the
        /// path.
        /// </summary>
        public List<int> PerimeterCounts => m_PerimeterCounts;

        public List<Point3D> PointList => m_PointList;

        public List<int> FaceList => m_FaceList;

        /// <summary>
        /// Adds one triangle's area to the running total. It also adds the area times the sum of
        /// the three vertices, which is three times the triangle's centroid. For example, a
        /// triangle of area 2 whose vertices sum to (3,6,0) adds (6,12,0); dividing that by 3*2
        /// gives the centroid (1,2,0).
        /// </summary>
        private static void UpdateArea(ref double totalArea, ref Vector nnn, Point v0, Point v1, Point v2)
        {
            var a0 = Math3DUtilities.TriangleArea(v0, v1, v2);
            totalArea += a0;
            nnn += (float)a0 * new Vector(v0.x + v1.x + v2.x, v0.y + v1.y + v2.y, v0.z + v1.z + v2.z);
        }


        public static AreaProperties ComputeAreaProperties(SegmentKey segmentKey, Vector xAxis, Vector yAxis)
        {
            // Wraps the single key in a list so that both overloads share the same computation.
            return ComputeAreaProperties(new List<SegmentKey>() { segmentKey }, xAxis, yAxis);
        }

        /// <summary>
        /// Returns false for a null result, for a zero area or perimeter when that measurement is
        /// requested, and whenever any of the four lists is null or empty.
        /// </summary>
        public static bool IsAreaPropertiesValid(AreaProperties areaProperties, SectionCutMeasurementType measurementType)
        {
            if (areaProperties == null)
            {
                return false;
            }

            //
            // When calculating area or both area and perimeter
            //
            if ((measurementType == SectionCutMeasurementType.All ||
                measurementType == SectionCutMeasurementType.Area) &&
                Math3DUtilities.Equal(areaProperties.Area, 0, 1e-9f))
            {
                return false;
            }

            //
            // When calculating perimeter or both area and perimeter
            //
            if ((measurementType == SectionCutMeasurementType.All ||
                measurementType == SectionCutMeasurementType.Perimeter) &&
                Math3DUtilities.Equal(areaProperties.Perimeter, 0, 1e-9f))
            {
                return false;
            }

            //
            // We always need the FaceList, PerimeterCounts and PointList
            //
            if (areaProperties.FaceList == null ||
                areaProperties.FaceList.Count == 0 ||
                areaProperties.PerimeterCounts == null ||
                areaProperties.PerimeterCounts.Count == 0 ||
                areaProperties.PerimeterPoints == null ||
                areaProperties.PerimeterPoints.Count == 0 ||
                areaProperties.PointList == null ||
                areaProperties.PointList.Count == 0)
            {
                return false;
            }

            return true;
        }

        public static void ShowCouldNotCalculateAreaPropertiesMessage()
        {
            // Reads both the message text and the dialog title from the application resources
            // through TryFindResource.
            MessageBox.Show(System.Windows.Application.Current.TryFindResource("CouldNotCalculateAreaProperties").ToString(), System.Windows.Application.Current.TryFindResource("CalculateAreaProperties").ToString(), System.Windows.MessageBoxImage.Warning);
        }

        public static AreaProperties ComputeAreaProperties(List<SegmentKey> segmentKeys, 
            Vector xAxis, Vector yAxis)
        {
            double totalArea = 0;
            var totalCentroidWeighted = Vector.Zero();

            var listOfFacePointLists = new List<Point[]>();
            var listOfFaceLists = new List<int[]>();
            var listOfArrowheadPointList = new List<List<Point>>();
            var listOfLineKeyPointLists = new List<List<Point>>();
            Point centroid;

            foreach (var key in segmentKeys)
            {
                //
                // Find all the shells
                //
                HPS.SearchResults results;
                // SegmentTree searches this segment and all of its subsegments, so nested shells
                // are measured too.
                key.Find(Search.Type.Shell, Search.Space.SegmentTree, out results);

                //
                // Compute area and centroid of all the shells
                //
                var it = results.GetIterator();
                while (it.IsValid())
                {
                    var shellKey = new ShellKey(it.GetItem());

                    shellKey.ShowFacelist(out int[] faceList);
                    shellKey.ShowTristrips(out int[] tristrips);
                    shellKey.ShowPoints(out Point[] points);

                    listOfFacePointLists.Add(points);
                    listOfFaceLists.Add(faceList);


                    // Each face list entry is a point count followed by that many point indices,
                    // and negative counts are read by their magnitude. For example,
                    // [3,0,1,2,4,2,3,4,5] gives one loop of 3 points and one of 4. After the first
                    // loop, i moves to 3, and the loop's ++i then lands on the next count at index
                    // 4.
                    for (int i = 0; i < faceList.Length; ++i)
                    {
                        var pointCount = Math.Abs(faceList[i]);
                        listOfArrowheadPointList.Add(Enumerable.Range(i + 1, pointCount).Select(a => points[faceList[a]]).ToList());
                        i += pointCount;
                    }

                    //
                    // Compute area and centroid of the shell
                    //
                    for (int i = 0; i < tristrips.Length;)
                    {
                        int count = tristrips[i];
                        bool isFan = count < 0;
                        count = Math.Abs(count);

                        int end = i + count + 1;
                        
                        //
                    // Triangle fan
                    //
                    if (isFan)
                        {
                            var v0 = points[tristrips[i + 1]];
                            for (int k = i + 3; k < end; ++k)
                            {
                                var v1 = points[tristrips[k - 1]];
                                var v2 = points[tristrips[k]];
                                UpdateArea(ref totalArea, ref totalCentroidWeighted, v0, v1, v2); 
                            }
                        }
                        //
                        // Triangle strip
                        //
                        else
                        {
                            for (int k = i + 3; k < end; ++k)
                            {
                                var v0 = points[tristrips[k - 2]];
                                var v1 = points[tristrips[k - 1]];
                                var v2 = points[tristrips[k]];
                                UpdateArea(ref totalArea, ref totalCentroidWeighted, v0, v1, v2);
                            }
                        }

                        i = end;
                    }

                    it.Next();
                }
                // The iterator is disposed before results is filled again by the line search
                // below.
                it.Dispose();

                //
                // Lines are simpler to calculate
                //
                key.Find(Search.Type.Line, Search.Space.SegmentTree, out results);
                it = results.GetIterator();
                while (it.IsValid())
                {
                    var lineKey = new LineKey( it.GetItem());
                    lineKey.ShowPoints(out Point[] pts);
                    listOfLineKeyPointLists.Add(pts.ToList());
                    it.Next();
                }
                it.Dispose();
            }

            double lineSegLength = 0;
            // A nonzero triangle area selects the outline-based perimeter. Otherwise the geometry
            // is measured as lines only.
            if (totalArea != 0)
            {
                // The face loops of all shells, together with the section axes, are passed to
                // ClipperPaths. The Paths it returns become the outline loops.
                var listOfClosedListOfPoint = new ClipperPaths(listOfArrowheadPointList, xAxis, yAxis).RemoveOverlapEvenOdd().Paths;

                foreach (var point in listOfClosedListOfPoint)
                {
                    // Repeats the first point at the end of each loop so that the closing edge is
                    // counted in its length and stored in the perimeter points.
                    point.Add(point.First());
                }

                // Sums the distances between neighboring points. For example, a closed unit square
                // given as 5 points has a length of 4.
                double PathLength(IEnumerable<Point> path)
                {
                    return path.Zip(path.Skip(1), (a, b) => (double)(a - b).Length()).Sum();
                }
                double TotalLength(IEnumerable<IEnumerable<Point>> paths)
                {
                    return paths.Sum(PathLength);
                }
                double TotalClosedLength(IEnumerable<IEnumerable<Point>> paths)
                {
                    return TotalLength(paths.Select(a => a.Concat(a.Take(1))));
                }
                // Outline edges that a line key also draws would otherwise be counted twice.
                // Only the lines kept as extra perimeter below are added to the merged outline length.
                lineSegLength = TotalLength(listOfClosedListOfPoint);

                // Divides the weighted sum by three times the total area, which undoes the
                // vertex-sum factor used in UpdateArea.
                centroid = new Point(totalCentroidWeighted / (3 * (float)totalArea));

                var hashOfArrowheadPoints = new HashSet<HPS.Point>(listOfArrowheadPointList.SelectMany(a => a));
                // Keeps only those line keys that have at least one point outside the shell face
                // vertices. Lines that lie entirely on shell vertices are left out.
                var closedListOfLinePoints = listOfLineKeyPointLists.Where(a => a.Any(b => !hashOfArrowheadPoints.Contains(b)));
                lineSegLength += TotalLength(closedListOfLinePoints);
                // From here on this list holds the perimeter paths (the merged outlines followed
                // by the kept lines), not the raw line keys.
                listOfLineKeyPointLists = listOfClosedListOfPoint.Concat(closedListOfLinePoints).ToList();
            }
            else
            {
                var weightedCentroid = Vector.Zero();
                lineSegLength = 0;

                foreach (var pts in listOfLineKeyPointLists)
                {
                    for (int i = 1; i < pts.Count; ++i)
                    {
                        var delta = pts[i] - pts[i - 1];
                        var len = delta.Length();
                        lineSegLength += len;
                        // Each segment adds its two endpoints times its length, which equals twice
                        // its midpoint times its length. For example, the segment from (0,0,0) to
                        // (2,0,0) adds (4,0,0), and dividing by 2*2 gives (1,0,0).
                        weightedCentroid += (new Vector(pts[i - 1]) + new Vector(pts[i])) * (float)len;
                    }
                }

                centroid = new Point(weightedCentroid / ((float)lineSegLength * 2f));
            }

            // Combines the separate face lists and point arrays of every shell into one point
            // array and one face list, which become PointList and FaceList.
            ShellUtilities.AggregateFaceAndPointLists(listOfFaceLists.ToArray(), listOfFacePointLists.ToArray(), out Point[] points1, out var faceList1, null);

            // Flattens the perimeter paths into a single point list and records each path's point
            // count so the paths can be rebuilt later.
            return new AreaProperties(totalArea,
                lineSegLength, 
                centroid.ToPoint3D(), 
                Enumerable.ToList(listOfLineKeyPointLists.SelectMany(a => a)).ToPoint3Ds().ToList(),
                Enumerable.ToList(listOfLineKeyPointLists.Select(a => a.Count)),
                points1.ToPoint3Ds().ToList(), faceList1.ToList());
        }

        public AreaProperties(double area, 
            double perimeter, 
            in SpinFire.LinearAlgebra.Primitives.Point3D centroid, 
            List<SpinFire.LinearAlgebra.Primitives.Point3D> perimeterPoints,
            List<int> perimeterCounts,
            List<SpinFire.LinearAlgebra.Primitives.Point3D> pointList,
            List<int> faceList)
        {
            m_Area = area;
            m_Perimeter = perimeter;
            m_Centroid = centroid;
            m_PerimeterPoints = perimeterPoints;
            m_PerimeterCounts = perimeterCounts;
            m_PointList = pointList;
            m_FaceList = faceList;
        }
    }
}
