/*
 * Summarises, for each of a shell's faces, edges and vertices, how much of the vertex range from 0
 * to vertexCount carries a material. Each result is one of the texts All, Some or None, shown
 * read-only inside an expandable grid row.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using System.ComponentModel;
    using System.Linq;
    using HPS;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ComponentMaterialProperty
    {
        private readonly string faces;
        private readonly string edges;
        private readonly string vertices;

        [ReadOnly(true)]
        public string Faces
        {
            get { return faces; }
        }

        [ReadOnly(true)]
        public string Edges
        {
            get { return edges; }
        }

        [ReadOnly(true)]
        public string Vertices
        {
            get { return vertices; }
        }

        /// <summary>
        /// Returning an empty string keeps the collapsed row blank. The three component values
        /// appear only when the row is expanded.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        public ComponentMaterialProperty(ulong vertexCount, ShellKit kit)
        {
            faces = getComponentMaterialState(vertexCount, kit, Shell.Component.Faces);
            edges = getComponentMaterialState(vertexCount, kit, Shell.Component.Edges);
            vertices = getComponentMaterialState(vertexCount, kit, Shell.Component.Vertices);
        }

        private static string getComponentMaterialState(ulong vertexCount, ShellKit kit, Shell.Component component)
        {
            Material.Type[] types;
            RGBColor[] rgbs;
            RGBAColor[] rgbas;
            float[] scales;
            // A false return yields None. Otherwise, any entry of type None yields Some, and no
            // such entry, including an empty types array, yields All. For example, types holding
            // one None among other entries gives Some.
            if (kit.ShowVertexColorsByRange(0, vertexCount, component, out types, out rgbs, out rgbas, out scales))
            {
                if (types.Where(value => value == Material.Type.None).Any(value => true))
                {
                    return "Some";
                }
                return "All";
            }
            return "None";
        }
    }
}
