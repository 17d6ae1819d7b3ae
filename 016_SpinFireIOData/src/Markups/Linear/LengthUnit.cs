/*
 * Lists length units with explicit, non-sequential values; default(LengthUnit) is Unknown, which
 * is zero.
 */
namespace SpinFire.IO.Data.Markups.Linear
{
    public enum LengthUnit
    {
        Nanometers = 23, Micrometers = 19, Millimeters = 22, Centimeters = 2,
        Meters = 17, Kilometers = 12, MicroInches = 18, Mils = 20,
        Inches = 10, Feet = 7, Miles = 21, Yards = 32, Unknown = 0
    }
}
