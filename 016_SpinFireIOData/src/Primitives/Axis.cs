/*
 * Names an axis direction: X, Y, Z, or negative Z.
 */
namespace SpinFire.IO.Data.Primitives
{
    public enum Axis { XAxis, YAxis, ZAxis, NegativeZ }
}
