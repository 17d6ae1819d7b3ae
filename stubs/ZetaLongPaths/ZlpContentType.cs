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
        SolidEdge
    }
}
