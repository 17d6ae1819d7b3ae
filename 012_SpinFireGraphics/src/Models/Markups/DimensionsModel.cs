/*
 * Groups dimension markups under the GroupType.Dimensions type, with a localized name.
 */
using System.Windows;

namespace SpinFire.Graphics.Models.Markups
{
    public class DimensionsModel : MarkupGroupModel
    {
        #region Properties

        /// <summary>
        /// The name comes from the "MarkupDimensions" application resource.
        /// </summary>
        public override string Name => Application.Current.TryFindResource("MarkupDimensions").ToString();

        #endregion

        #region Constructors

        public DimensionsModel(GraphicsModel graphicsModel)
            : base(GroupType.Dimensions, graphicsModel)
        {
        }
            
        #endregion
    }
}
