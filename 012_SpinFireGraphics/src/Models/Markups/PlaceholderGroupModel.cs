using HPS;
using SpinFire.Core;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Circular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// A <see cref="MarkupGroupModel"/> representing a <see cref="PlaceholderModel"/>
    /// </summary>
    public class PlaceholderGroupModel : MarkupGroupModel
    {
        /// <summary>
        /// The name of the <see cref="PlaceholderGroupModel" />.
        /// </summary>
        public override string Name => string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderGroupModel"/> class.
        /// </summary>
        /// <param name="graphicsModel"></param>
        public PlaceholderGroupModel(GraphicsModel graphicsModel) : base(GroupType.Placeholder, graphicsModel)
        {
        }
    }
}
