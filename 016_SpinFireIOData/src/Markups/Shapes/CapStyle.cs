/*
 * Lists the end cap shapes a markup line can have.
 */
namespace SpinFire.IO.Data.Markups.Shapes
{
    public enum CapStyle { NoCap, Square, Circle, Diamond, Arrow }
}
