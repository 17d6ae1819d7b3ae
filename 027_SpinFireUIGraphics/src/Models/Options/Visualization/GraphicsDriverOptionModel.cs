/*
 * Enum option whose nested enum lists the selectable graphics drivers; the option name is
 * GraphicsDriver.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Visualization
{
    public class GraphicsDriverOptionModel : EnumOptionModel<GraphicsDriverOptionModel.GraphicsDriver>
    {
        /// <summary>
        /// The numbers are explicit and not in declaration order, and 1 is unassigned. Auto alone
        /// has no FieldDisplayName. Reordering members keeps each number, but renumbering changes
        /// the meaning of any existing uint value.
        /// </summary>
        public enum GraphicsDriver : uint
        {
            Auto = 0,
            [SpinFire.Common.Attributes.FieldDisplayName("DirectX 11")]
            DirectX11 = 3,
            [SpinFire.Common.Attributes.FieldDisplayName("OpenGL 2")]
            OpenGL2 = 2,
            [SpinFire.Common.Attributes.FieldDisplayName("OpenGL 2 Mesa")]
            OpenGL2Mesa = 4
        }

        public GraphicsDriverOptionModel(IImportExportModel importExportModel)
            : base(importExportModel, "GraphicsDriver")
        {
        }
    }
}
