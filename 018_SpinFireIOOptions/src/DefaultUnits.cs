/*
 * Lists named length units; Unknown is 0, so a field of this type that is never set reads as
 * Unknown.
 */
namespace SpinFire.IO.Options;

public enum DefaultUnits
{
    Unknown = 0,
    Points = 1,
    Inches = 2,
    Millimeters = 3,
    Centimeters = 4,
    Picas = 5,
    Feet = 6,
    Yards = 7,
    Meters = 8,
    Kilometers = 9,
    Miles = 10
}
