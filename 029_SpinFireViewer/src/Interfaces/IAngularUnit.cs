/*
 * Exposes a read-only AngularUnit for objects that carry an angle unit.
 */
using SpinFire.IO.Data.Markups.Angular;

namespace SpinFire.Viewer.Interfaces
{
    public interface IAngularUnit
    {
        AngularUnit AngularUnit { get; }
    }
}
