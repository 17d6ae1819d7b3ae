// Stand-in for the ZetaLongPaths library (not served by a package registry): the file content
// kinds that the import models list as the ones they read.
namespace ZetaLongPaths
{
    public enum ZlpContentType
    {
        Unknown,
        Inventor,
        JT,
        NX,
        PDF,
        PRC,
        ProE_Creo,
        Rhino,
        SolidEdge,
        CATIA,
        CATIA_Drawing,
        CATIAV6,
        COLLADA,
        FBX,
        GlTF,
        HPGL,
        IDEAS,
        IFC,
        IGES,
        Navisworks,
        OBJ,
        Parasolid,
        Revit,
        SolidWorks,
        SpinFirePro,
        STEP,
        STEPXML,
        STL,
        ThreeDS,
        ThreeMF,
        VDAFS,
        VRML
    }
}
