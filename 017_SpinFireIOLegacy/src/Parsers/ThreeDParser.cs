/*
 * Parses one binary part entry and returns a handle in part. TryParsePart reads the header and
 * stores the format version in the version field, then reads a part-wide table of normals and a
 * counted list of elements. Each element is dispatched on its type byte to the point-list, mesh or
 * point-set reader, and these readers depend on the stored version. Point-set handles are passed
 * to bov.a, and the handle it returns goes to bmm.a, which yields part. Because version is
 * instance state, an instance parses one part at a time.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace SpinFire.IO.Legacy.Parsers
{
    internal class ThreeDParser
    {
        /// <summary>
        /// Type bytes and block delimiters of the part stream; TryParsePart compares against the
        /// same values written as literals.
        /// </summary>
        private const byte MeshElement = 3;
        private const byte PointListElement = 7;
        private const byte PointSetElement = 8;
        private const byte BeginTriNormals = 13;
        private const byte EndTriNormals = 23;
        private const byte BeginPartElements = 24;
        private const byte EndPartElements = 25;
        private const byte VersionMarker = 26;

        /// <summary>
        /// Format version from the part header, set by TryParsePart and read by each element
        /// reader.
        /// </summary>
        private int version;

        private struct PointListBlock
        {
            public readonly List<Point3D> Points;

            public PointListBlock(List<Point3D> points)
            {
                Points = points;
            }
        }

        /// <summary>
        /// One corner of a mesh triangle: an index into the mesh's points and an index into the
        /// part-wide normals list.
        /// </summary>
        private struct IndexPair
        {
            public readonly uint VertexIndex;

            public readonly uint NormalIndex;

            public IndexPair(uint vertexIndex, uint normalIndex)
            {
                VertexIndex = vertexIndex;
                NormalIndex = normalIndex;
            }
        }

        private struct TriangleData
        {
            public readonly Point3D[] Points;

            public readonly Vector3D[] Normals;

            public TriangleData(Point3D[] points, Vector3D[] normals)
            {
                Points = points;
                Normals = normals;
            }
        }

        private struct TriangleMesh
        {
            public readonly List<TriangleData> Triangles;

            public TriangleMesh(List<TriangleData> triangles)
            {
                Triangles = triangles;
            }
        }

        /// <summary>
        /// Both indices are unsigned, so only the upper bound needs checking; with 4 points, vertex
        /// indices 0 to 3 pass and 4 fails.
        /// </summary>
        private static bool IsIndexInRange(IndexPair pair, int pointCount, int normalCount)
        {
            return pair.VertexIndex < (uint)pointCount && pair.NormalIndex < (uint)normalCount;
        }

        /// <summary>
        /// Converts an azimuth and a polar angle in radians to a unit vector: polar 0 gives
        /// (0,0,1), and azimuth 0 with polar π/2 gives (1,0,0).
        /// </summary>
        private static Vector3D SphericalToVector(double azimuth, double polar)
        {
            double sinPolar = Math.Sin(polar);
            return new Vector3D(Math.Cos(azimuth) * sinPolar, Math.Sin(azimuth) * sinPolar, Math.Cos(polar));
        }

        /// <summary>
        /// Block layout: byte 13, a UInt32 count, that many pairs of single-precision angles, then
        /// byte 23. A wrong delimiter fails with a message that names which one.
        /// </summary>
        private static bool TryReadTriNormals(BinaryReader reader, out List<Vector3D> normals, out string errorMessage)
        {
            normals = new List<Vector3D>();
            if (reader.ReadByte() != BeginTriNormals)
            {
                errorMessage = "Binary stream is not at BeginTriNormals position.";
                return false;
            }
            uint normalCount = reader.ReadUInt32();
            for (uint index = 0u; index < normalCount; index++)
            {
                float azimuth = reader.ReadSingle();
                float polar = reader.ReadSingle();
                normals.Add(SphericalToVector(azimuth, polar));
            }
            if (reader.ReadByte() != EndTriNormals)
            {
                errorMessage = "Binary stream is not at EndTriNormals position.";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Any version below 1250 fails here. Layout: a skipped UInt32, a UInt32 point count and
        /// three floats per point. The points go to bmp.a, the handle it returns is appended, and
        /// errorMessage is left as bmp.a set it.
        /// </summary>
        private bool TryReadPointSet(BinaryReader reader, ref List<nint> pointSets, out string errorMessage)
        {
            if (version < 930)
            {
                errorMessage = "Older versions are not supported.";
                return false;
            }
            if (version < 1250)
            {
                errorMessage = "Older versions are not supported.";
                return false;
            }
            nint pointSet = default;
            reader.ReadUInt32();
            uint pointCount = reader.ReadUInt32();
            List<Point3D> points = new List<Point3D>();
            for (uint index = 0u; index < pointCount; index++)
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float z = reader.ReadSingle();
                points.Add(new Point3D(x, y, z));
            }
            bmp.a(string.Empty, points.ToArray(), out pointSet, out errorMessage);
            pointSets.Add(pointSet);
            return true;
        }

        /// <summary>
        /// Same layout as a point set, except each point has one extra byte after its coordinates,
        /// making 13 bytes per point. A version below 1250 returns false without setting a message,
        /// so TryParsePart reports whatever errorMessage earlier steps left.
        /// </summary>
        private bool TryReadPointList(BinaryReader reader, ref List<PointListBlock> blocks)
        {
            if (version < 930)
            {
                return false;
            }
            if (version < 1250)
            {
                return false;
            }
            reader.ReadUInt32();
            uint pointCount = reader.ReadUInt32();
            List<Point3D> points = new List<Point3D>();
            for (uint index = 0u; index < pointCount; index++)
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float z = reader.ReadSingle();
                reader.ReadByte();
                points.Add(new Point3D(x, y, z));
            }
            blocks.Add(new PointListBlock(points));
            return true;
        }

        /// <summary>
        /// Layout for supported versions: a skipped UInt32, a UInt32 point count, three floats per
        /// point, then strips of index pairs, then an optional block of triples that is read and
        /// discarded.
        /// </summary>
        private bool TryReadMesh(BinaryReader reader, List<Vector3D> normals, ref List<TriangleMesh> meshes, out string errorMessage)
        {
            if (version < 1250)
            {
                errorMessage = "Older versions are not supported.";
                return false;
            }
            reader.ReadUInt32();
            List<Point3D> points = new List<Point3D>();
            uint pointCount = reader.ReadUInt32();
            // Vertex indices are 16-bit only when the mesh has fewer than 65535 points; at exactly
            // 65535 they switch to 32-bit. Normal indices are always 32-bit.
            bool shortIndices = pointCount < 65535u;
            for (uint index = 0u; index < pointCount; index++)
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float z = reader.ReadSingle();
                points.Add(new Point3D(x, y, z));
            }
            if (version >= 1100)
            {
                List<IndexPair> indices = new List<IndexPair>();
                // Pairs from all strips are appended to one list and later taken three at a time,
                // so strip boundaries do not affect how triangles are formed.
                uint stripCount = reader.ReadUInt32();
                for (uint strip = 0u; strip < stripCount; strip++)
                {
                    ushort pairCount = reader.ReadUInt16();
                    for (uint pair = 0u; pair < pairCount; pair++)
                    {
                        uint vertexIndex = shortIndices ? reader.ReadUInt16() : reader.ReadUInt32();
                        uint normalIndex = reader.ReadUInt32();
                        indices.Add(new IndexPair(vertexIndex, normalIndex));
                    }
                }
                List<TriangleData> triangles = new List<TriangleData>();
                // A leftover corner fails the mesh; for example, 7 pairs give 7 % 3 = 1.
                if (indices.Count % 3 != 0)
                {
                    errorMessage = "Mesh index count is not a multiple of three.";
                    return false;
                }
                for (int index = 0; index < indices.Count; index += 3)
                {
                    // Indices are checked before lookup, so a bad file yields an error message
                    // instead of an ArgumentOutOfRangeException from the lists.
                    if (!IsIndexInRange(indices[index], points.Count, normals.Count)
                        || !IsIndexInRange(indices[index + 1], points.Count, normals.Count)
                        || !IsIndexInRange(indices[index + 2], points.Count, normals.Count))
                    {
                        errorMessage = "Mesh index is out of range.";
                        return false;
                    }
                    Point3D firstPoint = points[(int)indices[index].VertexIndex];
                    Vector3D firstNormal = normals[(int)indices[index].NormalIndex];
                    Point3D secondPoint = points[(int)indices[index + 1].VertexIndex];
                    Vector3D secondNormal = normals[(int)indices[index + 1].NormalIndex];
                    Point3D thirdPoint = points[(int)indices[index + 2].VertexIndex];
                    Vector3D thirdNormal = normals[(int)indices[index + 2].NormalIndex];
                    triangles.Add(new TriangleData(new Point3D[] { firstPoint, secondPoint, thirdPoint }, new Vector3D[] { firstNormal, secondNormal, thirdNormal }));
                }
                // A true flag is followed by a UInt32 count and three UInt32 values per entry. All
                // are skipped to keep the reader aligned for the next element.
                if (reader.ReadBoolean())
                {
                    uint extraCount = reader.ReadUInt32();
                    for (uint index = 0u; index < extraCount; index++)
                    {
                        reader.ReadUInt32();
                        reader.ReadUInt32();
                        reader.ReadUInt32();
                    }
                }
                meshes.Add(new TriangleMesh(triangles));
            }
            else if (version >= 424)
            {
                errorMessage = "Older versions are not supported.";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        public bool TryParsePart(ZipArchiveEntry entry, out nint part, out string errorMessage)
        {
            part = IntPtr.Zero;
            if (entry == null)
            {
                errorMessage = "threeDGEntry is null.";
                return false;
            }
            BinaryReader binaryReader = new BinaryReader(entry.Open());
            // Byte 26 introduces an explicit header: an Int32 version and a skipped Int32. Any
            // other first byte is combined with the next three into an Int32 that is not kept, and
            // the version is set to 1408.
            byte marker = binaryReader.ReadByte();
            if (marker != 26)
            {
                version = 1408;
                BitConverter.ToInt32(new byte[4]
                {
                    marker,
                    binaryReader.ReadByte(),
                    binaryReader.ReadByte(),
                    binaryReader.ReadByte()
                }, 0);
            }
            else
            {
                version = binaryReader.ReadInt32();
                binaryReader.ReadInt32();
            }
            // Sixteen bytes are consumed as a Guid and not kept.
            byte[] bytes = binaryReader.ReadBytes(16);
            new Guid(bytes);
            if (!TryReadTriNormals(binaryReader, out var normals, out errorMessage))
            {
                return false;
            }
            marker = binaryReader.ReadByte();
            if (marker != 24)
            {
                errorMessage = "Binary stream is not at BeginPartElements position.";
                return false;
            }
            List<nint> pointSets = new List<nint>();
            List<PointListBlock> pointLists = new List<PointListBlock>();
            List<TriangleMesh> meshes = new List<TriangleMesh>();
            int elementCount = binaryReader.ReadInt32();
            // Each element starts with a type byte: 7 for a point list, 3 for a mesh, 8 for a
            // point set. Any other byte consumes nothing further, so the next byte is read as the
            // following element's type.
            for (int index = 0; index < elementCount; index++)
            {
                marker = binaryReader.ReadByte();
                switch (marker)
                {
                    case 7:
                        if (!TryReadPointList(binaryReader, ref pointLists))
                        {
                            return false;
                        }
                        break;
                    case 3:
                        if (!TryReadMesh(binaryReader, normals, ref meshes, out errorMessage))
                        {
                            return false;
                        }
                        break;
                    default:
                        if (marker == 8 && !TryReadPointSet(binaryReader, ref pointSets, out errorMessage))
                        {
                            return false;
                        }
                        break;
                }
            }
            marker = binaryReader.ReadByte();
            if (marker != 25)
            {
                errorMessage = "Binary stream is not at EndPartElements position.";
                return false;
            }
            // part is non-zero only when at least one point set was read and bov.a produced a
            // non-zero handle. A part holding only meshes or point lists still returns true, with
            // part zero.
            nint pointCloud = IntPtr.Zero;
            if (pointSets.Count > 0)
            {
                bov.a(string.Empty, pointSets.ToArray(), out pointCloud, out errorMessage);
            }
            if (pointCloud != IntPtr.Zero)
            {
                bmm.a(new nint[1] { pointCloud }, Array.Empty<nint>(), out part, out errorMessage);
            }
            return true;
        }
    }
}
