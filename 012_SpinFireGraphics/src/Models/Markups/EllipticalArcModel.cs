using HPS;
using SpinFire.Core;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Circular;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Color = System.Windows.Media.Color;
using Caliburn.Micro;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// Represents an elliptical arc dimension markup.
    /// </summary>
    public class EllipticalArcModel : ArcDimensionModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EllipticalArcModel"/> class.
        /// </summary>
        /// <param name="graphicsModel">The graphics model.</param>
        /// <param name="ellipticalArcData">The elliptical arc data.</param>
        public EllipticalArcModel(GraphicsModel graphicsModel, EllipticalArcData ellipticalArcData)
            : base(MarkupType.ArcDimension, graphicsModel, ellipticalArcData)
        {
        }
    }
}
