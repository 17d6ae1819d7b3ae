/*
 * Measures a draft angle at one picked point on a 3D surface. A single selection model captures
 * the point, its normal and how the normal was calculated. The selection model is given this
 * operator as its preview target, so it can show and hide the preview through IMarkupPreview.
 * CreateMarkup passes the selection and the operator's options to a public static factory. That
 * factory checks that every needed value is present and that the options are draft angle options
 * before it builds the model.
 */
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Angular.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using SpinFire.Graphics.Utilities;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    /// <summary>
    /// This class represents a SurfaceDraftAngle markup operator
    /// </summary>
    public partial class SurfaceDraftAngleOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>, IMarkupPreview
    {
        /// <summary>
        /// This field is declared as the general surface-item type but is created as a
        /// point-on-surface selection.
        /// </summary>
        private readonly SelectedItemOnSurfaceModel _selectedSurfacePointModel;
        /// <summary>
        /// This preview graphic is drawn into the highlighting segment. It is removed by
        /// HidePreview and disposed together with the operator.
        /// </summary>
        private readonly DraftAngleGraphicModel _planeModel;

        private bool _isDisposed;

        public SurfaceDraftAngleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "SurfaceDraftAngle";
            _selectedSurfacePointModel = new SelectedPointOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey) { MarkupPreview = this };
            _planeModel = new DraftAngleGraphicModel(HighlightingSegmentKey);
        }
        
        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedSurfacePointModel };
        }

        protected void HidePreview()
        {
            // Hiding the preview clears both the preview graphic and the 3D graphics model's
            // measurement popup.
            _planeModel.Remove();
            InteractiveCanvas.Graphics3DModel.HideMeasurementPopup();
        }

        /// <summary>
        /// The preview graphic is disposed only on explicit disposal. The flag stops a second call
        /// from disposing it, or the base, again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _planeModel.Dispose();
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// These explicit interface members forward to the class's own preview methods, which is
        /// how the selection model reaches them through MarkupPreview.
        /// </summary>
        void IMarkupPreview.ShowPreview(bool pickPointForAxisDirection)
        {
            ShowPreview(pickPointForAxisDirection);
        }
        
        void IMarkupPreview.HidePreview()
        {
            HidePreview();
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            return CreateSurfaceDraftAngleModel(InteractiveCanvas.Graphics3DModel, in initialPoint, _selectedSurfacePointModel, Options);
        }

        /// <summary>
        /// Creates <see cref="SurfaceDraftAngleModel"/> instance for the given input
        /// </summary>
        /// <param name="graphics3DModel">Instance of the Graphics3DModel</param>
        /// <param name="initialPoint">World space location used to position the markup</param>
        /// <param name="selectedSurfacePointModel">Instance of the <see cref="SelectedItemOnSurfaceModel"/></param>
        /// <param name="options">Instance of the <see cref="MarkupOperatorOptions"/></param>
        public static SurfaceDraftAngleModel CreateSurfaceDraftAngleModel(Graphics3DModel graphics3DModel, in Point3D initialPoint,
            SelectedItemOnSurfaceModel selectedSurfacePointModel, MarkupOperatorOptions options)
        {
            // The options are cast with as, so options of any other type become null and fall into
            // the error branch below.
            var draftAngleOperatorOptions = options as DraftAngleOperatorOptions;

            // The method needs the picked point, its normal, the normal calculation type and draft
            // options. If any of these is missing, the user gets an error message and no markup is
            // made.
            if (!selectedSurfacePointModel.SelectionPoint.HasValue || !selectedSurfacePointModel.Normal.HasValue ||
                draftAngleOperatorOptions == null || !selectedSurfacePointModel.NormalCalculationType.HasValue)
            {
                ErrorMessageUtilities.ShowErrorMessage(Application.Current.TryFindResource("DraftAngleCannotBeCalculatedForSurface").ToString());
                return null;
            }

            // The HPS point and vector are converted into Point3D and Vector3D. The axis direction
            // and flip setting are taken from the options.
            return SurfaceDraftAngleModel.Create(graphics3DModel, selectedSurfacePointModel.SelectionPoint.Value.ToPoint3D(),
                selectedSurfacePointModel.Normal.Value.ToVector3D(), selectedSurfacePointModel.NormalCalculationType.Value, draftAngleOperatorOptions.AxisDirection, draftAngleOperatorOptions.FlipAxis, in initialPoint);
        }

        /// <summary>
        /// Initializes operator options instance
        /// </summary>
        protected override MarkupOperatorOptions InitializeOptionsInstance()
        {
            // This is the options type that CreateSurfaceDraftAngleModel requires; any other type
            // makes that method show its error and return null.
            return new DraftAngleOperatorOptions();
        }
    }
}
