/*
 * Serves as the base for scene nodes that own an HPS segment key. Subclasses must assign Segment
 * before use, because the label lives in the segment's user data and the path-style methods change
 * its modelling matrix. MoveTo translates, LineTo and CurveTo scale, and RotateZ rotates about z.
 */
using System;
using HPS;

internal class RenderHost : IPathBuilder
{
    #region Properties (6) 

    public SegmentKey Segment { get; protected set; }

    public string UserLabel 
    {
        get
        {
            // Returns an empty string when the segment holds no user data.
            if (!Segment.ShowUserData(out IntPtr[] pointers, out byte[][] data))
                return String.Empty;
            // Decodes only the first user-data entry, as UTF-16 text.
            return System.Text.Encoding.Unicode.GetString(data[0]);
        }
        protected set
        {
            // Blank or whitespace labels are ignored, so any earlier label stays.
            if (!String.IsNullOrWhiteSpace(value))
            {
                var data = System.Text.Encoding.Unicode.GetBytes(value);
                Segment.SetUserData(IntPtr.Zero, data);
            }
        }
    }

    public TextAlignment Role { get; }

    public Boolean HasSubsegments => Segment.ShowSubsegments() != 0;

    #endregion Properties 


    #region Methods (4)

    public void MoveTo(Single x, Single y)
    {
        Segment.GetModellingMatrixControl().Translate(x, y, 0.0f);
    }

    public void LineTo(Single x, Single y)
    {
        Segment.GetModellingMatrixControl().Scale(x, y, 0.0f);
    }

    public void CurveTo(Single x, Single y, Single z)
    {
        Segment.GetModellingMatrixControl().Scale(x, y, z);
    }

    public void RotateZ(Single radians)
    {
        Segment.GetModellingMatrixControl().Rotate(0.0f, 0.0f, radians);
    }

    #endregion Methods 

    #region Constructors (1) 

    public RenderHost(TextAlignment type)
    {
        Role = type;
    }

    #endregion Constructors 
}
