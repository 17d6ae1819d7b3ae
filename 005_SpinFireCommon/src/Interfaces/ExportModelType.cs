/*
 * Enumerates the export formats passed with a conversion request; each member has an explicit
 * number, so adding new formats at the end leaves existing values unchanged.
 */
namespace SpinFire.Common.Interfaces
{
    /// <summary>
    /// Defines the export model types
    /// </summary>
    public enum ExportModelType
    {
        ACT3D = 0,
        Hardcopy = 1,
        Image = 2,
        PDF3D = 3,
        ThreeMF = 4,
        ACIS = 5,
        AutoCAD = 6,
        FBX = 7,
        HSF = 8,
        HTML = 9,
        IGES = 10,
        JT = 11,
        OBJ = 12,
        Parasolid = 13,
        PRC = 14,
        STEP = 15,
        STL = 16,
        U3D = 17,
        VRML = 18,
        GlTF = 19,
    }
}
