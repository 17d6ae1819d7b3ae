/*
 * Lists angular units with fixed, non-sequential values, and DegMinSec is the zero default.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Angular
{
    public enum AngularUnit
    {
        Degrees = 5, Radians = 13, DegMinSec = 0, Grads = 6
    }
}
