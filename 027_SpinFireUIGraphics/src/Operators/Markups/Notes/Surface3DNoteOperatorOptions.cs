/*
 * Coordinate-entry options for surface notes on a 3D model. CreateMarkup takes typed X, Y and Z in
 * the active unit and converts them to the default unit. It maps them through the modelling matrix
 * of the chosen coordinate system and hands the point to Surface3DNoteOperator. The list of
 * selectable coordinate systems and the default choice both come from Graphics3DModel's markups
 * model.
 */
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes
{
    public class Surface3DNoteOperatorOptions : MarkupOperatorOptions
    {
        private readonly Surface3DNoteOperator _surface3DNoteOperator;

        public float XCoordinate { get; set; }

        public float YCoordinate { get; set; }

        public float ZCoordinate { get; set; }

        public CoordinateSystemModel RelativeTo { get; set; }

        /// <summary>
        /// Rebuilt on each read, so a binding sees the model's current coordinate systems; every
        /// entry is cast and must be a CoordinateSystemModel.
        /// </summary>
        public BindableCollection<CoordinateSystemModel> RelativeCoordinateSystemModels
        {
            get
            {
                var bindableCollection = new BindableCollection<CoordinateSystemModel>();
                bindableCollection.AddRange(_surface3DNoteOperator.InteractiveCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels
                                                                                      .Select(x => (CoordinateSystemModel)x));
                return bindableCollection;
            }
        }

        /// <summary>
        /// While a drawing is active this does nothing; otherwise it sets the flag before adding,
        /// so a second call during the drawing is ignored.
        /// </summary>
        public void CreateMarkup()
        {
            if (_surface3DNoteOperator.IsMarkupDrawingActive)
            {
                return;
            }

            _surface3DNoteOperator.IsMarkupDrawingActive = true;
            Point inputPoint = new Point((float)_surface3DNoteOperator.InteractiveCanvas.Graphics3DModel.ConvertLengthFromActiveToDefaultUnit(XCoordinate),
                                         (float)_surface3DNoteOperator.InteractiveCanvas.Graphics3DModel.ConvertLengthFromActiveToDefaultUnit(YCoordinate),
                                         (float)_surface3DNoteOperator.InteractiveCanvas.Graphics3DModel.ConvertLengthFromActiveToDefaultUnit(ZCoordinate));
            // Requires RelativeTo to be set; the point is transformed out of that system's frame
            // before it is passed on.
            Point point = new MatrixKit(RelativeTo.GetModellingMatrixElements()).Transform(inputPoint);
            _surface3DNoteOperator.AddCoordinateDefinedMarkup(new Point(point.x, point.y, point.z));
        }

        public Surface3DNoteOperatorOptions(Surface3DNoteOperator surface3DNoteOperator)
        {
            _surface3DNoteOperator = surface3DNoteOperator;
            // Defaults to the first coordinate system, with no null check here, so the
            // coordinate-system group must exist and have an entry when the options are built.
            RelativeTo = (CoordinateSystemModel)_surface3DNoteOperator.InteractiveCanvas.Graphics3DModel.MarkupsModel.CoordinateSystemsModel
                       .MarkupModels[0];
        }
    }
}
