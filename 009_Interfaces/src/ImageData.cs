/*
 * Wraps raw pixel bytes in an HPS ImageKit, with data, size and format set in one chained call,
 * and keeps the dimensions as a Size. The kit is released through the standard dispose pattern,
 * and the _disposed flag makes repeated calls do nothing.
 */
using System;
using System.Drawing;
using HPS;

internal class ImageData : IDisposable
{
    #region Fields (1) 

    private Boolean _disposed;

    #endregion Fields 

    #region Properties

    public ImageKit Image { get; }

    public Size Size { get; }

    #endregion

    #region IDisposable Members

    protected virtual void Dispose(Boolean disposing)
    {
        if (_disposed) return;
        // Only an explicit Dispose releases the kit; the finalizer path skips it.
        if (disposing)
        {
            if (Image != null) Image.Dispose();
        }
        _disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
    
    #region Constructors (2) 

    public ImageData(Byte[] rawData, UInt32 width, UInt32 height, ImageKind format)
    {
        Image = new ImageKit();
        Image.SetData(rawData)
            .SetSize(width, height)
            .SetFormat(format);
        Size = new Size((Int32)width, (Int32)height);
    }

    ~ImageData()
    {
        Dispose(false);
    }

    #endregion Constructors 
}
