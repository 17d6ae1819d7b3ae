/*
 * Chooses how an alignment is defined: by three points, or by an arc and a point.
 */
namespace SpinFire.UI.Graphics.Operators.Alignment
{
    public enum AlignType
    {
        ByThreePoints,
        ByArcAndPoint
    }
}
