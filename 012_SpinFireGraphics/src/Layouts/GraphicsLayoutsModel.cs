using SpinFire.Graphics.Models.Views;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Options.Visualization;
using System.Collections.Generic;
using System.Linq;
using static SpinFire.Graphics.Graphics3DView;

namespace SpinFire.Graphics.Layouts
{
    /// <summary>
    /// The layouts of a 3D document, one per LayoutType, and the one selected; it reads and
    /// writes their splitter positions as LayoutsData.
    /// </summary>
    public class GraphicsLayoutsModel
    {
        #region Private Fields

        private readonly Graphics3DModel graphics3DModel;

        #endregion

        #region Properties

        public List<CustomLayout> GraphicsLayouts { get; }

        public CustomLayout SelectedLayout { get; private set; }

        public Graphics3DView LayoutMainView => SelectedLayout.MainLayoutView.ViewRectangle.Graphics3DView;

        #endregion

        #region Public Methods

        /// <summary>
        /// A type without a layout of its own (Custom) selects the single view.
        /// </summary>
        public void SelectLayout(LayoutType layoutType)
        {
            SelectedLayout = GraphicsLayouts.FirstOrDefault(layout => layout.LayoutType == layoutType) ?? GraphicsLayouts[0];
        }

        /// <summary>
        /// Shows each view of the selected layout in its default standard view; the side view is
        /// the right one in third-angle projection and the left one in first-angle projection.
        /// </summary>
        public void ApplyDefaultViewItemModels()
        {
            foreach (var layoutView in SelectedLayout.GraphicsLayoutViews)
            {
                var direction = layoutView.DefaultDirection;
                if (direction == CameraDirection.Right && graphics3DModel.SelectedAngleProjection == AngleProjection.First)
                    direction = CameraDirection.Left;

                var viewItemModel = graphics3DModel.Views3DModel.StandardViewGroupModel.GetViewItemModelByDirection(direction);
                var graphics3DView = layoutView.ViewRectangle.Graphics3DView;
                if (viewItemModel != null && graphics3DView != null)
                    graphics3DModel.SetViewDirection(graphics3DView, viewItemModel);
            }
        }

        public void SetSplittersCoordinates(LayoutType layoutType, float[] coordinates)
        {
            GraphicsLayouts.FirstOrDefault(layout => layout.LayoutType == layoutType)?.SetSplittersCoordinates(coordinates);
        }

        public void SetSplittersCoordinates(LayoutsData layoutsData)
        {
            foreach (var layoutData in layoutsData.GraphicsLayouts)
                SetSplittersCoordinates(layoutData.LayoutType, layoutData.SplittersCoordinates);
        }

        public LayoutsData GetGraphicsLayoutsData()
        {
            return new LayoutsData
            {
                ActiveLayout = SelectedLayout.LayoutType,
                GraphicsLayouts = GraphicsLayouts.Where(layout => layout.ViewSplitters.Count != 0)
                    .Select(layout => new LayoutData { LayoutType = layout.LayoutType, SplittersCoordinates = layout.GetSplittersCoordinates() })
                    .ToArray(),
            };
        }

        #endregion

        #region Constructors

        public GraphicsLayoutsModel(Graphics3DModel graphics3DModel, LayoutType selectedLayoutType)
        {
            this.graphics3DModel = graphics3DModel;
            GraphicsLayouts = new[] { LayoutType.Single, LayoutType.TwoHorizontal, LayoutType.TwoVertical, LayoutType.ThreeOne, LayoutType.Four }
                .Select(layoutType => new CustomLayout(graphics3DModel, layoutType)).ToList();
            SelectLayout(selectedLayoutType);
        }

        #endregion
    }
}
