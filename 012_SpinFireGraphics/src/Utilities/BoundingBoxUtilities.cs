/*
 * Builds bounding boxes for assembly geometry, either along fixed axes or turned to the geometry's
 * dominant face directions, and offers helpers for two-point boxes held as (min corner, max
 * corner). For the turned box, CalculateBoundingBoxCorners passes each shell through
 * CollectShellData, AddTriangleNormal and AddNormal, which fill shared dictionaries of unique
 * world points and area-weighted face normals. MergeNormals then groups near-parallel directions,
 * and FindPrincipalDirections with ComputeAlignedFrame turns the two strongest directions into a
 * rotation. The points are boxed in that frame and the corners mapped back. Two-point boxes start
 * from InitializeAxisAlignedBoundingBox and grow through AccumulateAxisAlignedBoundingBox, and
 * GetEightCorners fixes the corner order that later methods index into.
 */
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using System.Collections.Generic;
using System.Linq;

using Matrix4x4D = SpinFire.LinearAlgebra.Primitives.Matrix4x4D;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;
using Plane = HPS.Plane;

namespace SpinFire.Graphics.Utilities
{
    public static partial class BoundingBoxUtilities
    {
        /// <summary>
        /// Key tolerance for the merged directions built in MergeNormals, looser than the 1e-5 used
        /// for raw face normals.
        /// </summary>
        private const float NormalMergeTolerance = 0.01f;
        private const float PerpendicularTolerance = 0.01f;

        /// <summary>
        /// Flips the normal so its largest-magnitude component is positive, so a face and its
        /// reverse share one entry: (0,0,-1) becomes (0,0,1), and ties go to x, then y. When the
        /// tolerance key already exists only its area grows, so the normals dictionary keeps the
        /// first vector seen for that key.
        /// </summary>
        private static void AddNormal(Dictionary<ToleranceKey, float> areas, Dictionary<ToleranceKey, Vector> normals, Vector normal, float area)
        {
            float absX = System.Math.Abs(normal.x);
            float absY = System.Math.Abs(normal.y);
            float absZ = System.Math.Abs(normal.z);
            float dominant = ((absX >= absY && absX >= absZ) ? normal.x : ((!(absY >= absZ)) ? normal.z : normal.y));
            if (dominant < 0f)
            {
                normal *= -1f;
            }

            ToleranceKey key;
            float existingArea;
            Vector3D vector = normal.ToVector3D();
            key = new ToleranceKey(ref vector, 1e-5f);
            if (areas.TryGetValue(key, out existingArea))
            {
                areas[key] = existingArea + area;
                return;
            }

            areas.Add(key, area);
            normals.Add(key, normal);
        }

        /// <summary>
        /// Weights one triangle's unit normal by the triangle's area. The cross order (edge2 ×
        /// edge1) only sets the sign, which AddNormal evens out, so winding does not change the
        /// entry.
        /// </summary>
        private static void AddTriangleNormal(Point first, Point second, Point third, Dictionary<ToleranceKey, float> areas, Dictionary<ToleranceKey, Vector> normals)
        {
            Vector edge1 = second - first;
            Vector edge2 = third - first;
            Vector normal = edge2.Cross(edge1).Normalize();
            var area = (float)Math3DUtilities.TriangleArea(first, second, third);
            AddNormal(areas, normals, normal, area);
        }

        /// <summary>
        /// Unit vectors count as parallel when |dot| is within 0.01 of 1, so opposite directions
        /// match too; a dot of -0.995 gives 0.005 and passes.
        /// </summary>
        private static bool AreParallel(Vector first, Vector second)
        {
            float dot = first.Dot(second);
            return System.Math.Abs(1f - System.Math.Abs(dot)) < 0.01f;
        }

        /// <summary>
        /// True when the normalized sum has exactly two components below 1e-6, so it points along
        /// one axis: (1,1,0) + (1,-1,0) gives (1,0,0), which passes.
        /// </summary>
        private static bool SumIsAxisAligned(Vector first, Vector second)
        {
            Vector sum = (first + second).Normalize();
            int zeroCount = 0;
            float epsilon = 1E-06f;
            if (System.Math.Abs(sum.x) < epsilon)
            {
                zeroCount++;
            }

            if (System.Math.Abs(sum.y) < epsilon)
            {
                zeroCount++;
            }

            if (System.Math.Abs(sum.z) < epsilon)
            {
                zeroCount++;
            }

            return zeroCount == 2;
        }

        /// <summary>
        /// Walks the entries in list order, keeping one running group. An entry that canMerge
        /// accepts against the group normal joins it, and the group key is rebuilt from the new
        /// direction at NormalMergeTolerance. A rejected entry closes the group into the result and
        /// starts a new one, so only neighbours in the input order combine. Callers pass the list
        /// by descending area so the biggest faces lead. Empty input returns an empty list.
        /// </summary>
        private static List<KeyValuePair<ToleranceKey, float>> MergeNormals(List<KeyValuePair<ToleranceKey, float>> areas, Dictionary<ToleranceKey, Vector> normals,
            System.Func<Vector, Vector, bool> canMerge)
        {
            Dictionary<ToleranceKey, float> merged = new Dictionary<ToleranceKey, float>();
            float groupArea = 0f;
            ToleranceKey? groupKey = null;
            Vector groupNormal = Vector.Zero();
            foreach (KeyValuePair<ToleranceKey, float> item in areas)
            {
                ToleranceKey key = item.Key;
                float value = item.Value;
                Vector vector = normals[key];
                if (!groupKey.HasValue)
                {
                    groupKey = key;
                    groupArea = value;
                    groupNormal = vector;
                    continue;
                }
                if (canMerge(vector, groupNormal))
                {
                    // Example: a group (0,0,1) with area 10 and an entry (0,0.05,0.9987) with area
                    // 4 give (0,0.2,13.99), still nearly +Z, and the group area becomes 14.
                    Vector combined = groupArea * groupNormal + value * vector;
                    combined.Normalize();
                    Vector3D vector3D = combined.ToVector3D();
                    groupKey = new ToleranceKey(ref vector3D, NormalMergeTolerance);
                    groupNormal = combined;
                    groupArea += value;
                    continue;
                }

                if (merged.ContainsKey(groupKey.Value))
                {
                    merged[groupKey.Value] += value;
                }
                else
                {
                    merged.Add(groupKey.Value, groupArea);
                    // A merged group key is new, so its direction is registered here;
                    // FindPrincipalDirections reads normals[key] for every returned key, and a
                    // missing one would throw KeyNotFoundException.
                    if (!normals.ContainsKey(groupKey.Value))
                    {
                        normals.Add(groupKey.Value, groupNormal);
                    }
                }

                groupKey = key;
                groupNormal = vector;
                groupArea = value;
            }
            
            // The loop never flushes the last open group, so it is closed here.
            if (groupKey.HasValue && !merged.ContainsKey(groupKey.Value))
            {
                merged.Add(groupKey.Value, groupArea);
                if (!normals.ContainsKey(groupKey.Value))
                {
                    normals.Add(groupKey.Value, groupNormal);
                }
            }

            // Sorted again because merging changes the areas, so the largest combined direction
            // comes first.
            return merged.OrderByDescending((KeyValuePair<ToleranceKey, float> pair) => pair.Value).ToList();
        }

        /// <summary>
        /// The primary direction is the first, largest-area entry. The secondary is the first later
        /// entry whose dot with the primary is under 0.01 in magnitude. If no entry qualifies, the
        /// secondary is the world X or Y axis, whichever has the smaller |dot| with the primary;
        /// for a primary of (0,0,1) both dots are 0, so Y is used. An empty list leaves both as
        /// passed in.
        /// </summary>
        private static void FindPrincipalDirections(List<KeyValuePair<ToleranceKey, float>> sortedAreas, Dictionary<ToleranceKey, Vector> normals, ref Vector primary, ref Vector secondary)
        {
            ToleranceKey? primaryKey = null;
            ToleranceKey? secondaryKey = null;
            foreach (KeyValuePair<ToleranceKey, float> item in sortedAreas)
            {
                ToleranceKey key = item.Key;
                Vector vector = normals[key];
                if (!primaryKey.HasValue)
                {
                    primaryKey = key;
                    primary = vector;
                }
                else if (
                    !secondaryKey.HasValue && 
                    System.Math.Abs(vector.Dot(primary)) < 0.01f
                )
                {
                    secondaryKey = key;
                    secondary = vector;
                }
            }

            if (!secondaryKey.HasValue)
            {
                float dotX = primary.Dot(HPS.Vector.XAxis());
                float dotY = primary.Dot(HPS.Vector.YAxis());
                secondary = ((System.Math.Abs(dotX) < System.Math.Abs(dotY)) ? HPS.Vector.XAxis() : HPS.Vector.YAxis());
            }
        }

        /// <summary>
        /// Places the primary on the reference axis it matches best; the comparisons are strict, so
        /// ties fall to Z. The secondary goes to the remaining axis it clearly favours, or else to
        /// the other remaining one. The third axis comes from a cross product in X×Y=Z, Z×X=Y,
        /// Y×Z=X order, keeping the frame right-handed. With an identity reference, primary (0,0,1)
        /// and secondary (1,0,0) give X=(1,0,0), Y=Z×X=(0,1,0) and Z=(0,0,1).
        /// </summary>
        private static MatrixKit ComputeAlignedFrame(List<KeyValuePair<ToleranceKey, float>> sortedAreas, Dictionary<ToleranceKey, Vector> normals, MatrixKit reference)
        {
            Vector primary = Vector.Zero();
            Vector secondary = Vector.Zero();
            FindPrincipalDirections(sortedAreas, normals, ref primary, ref secondary);
            primary = primary.Normalize();
            secondary = secondary.Normalize();
            reference.ShowElements(out float[] elements);
            Vector axisX = new Vector(elements[0], elements[1], elements[2]);
            Vector axisY = new Vector(elements[4], elements[5], elements[6]);
            Vector axisZ = new Vector(elements[8], elements[9], elements[10]);
            float primaryX = System.Math.Abs(primary.Dot(axisX));
            float primaryY = System.Math.Abs(primary.Dot(axisY));
            float primaryZ = System.Math.Abs(primary.Dot(axisZ));
            float secondaryX = System.Math.Abs(secondary.Dot(axisX));
            float secondaryY = System.Math.Abs(secondary.Dot(axisY));
            float secondaryZ = System.Math.Abs(secondary.Dot(axisZ));
            Vector newX, newY, newZ;
            if (primaryX > primaryY && primaryX > primaryZ)
            {
                newX = primary;
                if (secondaryY > secondaryX && secondaryY > secondaryZ)
                {
                    newY = secondary;
                    newZ = newX.Cross(newY);
                }
                else
                {
                    newZ = secondary;
                    newY = newZ.Cross(newX);
                }
            }
            else if (primaryY > primaryX && primaryY > primaryZ)
            {
                newY = primary;
                if (secondaryX > secondaryY && secondaryX > secondaryZ)
                {
                    newX = secondary;
                    newZ = newX.Cross(newY);
                }
                else
                {
                    newZ = secondary;
                    newX = newY.Cross(newZ);
                }
            }
            else
            {
                newZ = primary;
                if (secondaryX > secondaryY && secondaryX > secondaryZ)
                {
                    newX = secondary;
                    newY = newZ.Cross(newX);
                }
                else
                {
                    newY = secondary;
                    newX = newY.Cross(newZ);
                }
            }

            // The rows hold the new axes with no translation, so this is a pure rotation whenever
            // the axes are unit length and mutually perpendicular.
            return new MatrixKit(new float[16]
            {
                newX.x, newX.y, newX.z, 0f,
                newY.x, newY.y, newY.z, 0f,
                newZ.x, newZ.y, newZ.z, 0f,
                0f, 0f, 0f, 1f
            });
        }

        /// <summary>
        /// Moves the shell's points into world space with the item's matrix. It keeps each point
        /// whose 1e-6 key is new; the set is shared across shells and items, so coincident vertices
        /// count once. It then adds one area-weighted normal per face.
        /// </summary>
        private static void CollectShellData(ShellKey shell, MatrixKit matrix, HashSet<ToleranceKey> uniquePoints, List<Point> points, Dictionary<ToleranceKey, float> areas,
            Dictionary<ToleranceKey, Vector> normals)
        {
            shell.ShowPoints(out Point[] shellPoints);
            shellPoints = matrix.Transform(shellPoints);
            foreach (Point point in shellPoints)
            {
                Vector3D point3D = (Vector3D)point.ToPoint3D();
                if (uniquePoints.Add(new ToleranceKey(ref point3D, 1e-6f)))
                {
                    points.Add(point);
                }
            }

            shell.ShowFacelist(out int[] facelist);
            // Each face list entry is a vertex count followed by that many indices, so the step
            // skips count+1 entries. For [3,0,1,2,4,2,3,4,5] the faces start at 0 and 4, then j
            // reaches 9. Only the first three indices are read, so each face is weighted by that
            // triangle.
            for (int j = 0; j < facelist.Length; j += facelist[j], j++)
            {
                Point first = shellPoints[facelist[j + 1]];
                Point second = shellPoints[facelist[j + 2]];
                Point third = shellPoints[facelist[j + 3]];
                AddTriangleNormal(first, second, third, areas, normals);
            }
        }

        /// <summary>
        /// Min starts at float.MaxValue and max at float.MinValue, so the first accumulated point
        /// sets both corners. Until then min exceeds max and IsValid returns false.
        /// </summary>
        public static Point[] InitializeAxisAlignedBoundingBox()
        {
            return new Point[2]
            {
                new Point(float.MaxValue, float.MaxValue, float.MaxValue),
                new Point(float.MinValue, float.MinValue, float.MinValue)
            };
        }

        /// <summary>
        /// Grows bbox in place, with bbox[0] as the min corner and bbox[1] as the max. Null or
        /// empty points leave it as it is. For example, (0,0,0)-(1,1,1) plus the point (2,-1,0.5)
        /// becomes (0,-1,0)-(2,1,1).
        /// </summary>
        public static void AccumulateAxisAlignedBoundingBox(Point[] points, ref Point[] bbox)
        {
            if (points == null)
            {
                return;
            }

            float minX = bbox[0].x;
            float minY = bbox[0].y;
            float minZ = bbox[0].z;
            float maxX = bbox[1].x;
            float maxY = bbox[1].y;
            float maxZ = bbox[1].z;
            foreach (Point point in points)
            {
                minX = ((point.x < minX) ? point.x : minX);
                minY = ((point.y < minY) ? point.y : minY);
                minZ = ((point.z < minZ) ? point.z : minZ);
                maxX = ((point.x > maxX) ? point.x : maxX);
                maxY = ((point.y > maxY) ? point.y : maxY);
                maxZ = ((point.z > maxZ) ? point.z : maxZ);
            }

            bbox[0].x = minX;
            bbox[0].y = minY;
            bbox[0].z = minZ;
            bbox[1].x = maxX;
            bbox[1].y = maxY;
            bbox[1].z = maxZ;
        }

        /// <summary>
        /// Index bits choose the corners: bit 2 picks max x, bit 1 max y and bit 0 max z. So corner
        /// 0 is the min corner and corner 7 the max, an order that GetDimensions and
        /// TransformTwoPointAxisAlignedBoundingBox depend on.
        /// </summary>
        private static Point[] GetEightCorners(float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
        {
            return new Point[8]
            {
                new Point(minX, minY, minZ),
                new Point(minX, minY, maxZ),
                new Point(minX, maxY, minZ),
                new Point(minX, maxY, maxZ),
                new Point(maxX, minY, minZ),
                new Point(maxX, minY, maxZ),
                new Point(maxX, maxY, minZ),
                new Point(maxX, maxY, maxZ)
            };
        }

        /// <summary>
        /// Lazily yields the points of line, polygon and shell geometry under each item from
        /// GetAllAssemblyItems whose type flags include Polyline, Polywire or Pointset. Nothing is
        /// searched until the sequence is enumerated, and other geometry kinds give no points.
        /// </summary>
        public static IEnumerable<Point> GetPointsFromPolyTypeOrPointSet(AssemblyItemModel assemblyItem,
            int viewIndex)
        {
            foreach (AssemblyItemModel allAssemblyItem in
                     assemblyItem.GetAllAssemblyItems().Where(delegate(AssemblyItemModel item)
                     {
                         return (item.Type &
                                 (AssemblyItemModel.AssemblyItemType.Polyline |
                                  AssemblyItemModel.AssemblyItemType.Polywire |
                                  AssemblyItemModel.AssemblyItemType.Pointset)) != 0;
                     }))
            {
                allAssemblyItem.SegmentKey.Find(
                    Search.Type.Geometry,
                    Search.Space.SubsegmentsAndIncludes,
                    out SearchResults searchResults
                );
                var iterator = searchResults.GetIterator();
                while (iterator.IsValid())
                {
                    Point[] points = null;
                    Key item = iterator.GetItem();
                    switch (item.Type())
                    {
                        case Type.LineKey:
                            new LineKey(item).ShowPoints(out points);
                            break;
                        case Type.PolygonKey:
                            new PolygonKey(item).ShowPoints(out points);
                            break;
                        case Type.ShellKey:
                            new ShellKey(item).ShowPoints(out points);
                            break;
                    }

                    if (points != null && points.Length != 0)
                    {
                        // The matrix comes from each descendant, so its own modelling transform applies.
                        var transformedPoints = allAssemblyItem.GetNetModellingMatrixKit(viewIndex).Transform(points);
                        for (var index = 0; index < transformedPoints.Length; index++)
                        {
                            var p = transformedPoints[index];
                            yield return p;
                        }
                    }

                    // Runs for every key, skipped types included, so the loop always moves on.
                    iterator.Next();
                }
            }
        }

        /// <summary>
        /// The box around the items' shells as eight world corners (ordered as GetEightCorners), or
        /// null when they have no points. An axis-aligned box follows the coordinate system's axes
        /// (the world's without one). A minimum box turns to the dominant face directions: face
        /// areas are summed per normal, parallel normals merged, and the largest direction and the
        /// largest one square to it are placed on the reference axes they match best.
        /// </summary>
        public static Point3D[] CalculateBoundingBoxCorners(IEnumerable<AssemblyItemModel> items, IO.Data.Markups.Linear.BoundingBoxType boxType, CoordinateSystemModel coordinateSystem)
        {
            // Shared across all items, so duplicate points and matching normals from different
            // items combine.
            var uniquePoints = new HashSet<ToleranceKey>();
            var points = new List<Point>();
            var areas = new Dictionary<ToleranceKey, float>();
            var normals = new Dictionary<ToleranceKey, Vector>();
            foreach (AssemblyItemModel item in items)
            {
                MatrixKit matrix = item.NetModellingMatrix;
                using (SearchResultsIterator shells = item.ShellIterator)
                {
                    for (; shells.IsValid(); shells.Next())
                        CollectShellData(new ShellKey(shells.GetItem()), matrix, uniquePoints, points, areas, normals);
                }
            }

            if (points.Count == 0)
                return null;

            var frame = coordinateSystem != null ? new MatrixKit(coordinateSystem.GetOrientationMatrixElements()) : MatrixKit.GetDefault();
            // Only a Minimum box with face areas is reoriented; sorting by area first lets the
            // largest faces seed the merged groups.
            if (boxType == IO.Data.Markups.Linear.BoundingBoxType.Minimum && areas.Count > 0)
                frame = ComputeAlignedFrame(MergeNormals(areas.OrderByDescending(pair => pair.Value).ToList(), normals, AreParallel), normals, frame);

            // The points are measured along the frame's axes (its rows), and the corners taken back.
            Point[] box = InitializeAxisAlignedBoundingBox();
            AccumulateAxisAlignedBoundingBox(frame.Invert().Transform(points.ToArray()), ref box);
            return frame.Transform(GetEightPointAxisAlignedBoundingBox(box)).ToPoint3Ds();
        }

        /// <summary>
        /// Edge lengths and volume of an eight-corner box ordered as GetEightCorners orders them:
        /// width along corners 0-4, depth along 4-6, height along 0-1.
        /// </summary>
        public static void GetDimensions(Point3D[] box, out double width, out double depth, out double height, out double volume)
        {
            // Example: for min (0,0,0) and max (2,3,4) in that order, width is 2, depth 3, height
            // 4 and volume 24.
            width = box[0].DistanceTo(box[4]);
            depth = box[4].DistanceTo(box[6]);
            height = box[0].DistanceTo(box[1]);
            volume = width * depth * height;
        }

        public static Point[] GetEightPointAxisAlignedBoundingBox(Point[] bbox)
        {
            return GetEightCorners(
                bbox[0].x,
                bbox[0].y,
                bbox[0].z,
                bbox[1].x,
                bbox[1].y,
                bbox[1].z
            );
        }

        /// <summary>
        /// Transforms the eight corners and takes their axis-aligned box, so a rotated box grows to
        /// enclose them. (-0.5,-0.5,0)-(0.5,0.5,0) rotated 45° about Z spans about ±0.707 in x and
        /// y. Corners 0 and 7 are then the new min and max.
        /// </summary>
        public static void TransformTwoPointAxisAlignedBoundingBox(
            ref Point[] bbox,
            MatrixKit matrixKit
        )
        {
            GetAxisAlignedBoundingBox(
                matrixKit.Transform(
                    GetEightPointAxisAlignedBoundingBox(bbox)
                ),
                out Point[] corners
            );
            bbox = new Point[2] { corners[0], corners[7] };
        }

        /// <summary>
        /// Returns the points' eight extent corners and the volume, so points (0,0,0) and (2,3,1)
        /// give 6. With no points the extremes stay at the float limits, with min above max.
        /// </summary>
        public static float GetAxisAlignedBoundingBox(
            IEnumerable<Point> points,
            out Point[] bbox
        )
        {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float minZ = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            float maxZ = float.MinValue;
            foreach (Point point in points)
            {
                minX = ((point.x < minX) ? point.x : minX);
                minY = ((point.y < minY) ? point.y : minY);
                minZ = ((point.z < minZ) ? point.z : minZ);
                maxX = ((point.x > maxX) ? point.x : maxX);
                maxY = ((point.y > maxY) ? point.y : maxY);
                maxZ = ((point.z > maxZ) ? point.z : maxZ);
            }

            bbox = GetEightCorners(minX, minY, minZ, maxX, maxY, maxZ);
            return (maxX - minX) * (maxY - minY) * (maxZ - minZ);
        }

        /// <summary>
        /// Reads the segment's bounding volume, keeping the cuboid as (min, max) and dropping the
        /// sphere; bbox is filled even when the returned flag is false.
        /// </summary>
        public static bool GetSegmentBoundingBox(
            SegmentKey segmentKey,
            out Point[] bbox
        )
        {
            bool result = segmentKey.GetBoundingControl()
                .ShowVolume(out SimpleSphere _, out SimpleCuboid cuboid);
            bbox = new Point[2]
            {
                        cuboid.min,
                        cuboid.max,
            };
            return result;
        }

        /// <summary>
        /// True as soon as one coordinate lies below the min or above the max corner, so points on
        /// a face count as inside.
        /// </summary>
        public static bool PointIsOutsideAxisAlignedBoundingBox(
            Point point,
            Point[] bbox
        )
        {
            if (!(point.x < bbox[0].x))
            {
                if (!(point.x > bbox[1].x))
                {
                    if (!(point.y < bbox[0].y))
                    {
                        if (!(point.y > bbox[1].y))
                        {
                            if (!(point.z < bbox[0].z))
                            {
                                return point.z > bbox[1].z;
                            }

                            return true;
                        }

                        return true;
                    }

                    return true;
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// A box whose min exceeds its max on any axis is rejected, which covers a fresh
        /// InitializeAxisAlignedBoundingBox result. Past that, it passes unless
        /// Math3DUtilities.Equal matches every corner coordinate to float.MinValue or
        /// float.MaxValue within 1e-9.
        /// </summary>
        public static bool IsValid(Point[] bbox)
        {
            if (
                bbox[0].x > bbox[1].x || 
                bbox[0].y > bbox[1].y || 
                bbox[0].z > bbox[1].z
            )
            {
                return false;
            }

            if (
                !Math3DUtilities.Equal(bbox[0].x, float.MinValue, 1e-9f) ||
                !Math3DUtilities.Equal(bbox[0].y, float.MinValue, 1e-9f) ||
                !Math3DUtilities.Equal(bbox[0].z, float.MinValue, 1e-9f) ||
                !Math3DUtilities.Equal(bbox[1].x, float.MaxValue, 1e-9f) ||
                !Math3DUtilities.Equal(bbox[1].y, float.MaxValue, 1e-9f) ||
                !Math3DUtilities.Equal(bbox[1].z, float.MaxValue, 1e-9f)
            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pushes both corners out by amount on each axis, so each edge grows by twice that:
        /// (0,0,0)-(1,1,1) with 0.5 becomes (-0.5,-0.5,-0.5)-(1.5,1.5,1.5). An invalid box or a
        /// non-positive amount returns false, leaving bbox untouched.
        /// </summary>
        public static bool Enlarge(
            float amount,
            ref Point[] bbox
        )
        {
            if (!IsValid(bbox) || amount <= 0f)
            {
                return false;
            }

            Vector vec = new Vector(
                amount, amount, amount
            );

            bbox[0] -= vec;
            bbox[1] += vec;

            return true;
        }
        #region BoundingBox estimation into picture plane

        /// <summary>
        /// Boxes the points in the coordinate system's relative space, so the box axes follow that
        /// system; an empty array gives false and a null box.
        /// </summary>
        private static bool TryGetPointsBoundingBox(HPS.Point[] points, CoordinateSystemModel coordinateSystem, out BoundingBox boundingBox)
        {
            if (points.Length == 0)
            {
                boundingBox = null;
                return false;
            }

            Point[] bbox = InitializeAxisAlignedBoundingBox();
            AccumulateAxisAlignedBoundingBox(coordinateSystem.TransformPointsFromGlobalToRelativeCoordinateSystem(points), ref bbox);
            boundingBox = bbox.ToBoundingBox();
            return true;
        }

        /// <summary>
        /// Gathers each item's bounds into one box through GetBounds. It returns true if any item
        /// reported bounds; with no items it returns false and a null box.
        /// </summary>
        internal static bool TryGetItemsBoundingBox(
            Graphics3DView view, IEnumerable<AssemblyItemModel> items, out BoundingBox boundingBox
        )
        {
            Point[] bbox = InitializeAxisAlignedBoundingBox();
            bool result = false;
            foreach (AssemblyItemModel item in items)
            {
                result |= item.GetBounds(ref bbox, view);
            }

            boundingBox = result ? bbox.ToBoundingBox() : null;
            return result;
        }

        /// <summary>
        /// The transform applies to shell points only, because polyline, polywire and pointset
        /// points come already transformed by each item's own modelling matrix. Type is matched by
        /// equality, so a value combining several flags falls to the default case.
        /// </summary>
        internal static bool TryGetItemBoundingBox(
            AssemblyItemModel item,
            int viewIndex,
            in Matrix4x4D transform,
            CoordinateSystemModel coordinateSystem,
            out BoundingBox boundingBox
        )
        {
            MatrixKit matrix = MatrixConversions.ToMatrixKit(transform);
            switch (item.Type)
            {
                // A surface reads one shell: the component's first key, or the item's own key when
                // it has no component.
                case AssemblyItemModel.AssemblyItemType.BRepSurface:
                case AssemblyItemModel.AssemblyItemType.TessellatedSurface:
                    {
                        (item.Component != null
                            ? new ShellKey(item.Component.GetKeys()[0])
                            : new ShellKey(item.Key)).ShowPoints(out var points);
                        return TryGetPointsBoundingBox(matrix.Transform(points), coordinateSystem, out boundingBox);
                    }
                case AssemblyItemModel.AssemblyItemType.PMI:
                    boundingBox = null;
                    return false;
                case AssemblyItemModel.AssemblyItemType.Polyline:
                case AssemblyItemModel.AssemblyItemType.Polywire:
                case AssemblyItemModel.AssemblyItemType.Pointset:
                    return TryGetPointsBoundingBox(GetPointsFromPolyTypeOrPointSet(item, viewIndex).ToArray(), coordinateSystem, out boundingBox);
                default:
                    {
                        // Each shell is boxed separately and the boxes are merged. Shells without
                        // points are skipped, and the result is true if any shell had points.
                        bool result = false;
                        boundingBox = null;
                        SearchResultsIterator shellIterator = item.ShellIterator;
                        while (shellIterator.IsValid())
                        {
                            new ShellKey(shellIterator.GetItem()).ShowPoints(out var points2);
                            if (TryGetPointsBoundingBox(matrix.Transform(points2), coordinateSystem, out var shellBox))
                            {
                                result = true;
                                boundingBox = boundingBox?.Merge(shellBox) ?? shellBox;
                            }

                            shellIterator.Next();
                        }

                        return result;
                    }
            }
        }

        /// <summary>
        /// Returns the plane through the box center with the given normal. halfWidth is the largest
        /// DistanceToPlane value over the eight corners, so (0,0,0)-(2,4,6) with normal (0,0,1)
        /// gives center (1,2,3) and halfWidth 3.
        /// </summary>
        public static Plane MidPlane(Point[] boundingBox, Vector normal, out float halfWidth)
        {
            Point mid = Point.Midpoint(boundingBox[0], boundingBox[1]);
            var midPlane = new Plane(mid, normal);
            var bound = GetEightPointAxisAlignedBoundingBox(boundingBox);
            halfWidth = 0;
            foreach (var point in bound) {
                float width = Math3DUtilities.DistanceToPlane(point, mid, normal);
                if (width > halfWidth)
                    halfWidth = width;
            }
            return midPlane;
        }

        #endregion
    }
}
