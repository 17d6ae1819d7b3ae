/*
 * Lists the dash patterns a markup line can be drawn with.
 */
namespace SpinFire.IO.Data.Markups.Shapes
{
    public enum LinePattern
    {
        SolidLine, DashLine, CenterLine, DottedLine, DashDotLine, DashDoubleDotLine
    }
}
