/*
 * Replays the records of an enhanced metafile onto a WPF Canvas through a render context, and
 * tracks whether every record met is one it can handle. Both public methods have the delegate
 * shape of a GDI+ metafile enumeration callback: ScanForRasterOps is run over the records first to
 * learn whether any bit-block or DIB record is present, then ProcessRecord is run for each record.
 * When the scan found such records, ProcessRecord also builds a byte copy of the records seen so
 * far and passes it, with a running record count, to the raster handlers. The object table, byte
 * copy and count are reset at each header record.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;

internal class EmfRecordProcessor {
    public const int HeaderLength = 48;
    public const int ExtendedHeaderLength = 52;
    /// <summary>
    /// Twenty bytes made in the static constructor from five 4-byte unsigned values.
    /// </summary>
    public static readonly byte[] HeaderPrefix;

    /// <summary>
    /// Receives all drawing state and output; created once in the constructor and shared with every
    /// record handler.
    /// </summary>
    readonly RenderContext context;
    /// <summary>
    /// Table of created objects, allocated at each header record with a length taken from the
    /// header, filled by the create-record loaders and read by the select handler; loaders take it
    /// by ref so they may replace the array.
    /// </summary>
    RecordBase[] objects;

    /// <summary>
    /// Set true at each header record and cleared by any record type ProcessRecord does not list;
    /// once cleared it stays false until the next header.
    /// </summary>
    public bool IsSupported { get; private set; }

    /// <summary>
    /// Sets hasRasterOps when any of the four raster record types appears; nothing here resets it,
    /// so the flag holds for all later ProcessRecord calls on this instance.
    /// </summary>
    public bool ScanForRasterOps(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback) {
        switch (recordType) {
            case EmfPlusRecordType.EmfBitBlt:
            case EmfPlusRecordType.EmfSetDIBitsToDevice:
            case EmfPlusRecordType.EmfStretchBlt:
            case EmfPlusRecordType.EmfStretchDIBits:
                hasRasterOps = true;
                // Returning false tells the GDI+ enumerator to stop, so the scan ends at the first
                // raster record; all other types return true and scanning goes on.
                return false;
        }
        return true;
    }

    /// <summary>
    /// Byte copy of the records seen since the last header, written only when hasRasterOps is set.
    /// </summary>
    List<byte> recordBytes;
    /// <summary>
    /// Scratch buffer for copying unmanaged record data, reused across records and grown only when
    /// a record is larger.
    /// </summary>
    byte[] buffer;
    /// <summary>
    /// Records seen since the last header, the header itself counted as one.
    /// </summary>
    uint recordCount;
    bool hasRasterOps;

    /// <summary>
    /// Always returns true, so enumeration runs to the end even after IsSupported has been cleared.
    /// </summary>
    unsafe public bool ProcessRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback) {
        // Resets run state before anything else, so the header record itself is counted and, when
        // capturing, copied into the fresh list.
        if (recordType == EmfPlusRecordType.EmfHeader) {
            IsSupported = true;
            recordBytes = new List<byte>();
            recordCount = 0;
        }

        // Each captured record is rewritten as its type, its size and its data, all 4-byte values
        // in machine byte order.
        if (hasRasterOps) {
            byte[] typeBytes = BitConverter.GetBytes((uint)recordType);
            recordBytes.AddRange(typeBytes);
            // The size counts the 8 bytes of type and size; a record with 100 data bytes is stored
            // as 108, and 108 bytes are appended.
            byte[] lenBytes = BitConverter.GetBytes((uint)(dataSize + 8));
            recordBytes.AddRange(lenBytes);
            if (data != IntPtr.Zero && dataSize > 0) {
                // The buffer can be longer than dataSize after a larger earlier record, so the
                // loop below copies only dataSize bytes from it.
                if (buffer == null || buffer.Length < dataSize) {
                    buffer = new byte[dataSize];
                }
                System.Runtime.InteropServices.Marshal.Copy(data, buffer, 0, dataSize);
                for (int i = 0; i < dataSize; i++) {
                    recordBytes.Add(buffer[i]);
                }
            }
        }

        // Counted after the copy and before dispatch, so raster handlers get a count and byte list
        // that both include the current record.
        recordCount++;

        switch (recordType) {
            case EmfPlusRecordType.EmfHeader:
                // The span reads straight from the unmanaged record data, with no copy, for the
                // length of the call.
                var header = new FileHeader(new ReadOnlySpan<byte>(data.ToPointer(), dataSize));
                // Replaces any table from an earlier header, dropping all objects created before
                // it.
                this.objects = new RecordBase[header.Version];
                this.context.bk = header.Info;
                break;
            case EmfPlusRecordType.EmfCreatePen:
                // These four create records each go to their own loader, which stores the new
                // object in the shared table.
                PenRecordLoader.ReadPenRecord(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref this.objects);
                break;
            case EmfPlusRecordType.EmfExtCreatePen:
                BrushRecordLoader.ReadBrushRecord(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref this.objects);
                break;
            case EmfPlusRecordType.EmfCreateBrushIndirect:
                FixedRecordLoader.ReadFixedRecord(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref this.objects);
                break;
            case EmfPlusRecordType.EmfExtCreateFontIndirect:
                ObjectRecordLoader.ReadObjectRecord(dataSize, new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref this.objects);
                break;
            case EmfPlusRecordType.EmfSelectObject:
                // Reads the table without ref, so selecting an object never replaces the array.
                ColorStyleApplier.ApplyColorStyle(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context, this.objects);
                break;
            case EmfPlusRecordType.EmfDeleteObject:
                SlotClearer.ClearSlot(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref this.objects);
                break;
            case EmfPlusRecordType.EmfBeginPath:
                // Starts a path with one empty point list and sets the context flag bi, which
                // EndPath clears.
                this.context.bj.Clear();
                this.context.bj.Add(new List<SpinFire.LinearAlgebra.Primitives.Point2F>());
                this.context.bi = true;
                break;
            case EmfPlusRecordType.EmfEndPath:
                this.context.bi = false;
                break;
            case EmfPlusRecordType.EmfFillPath:
                ba.a(this.context);
                break;
            case EmfPlusRecordType.EmfStrokeAndFillPath:
                bq.a(this.context);
                break;
            case EmfPlusRecordType.EmfStrokePath:
                br.a(this.context);
                break;
            case EmfPlusRecordType.EmfCloseFigure: {
                    // Closes the current figure by appending its first point to its end, then
                    // starts a new empty list; a list A, B, C becomes A, B, C, A. This needs at
                    // least one list in bj, with a point in the last one.
                    int last = this.context.bj.Count;
                    this.context.bj[last - 1].Add(this.context.bj[last - 1][0]);
                    this.context.bj.Add(new List<SpinFire.LinearAlgebra.Primitives.Point2F>());
                    break;
                }
            case EmfPlusRecordType.EmfMoveToEx:
                EmfMoveToHandler.MoveTo(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfLineTo:
                bb.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyBezier16:
                bc.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyBezierTo:
                bd.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyBezierTo16:
                be.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyline:
                bh.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyLineTo:
                bj.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyPolyline16:
                bn.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyline16:
                bi.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolylineTo16:
                bk.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolygon16:
                bg.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolygon:
                bf.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyPolygon16:
                bm.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfPolyPolygon:
                bl.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfEllipse:
                ay.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfRectangle:
                bo.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfExtTextOutW:
                az.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfExcludeClipRect:
                bs.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSelectClipPath:
                bx.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfExtSelectClipRgn:
                bu.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfIntersectClipRect:
                PlaceholderRecord.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfOffsetClipRgn:
                PointOffsetApplier.ApplyPointOffset(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfBitBlt:
                // The four raster handlers get the byte copy and count in addition to the record
                // data.
                RectangleRecordReader.ReadRectangleRecord(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.recordBytes, this.recordCount, this.context);
                break;
            case EmfPlusRecordType.EmfSetDIBitsToDevice:
                bz.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.recordBytes, this.recordCount, this.context);
                break;
            case EmfPlusRecordType.EmfStretchBlt:
                ca.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.recordBytes, this.recordCount, this.context);
                break;
            case EmfPlusRecordType.EmfStretchDIBits:
                cb.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.recordBytes, this.recordCount, this.context);
                break;
            case EmfPlusRecordType.EmfSetWorldTransform:
                ag.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfModifyWorldTransform:
                af.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetMapMode:
                ak.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSaveDC:
                // Save takes no record data; only the restore handler reads the record.
                this.context.u();
                break;
            case EmfPlusRecordType.EmfRestoreDC:
                EmfRestoreDcHandler.RestoreDc(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetArcDirection:
                EmfArcDirectionHandler.SetArcDirection(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfRoundArc:
                bp.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetTextAlign:
                am.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetTextColor:
                EmfTextColorHandler.SetTextColor(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetWindowOrgEx:
                EmfWindowOriginHandler.SetWindowOrigin(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetViewportOrgEx:
                EmfViewportOriginHandler.SetViewportOrigin(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetWindowExtEx:
                EmfWindowExtentHandler.SetWindowExtent(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetViewportExtEx:
                EmfViewportExtentHandler.SetViewportExtent(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            case EmfPlusRecordType.EmfSetPolyFillMode:
                al.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), this.context);
                break;
            // Accepted without any action, so these records leave IsSupported unchanged.
            case EmfPlusRecordType.EmfEof:
            case EmfPlusRecordType.EmfSetMiterLimit:
            case EmfPlusRecordType.EmfGdiComment:
                break;
            default:
                // Any unlisted record type marks the metafile as unsupported, but later records
                // are still processed.
                IsSupported = false;
                break;
        }
        return true;
    }

    static EmfRecordProcessor() {
        // Each value becomes 4 bytes in machine byte order and they are joined in the order below,
        // with the value 20 used twice, giving 20 bytes.
        byte[] eofType = BitConverter.GetBytes(14u);
        byte[] recordSize = BitConverter.GetBytes(20u);
        byte[] paletteEntries = BitConverter.GetBytes(0u);
        byte[] paletteOffset = BitConverter.GetBytes(16u);
        HeaderPrefix = eofType.Concat(recordSize).Concat(paletteEntries).Concat(paletteOffset).Concat(recordSize).ToArray();
    }

    public EmfRecordProcessor(System.Windows.Controls.Canvas canvas) {
        // Every drawing call from this processor goes to the given canvas through this one
        // context.
        context = new CanvasRenderContext(canvas);
    }
}
