/*
 * Lists the kinds of drawing primitive, including edged polygon and shell variants.
 */
namespace SpinFire.Drawing.Interfaces
{
   enum PrimitiveType
	{
		Line,
		Polygon,
		Shell,
		Shell3D,
		PolygonWithRasterImage,
		Text,
        Hatch,
        PolygonWithEdges,
        ShellWithEdges
	}

}
