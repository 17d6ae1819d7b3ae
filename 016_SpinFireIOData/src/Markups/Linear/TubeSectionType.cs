/*
 * Lists the kinds of segment a tube section can have: straight, arc or NURBS curve.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    public enum TubeSectionType
    {
        Straight, CircularArc, NurbsCurve
    }
}
