/*
 * Decodes a binary geostate entry from the archive into transform records and item records.
 * TryParseGeostate checks the signature, skips a small header, reads a record count and dispatches
 * each record by its type byte. Both record kinds share ReadHeader's layout: a GUID, a visibility
 * flag, a local matrix and a global matrix. Item records then carry a run-length list of
 * appearance styles, which ReadItem reads. All reads go through one BinaryReader in stream order,
 * so each reader method must consume exactly the bytes of its record.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Media;

namespace SpinFire.IO.Legacy.Parsers
{
    internal class GeostateParser
    {
        /// <summary>
        /// One transform record as read by ReadTransform; it holds the header fields only.
        /// </summary>
        public struct GeostateTransform
        {
            public readonly Guid Id;

            public readonly bool IsVisible;

            public readonly Matrix4x4D LocalMatrix;

            public readonly Matrix4x4D GlobalMatrix;

            public GeostateTransform(Guid id, bool isVisible, in Matrix4x4D localMatrix, in Matrix4x4D globalMatrix)
            {
                Id = id;
                IsVisible = isVisible;
                LocalMatrix = localMatrix;
                GlobalMatrix = globalMatrix;
            }
        }

        /// <summary>
        /// One run of styles from an item record. Count holds the index of the first style in the
        /// run, not the run length, because ReadItem passes index here.
        /// </summary>
        public struct GeostateAppearance
        {
            public readonly int Count;

            public readonly Color Ambient;

            public readonly Color Diffuse;

            public readonly Color Specular;

            public readonly Color Emissive;

            public readonly Color Outline;

            public readonly float LineWidth;

            public readonly uint Flags;

            public readonly short Level;

            public GeostateAppearance(int count, Color ambient, Color diffuse, Color specular, Color emissive, Color outline, float lineWidth, uint flags, short level)
            {
                Count = count;
                Ambient = ambient;
                Diffuse = diffuse;
                Specular = specular;
                Emissive = emissive;
                Outline = outline;
                LineWidth = lineWidth;
                Flags = flags;
                Level = level;
            }
        }

        /// <summary>
        /// One item record: the header fields, the style count declared in the stream, and one
        /// GeostateAppearance per run. Because of the runs, Styles can be shorter than StyleCount.
        /// </summary>
        public struct GeostateItem
        {
            public readonly Guid Id;

            public readonly bool IsVisible;

            public readonly Matrix4x4D LocalMatrix;

            public readonly Matrix4x4D GlobalMatrix;

            public readonly uint StyleCount;

            public readonly List<GeostateAppearance> Styles;

            public GeostateItem(Guid id, bool isVisible, in Matrix4x4D localMatrix, in Matrix4x4D globalMatrix, uint styleCount, List<GeostateAppearance> styles)
            {
                Id = id;
                IsVisible = isVisible;
                LocalMatrix = localMatrix;
                GlobalMatrix = globalMatrix;
                StyleCount = styleCount;
                Styles = styles;
            }
        }

        public struct GeostateData
        {
            public readonly List<GeostateTransform> Transforms;

            public readonly List<GeostateItem> Items;

            public GeostateData(List<GeostateTransform> transforms, List<GeostateItem> items)
            {
                Transforms = transforms;
                Items = items;
            }
        }

        public const uint FlagBit1 = 1u;
        public const uint FlagBit2 = 2u;
        public const uint FlagBit4 = 4u;
        public const uint FlagBit8 = 8u;
        public const uint FlagBit16 = 16u;
        public const uint FlagBit512 = 512u;
        public const uint FlagBit4096 = 4096u;
        public const uint FlagBit16384 = 16384u;
        public const uint FlagBit16386 = 16386u;
        private const byte TransformRecord = 9;
        private const byte ItemRecord = 11;

        /// <summary>
        /// An Int16 of 1 means identity, and no matrix data follows. Any other value is followed by
        /// 16 doubles (128 bytes), which are passed to Matrix4x4D in stream order.
        /// </summary>
        private static Matrix4x4D ReadMatrix(BinaryReader reader)
        {
            if (reader.ReadInt16() == 1)
            {
                return Matrix4x4D.Identity;
            }
            double[] values = new double[16];
            for (int i = 0; i < 16; i++)
            {
                values[i] = reader.ReadDouble();
            }
            return new Matrix4x4D(values);
        }

        private static void ReadHeader(BinaryReader reader, out Guid id, out bool isVisible, out Matrix4x4D localMatrix, out Matrix4x4D globalMatrix)
        {
            id = new Guid(reader.ReadBytes(16));
            isVisible = reader.ReadBoolean();
            localMatrix = ReadMatrix(reader);
            globalMatrix = ReadMatrix(reader);
        }

        private static void ReadTransform(BinaryReader reader, ref List<GeostateTransform> transforms)
        {
            ReadHeader(reader, out var id, out var isVisible, out var localMatrix, out var globalMatrix);
            transforms.Add(new GeostateTransform(id, isVisible, in localMatrix, in globalMatrix));
        }

        /// <summary>
        /// Reads the header and a UInt32 style count, then reads style runs until that count is
        /// covered. Each run starts either with the UTF-16 marker "CNT" plus an Int32 run length,
        /// or directly with color bytes for a run of one.
        /// </summary>
        private static void ReadItem(BinaryReader reader, ref List<GeostateItem> items)
        {
            ReadHeader(reader, out var id, out var isVisible, out var localMatrix, out var globalMatrix);
            List<GeostateAppearance> styles = new List<GeostateAppearance>();
            uint styleCount = reader.ReadUInt32();
            int index = 0;
            // Holds six bytes read ahead at the end of the previous run that turned out not to be
            // an "ENV" marker; they are the start of the next run.
            byte[] pending = null;
            while (index < styleCount)
            {
                int count = 1;
                byte[] data = pending ?? reader.ReadBytes(6);
                byte[] ambientBytes;
                byte[] diffuseBytes;
                // Six bytes decode as three UTF-16 characters, so this compares the bytes against
                // the little-endian encoding of "CNT".
                if (Encoding.Unicode.GetString(data) == "CNT")
                {
                    count = reader.ReadInt32();
                    ambientBytes = reader.ReadBytes(4);
                    diffuseBytes = reader.ReadBytes(4);
                }
                else
                {
                    // With no marker, the six bytes already read are all four ambient bytes plus
                    // the first two diffuse bytes, so only two more bytes are read.
                    ambientBytes = data.Take(4).ToArray();
                    diffuseBytes = new byte[4]
                    {
                        data[4],
                        data[5],
                        reader.ReadByte(),
                        reader.ReadByte()
                    };
                }
                // Stored bytes run blue, green, red, alpha; for example, bytes 10,20,30,40 give
                // alpha 40, red 30, green 20 and blue 10.
                Color ambient = Color.FromArgb(ambientBytes[3], ambientBytes[2], ambientBytes[1], ambientBytes[0]);
                Color diffuse = Color.FromArgb(diffuseBytes[3], diffuseBytes[2], diffuseBytes[1], diffuseBytes[0]);
                byte[] specularBytes = reader.ReadBytes(4);
                Color specular = Color.FromArgb(specularBytes[3], specularBytes[2], specularBytes[1], specularBytes[0]);
                byte[] emissiveBytes = reader.ReadBytes(4);
                Color emissive = Color.FromArgb(emissiveBytes[3], emissiveBytes[2], emissiveBytes[1], emissiveBytes[0]);
                byte[] outlineBytes = reader.ReadBytes(4);
                Color outline = Color.FromArgb(outlineBytes[3], outlineBytes[2], outlineBytes[1], outlineBytes[0]);
                float lineWidth = reader.ReadSingle();
                uint flags = reader.ReadUInt32();
                short level = reader.ReadInt16();
                // A look-ahead happens only when more styles remain. Example: with styleCount 5
                // and a "CNT" run of 3 at index 0, 0+3<5, so six bytes are read ahead. After the
                // last run nothing is read ahead, so the next record's bytes are left in place.
                if (index + count < styleCount)
                {
                    byte[] bytes = reader.ReadBytes(6);
                    if (Encoding.Unicode.GetString(bytes) == "ENV")
                    {
                        // The Int32 after "ENV" is skipped, and the next run reads fresh bytes.
                        reader.ReadInt32();
                        pending = null;
                    }
                    else
                    {
                        pending = bytes;
                    }
                }
                // One entry is added per run, then index advances by the run length, so the loop
                // ends once index reaches or passes styleCount.
                styles.Add(new GeostateAppearance(index, ambient, diffuse, specular, emissive, outline, lineWidth, flags, level));
                index += count;
            }
            items.Add(new GeostateItem(id, isVisible, in localMatrix, in globalMatrix, styleCount, styles));
        }

        /// <summary>
        /// Returns false only for a missing entry or a wrong signature; short data or a bad header
        /// makes the reader, the indexing or int.Parse throw instead.
        /// </summary>
        public static bool TryParseGeostate(ZipArchive archive, string entryName, out GeostateData data, out string errorMessage)
        {
            data = default(GeostateData);
            ZipArchiveEntry entry = archive.GetEntry(entryName);
            if (entry == null)
            {
                errorMessage = "geostateEntry is null.";
                return false;
            }
            BinaryReader binaryReader = new BinaryReader(entry.Open());
            byte[] signature = binaryReader.ReadBytes(3);
            if (signature[0] != 83 || signature[1] != 83 || signature[2] != 71)
            {
                errorMessage = "start is incorrect.";
                return false;
            }
            // Five bytes must read as a decimal integer, or int.Parse throws; the value is not
            // kept. One further byte is skipped before the record count.
            int.Parse(Encoding.UTF8.GetString(binaryReader.ReadBytes(5)));
            binaryReader.ReadByte();
            List<GeostateTransform> transforms = new List<GeostateTransform>();
            List<GeostateItem> items = new List<GeostateItem>();
            uint recordCount = binaryReader.ReadUInt32();
            for (uint record = 0u; record < recordCount; record++)
            {
                /// <summary>
                /// Only type bytes 9 and 11 consume a body. Any other byte still counts as a record
                /// but reads nothing more, so the following byte is taken as the next type.
                /// </summary>
                switch (binaryReader.ReadByte())
                {
                    case TransformRecord:
                        ReadTransform(binaryReader, ref transforms);
                        break;
                    case ItemRecord:
                        ReadItem(binaryReader, ref items);
                        break;
                }
            }
            data = new GeostateData(transforms, items);
            errorMessage = string.Empty;
            return true;
        }
    }
}
