/*
 * Lists the calculation modes and states that markup measurements record.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups
{
    public enum CalculationType
    {
        Tessellation, BRep, BRepAndTessellation, Polyline, Both, Untrimmed, Full, Computed, Add, SignedAngle, Exact, NotStarted, Finished
    }
}
