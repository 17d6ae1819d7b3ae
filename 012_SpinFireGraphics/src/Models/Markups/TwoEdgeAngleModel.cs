/*
 * Models an angle markup between two edges on top of the three-vertex angle model. The second
 * point is the vertex where the edges meet, and its coordinates can be added to the label. Create
 * fills the data, sets the geometry scale and then calls Initialize. Toggling the coordinate flag
 * rebuilds the name before the text box is redrawn.
 */
using System.Windows;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class TwoEdgeAngleModel : ThreeVerticesAngleModel
    {
        private TwoEdgeAngleData _twoEdgeAngleData;

        public bool ShowIntersectionPointCoordinates
        {
            get => this._twoEdgeAngleData.ShowIntersectionPointCoordinates;
            set
            {
                // Assigning the current value again does nothing, so the name is not rebuilt and
                // the text box is not redrawn.
                if (this._twoEdgeAngleData.ShowIntersectionPointCoordinates != value)
                {
                    this._twoEdgeAngleData.ShowIntersectionPointCoordinates = value;
                    UpdateName();
                    RedrawTextBox();
                }
            }
        }

        #region Overridden Methods

        protected override void UpdateName()
        {
            // The inherited SecondPoint field supplies the intersection coordinates, and the flag
            // decides whether the formatter includes them.
            this.Name = MarkupUtilities.FormatAngleIntersectionPoint(this.MarkupGroupModel.GraphicsModel, this.AngularUnit,
                DisplayUnits, this.Angle, DecimalPlaces, this._threeVerticesAngleData.SecondPoint, ShowIntersectionPointCoordinates);
        }
        #endregion Overridden Methods

        #region Creation Methods
        public static TwoEdgeAngleModel Create(GraphicsModel graphicsModel, in Point3D firstPoint,
            in Point3D secondPoint, in Point3D thirdPoint, in Point3D insertPoint, bool showIntersectionPoint = false, double geometryScale = 1)
        {
            var twoEdgeAngleData = new TwoEdgeAngleData
            {
                FirstPoint = firstPoint,
                SecondPoint = secondPoint,
                ThirdPoint = thirdPoint,
                InsertPoint = insertPoint,
                ShowIntersectionPointCoordinates = showIntersectionPoint
            };
            var twoEdgeAngle = new TwoEdgeAngleModel(graphicsModel, twoEdgeAngleData);
            twoEdgeAngle.SetMarkupGeometryScale(geometryScale);
            twoEdgeAngle.Initialize();
            return twoEdgeAngle;
        }
        #endregion

        #region	Constructors
        public TwoEdgeAngleModel(GraphicsModel graphicsModel, TwoEdgeAngleData twoEdgeAngleData) : base(MarkupModel.MarkupType.TwoEdgeAngle,
            graphicsModel, twoEdgeAngleData)
        {
            this._twoEdgeAngleData = twoEdgeAngleData;
        }
        #endregion	Constructors
    }
}
