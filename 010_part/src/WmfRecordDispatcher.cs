/*
 * Routes each WMF record seen during GDI+ metafile enumeration to a handler by record type,
 * wrapping the payload pointer in a span of dataSize bytes. The create handlers fill the shared
 * objects table by ref, delete clears a slot, and select hands a slot's object to the context.
 * Selection therefore depends on the slots chosen by earlier create records. Record types not
 * listed here fall through untouched.
 */
using System;
using System.Drawing.Imaging;

internal class WmfRecordDispatcher {
    /// <summary>
    /// Matches Graphics.EnumerateMetafileProc. It always returns true so that enumeration
    /// continues, and it never calls the callback, so records aren't played onto the Graphics.
    /// </summary>
    unsafe public bool PlayWmfRecord(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callback) {
        switch (recordType) {
            case EmfPlusRecordType.WmfCreateBrushIndirect:
                WmfCreateBrushHandler.CreateBrush(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref objects);
                break;
            case EmfPlusRecordType.WmfCreatePenIndirect:
                WmfCreatePenHandler.CreatePen(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref objects);
                break;
            case EmfPlusRecordType.WmfDeleteObject:
                WmfDeleteObjectHandler.DeleteObject(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), ref objects);
                break;
            case EmfPlusRecordType.WmfSelectObject:
                WmfSelectObjectHandler.SelectObject(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context, objects);
                break;
            case EmfPlusRecordType.WmfPolyline:
                o.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfPolygon:
                n.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfPolyPolygon:
                p.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfSetMapMode:
                d.a(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfSaveDC:
                // SaveDC carries no parameters, so no span is built.
                context.u();
                break;
            case EmfPlusRecordType.WmfRestoreDC:
                WmfRestoreDcHandler.Restore(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfSetTextAlign:
                WmfSetTextAlignHandler.SetTextAlign(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfSetWindowOrg:
                WmfWindowOriginHandler.SetWindowOrigin(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfSetViewportOrg:
                WmfViewportOriginHandler.SetViewportOrigin(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfSetWindowExt:
                WmfWindowExtentHandler.SetWindowExtent(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
            case EmfPlusRecordType.WmfSetViewportExt:
                WmfViewportExtentHandler.SetViewportExtent(new ReadOnlySpan<byte>(data.ToPointer(), dataSize), context);
                break;
        }
        return true;
    }

    /// <summary>
    /// Shared by all handlers that take a context.
    /// </summary>
    readonly RenderContext context;

    /// <summary>
    /// Slot indices in select and delete records address this array.
    /// </summary>
    GdiObject[] objects;
}
