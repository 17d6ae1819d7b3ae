/*
 * Markup group that collects shape markups under the Shapes group type.
 */
using WindowsApplication = System.Windows.Application;

namespace SpinFire.Graphics.Models.Markups
{
    public class ShapesModel : MarkupGroupModel
    {
        #region Attributes

        /// <inheritdoc />
        public override string Name => WindowsApplication.Current.TryFindResource("Shapes").ToString();

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Registers as GroupType.Shapes for the given graphics model.
        /// </summary>
        public ShapesModel(GraphicsModel graphicsModel)
            : base(GroupType.Shapes, graphicsModel)
        {
        }

        #endregion Constructors
    }
}
