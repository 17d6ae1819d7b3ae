// Stand-in for the DXF/DWG writer library (outside code that no registry serves): the drawing units it writes
// in a file's header, numbered as the DXF $INSUNITS-style unit codes the import settings also use.
public enum DXFExportUnits
{
    Inches = 0,
    Feet = 1,
    Miles = 2,
    Millimeters = 3,
    Centimeters = 4,
    Meters = 5,
    Kilometers = 6,
    Microinches = 7,
    Mils = 8,
    Yards = 9,
    Angstroms = 10,
    Nanometers = 11,
    Microns = 12,
    Decimeters = 13,
    Dekameters = 14,
    Hectometers = 15,
    Gigameters = 16,
    Astronomical = 17,
    LightYears = 18,
    Parsecs = 19,
}
