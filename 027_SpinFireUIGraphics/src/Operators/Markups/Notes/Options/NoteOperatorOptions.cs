/*
 * Holds typed note coordinates and a reference coordinate system, and turns them into a note
 * placed through the owning NoteOperator. CreateMarkup converts X, Y and Z from the active unit to
 * the default unit and then maps the result through the modelling matrix of RelativeTo. Mouse
 * moves over the options are passed on to the operator as graphics-region positions. Subclasses
 * override CreateMarkup to drop the unit or transform steps.
 */
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Notes.Options
{
    public class NoteOperatorOptions<TInteractiveCanvas, TInteractiveView> : MarkupOperatorOptions
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly NoteOperator<TInteractiveCanvas, TInteractiveView> _noteOperator;

        protected NoteOperator<TInteractiveCanvas, TInteractiveView> NoteOperator => _noteOperator;

        public float XCoordinate { get; set; }

        public float YCoordinate { get; set; }

        public float ZCoordinate { get; set; }

        public CoordinateSystemModel RelativeTo { get; set; }

        /// <summary>
        /// Builds a new collection on every get from the model's coordinate systems, casting each
        /// entry; any non-CoordinateSystemModel entry would throw InvalidCastException.
        /// </summary>
        public BindableCollection<CoordinateSystemModel> RelativeCoordinateSystemModels
        {
            get
            {
                var bindableCollection = new BindableCollection<CoordinateSystemModel>();
                bindableCollection.AddRange(_noteOperator.InteractiveCanvas.GraphicsModel.MarkupsModel.CoordinateSystemsModel.MarkupModels
                                                                            .Select(x => (CoordinateSystemModel)x));
                return bindableCollection;
            }
        }

        /// <summary>
        /// Guard, then units, then transform: the typed values count as active-unit lengths
        /// relative to RelativeTo, so RelativeTo must not be null here.
        /// </summary>
        public virtual void CreateMarkup()
        {
            if (NoteOperator.IsMarkupDrawingActive)
            {
                return;
            }

            NoteOperator.IsMarkupDrawingActive = true;
            Point inputPoint = new Point((float)NoteOperator.InteractiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(XCoordinate),
                                         (float)NoteOperator.InteractiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(YCoordinate),
                                         (float)NoteOperator.InteractiveCanvas.GraphicsModel.ConvertLengthFromActiveToDefaultUnit(ZCoordinate));
            // The transformed point is copied into a new Point before it is handed to the
            // operator.
            Point point = new MatrixKit(RelativeTo.GetModellingMatrixElements()).Transform(inputPoint);
            NoteOperator.AddCoordinateDefinedMarkup(new Point(point.x, point.y, point.z));
        }

        /// <summary>
        /// Passes the pointer position, measured against the graphics region, to the operator so it
        /// can track the cursor.
        /// </summary>
        public override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var point = WindowsUtilities.GetPosition(NoteOperator.InteractiveCanvas.GraphicsModel.GraphicsRegion, e);
            NoteOperator.OnMouseMove(point);
        }

        public NoteOperatorOptions(NoteOperator<TInteractiveCanvas, TInteractiveView> noteOperator)
        {
            _noteOperator = noteOperator;
            // Defaults to the first coordinate system; the null-conditional gives null only when
            // the group itself is null, and at least one entry is expected otherwise.
            RelativeTo = (CoordinateSystemModel)((MarkupGroupModel)_noteOperator.InteractiveCanvas.GraphicsModel.MarkupsModel.CoordinateSystemsModel)?.MarkupModels[0];
        }
    }
}
