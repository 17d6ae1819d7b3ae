using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public partial class DimensionsGroupItemViewModel
    {
        /// <summary>
        /// Adds the tree item for a dimension, picked by the model's type (most derived first).
        /// A dimension without an item of its own (e.g. a selection helper) is not shown.
        /// </summary>
        private void CreateItemViewModel(MarkupModel markupModel)
        {
            MarkupItemViewModel item = markupModel switch
            {
                TwoEdgeAngleModel m => new TwoEdgeAngleItemViewModel(_events, _windowManager, m, this),
                ThreeVerticesAngleModel m => new ThreeVerticesAngleItemViewModel(_events, _windowManager, m, this),
                FourVerticesAngleModel m => new FourVerticesAngleItemViewModel(_events, _windowManager, m, this),
                TwoSurfacesAngleModel m => new TwoSurfacesAngleItemViewModel(_events, _windowManager, m, this),
                SurfacePointToVertexAngleModel m => new SurfacePointToVertexAngleItemViewModel(_events, _windowManager, m, this),
                SurfacePointToEdgeAngleModel m => new SurfacePointToEdgeAngleItemViewModel(_events, _windowManager, m, this),
                SurfacePointToCircleTangentAngleModel m => new SurfacePointToCircleTangentAngleItemViewModel(_events, _windowManager, m, this),
                SurfacePointToSurfacePointAngleModel m => new SurfacePointToSurfacePointAngleItemViewModel(_events, _windowManager, m, this),
                TwoVerticesDraftAngleModel m => new TwoVerticesDraftAngleItemViewModel(_events, _windowManager, m, this),
                VertexToVertexModel m => new VertexToVertexItemViewModel(_events, _windowManager, m, this),
                VertexToEdgeModel m => new VertexToEdgeItemViewModel(_events, _windowManager, m, this),
                SurfacePointToEdgeModel m => new SurfacePointToEdgeItemViewModel(_events, _windowManager, m, this),
                SurfacePointToSurfacePointModel m => new SurfacePointToSurfacePointItemViewModel(_events, _windowManager, m, this),
                DistanceBetweenTwoSurfacesModel m => new DistanceBetweenTwoSurfacesItemViewModel(_events, _windowManager, m, this),
                MinimumDistanceBetweenEdgesModel m => new MinimumDistanceBetweenEdgesItemViewModel(_events, _windowManager, m, this),
                MinimumDistanceBetweenTwoSurfacesModel m => new MinimumDistanceBetweenTwoSurfacesItemViewModel(_events, _windowManager, m, this),
                StraightEdgeLengthModel m => new StraightEdgeLengthItemViewModel(_events, _windowManager, m, this),
                ThicknessModel m => new ThicknessItemViewModel(_events, _windowManager, m, this),
                MinimumDistanceArcCenterToSurfaceModel m => new MinimumDistanceArcCenterToSurfaceItemViewModel(_events, _windowManager, m, this),
                ArcCenterToArcCenterModel m => new ArcCenterToArcCenterItemViewModel(_events, _windowManager, m, this),
                ArcCenterToSurfacePointModel m => new ArcCenterToSurfacePointItemViewModel(_events, _windowManager, m, this),
                ArcCenterToEdgeModel m => new ArcCenterToEdgeItemViewModel(_events, _windowManager, m, this),
                ArcCenterCoordinatesModel m => new ArcCenterCoordinatesItemViewModel(_events, _windowManager, m, this),
                TwoEdgeIntersectionPointModel m => new TwoEdgeIntersectionPointItemViewModel(_events, _windowManager, m, this),
                VertexCoordinatesModel m => new VertexCoordinatesItemViewModel(_events, _windowManager, m, this),
                CircleByThreeVerticesModel m => new CircleByThreeVerticesItemViewModel(_events, _windowManager, m, this),
                ArcDimensionModel m => new ArcDimensionItemViewModel(_events, _windowManager, m, this),
                SectionCutDimensionModel m => new SectionCutDimensionItemViewModel(_events, _windowManager, m, this),
                BoundaryAreaByEdgesModel m => new BoundaryAreaByEdgesItemViewModel(_events, _windowManager, m, this),
                BoundaryAreaByVerticesModel m => new BoundaryAreaByVerticesItemViewModel(_events, _windowManager, m, this),
                BoundaryAreaWithSurfaceModel m => new BoundaryAreaWithSurfaceItemViewModel(_events, _windowManager, m, this),
                BoundaryCenterByEdgesModel m => new BoundaryCenterByEdgesItemViewModel(_events, _windowManager, m, this),
                BoundaryVolumeBySurfacesModel m => new BoundaryVolumeBySurfacesItemViewModel(_events, _windowManager, m, this),
                BoundingBoxModel m => new BoundingBoxItemViewModel(_events, _windowManager, m, this),
                EdgeLengthModel m => new EdgeLengthItemViewModel(_events, _windowManager, m, this),
                SumOfConnectedEdgesModel m => new SumOfConnectedEdgesItemViewModel(_events, _windowManager, m, this),
                ProjectionAreaModel m => new ProjectionAreaItemViewModel(_events, _windowManager, m, this),
                PhysicalPropertiesModel m => new PhysicalPropertiesItemViewModel(_events, _windowManager, m, this),
                WeightDimensionModel m => new WeightDimensionItemViewModel(_events, _windowManager, m, this),
                TubeLengthModel m => new TubeLengthItemViewModel(_events, _windowManager, m, this),
                _ => null
            };

            if (item != null)
            {
                AddMarkup(item);
            }
        }
    }
}
