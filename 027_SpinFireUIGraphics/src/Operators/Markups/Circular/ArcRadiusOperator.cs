/*
 * Measures the radius of a picked circular or elliptical arc and places it as a dimension markup.
 * One SelectedArcModel is made in the constructor on the base class's highlighting segment, and
 * this operator becomes its MarkupPreview so hover popups go through IMarkupPreview. The preview
 * looks up the scale for the highlighted key, and markup creation looks it up for the selected
 * key. The static factory then turns the arc properties held by the selection model into a
 * circular or elliptical ArcDimensionModel. Options is an ArcOperatorOptions that is cast back
 * each time the center-coordinate flag is needed.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics.Utilities.Circular;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Circular.Options;
using SpinFire.UI.Graphics.Properties;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using OperatorUtilities = SpinFire.Graphics.Utilities.OperatorUtilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Circular
{
    using Resources = SpinFire.UI.Graphics.Properties.Resources;

    public class ArcRadiusOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>, IMarkupPreview
       where TInteractiveCanvas : InteractiveCanvas
       where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// The single selection step; it holds the keys, arc properties, delta angle, edge points
        /// and selection point used by both the preview and markup creation.
        /// </summary>
        private readonly SelectedArcModel<TInteractiveCanvas, TInteractiveView> _selectedArcModel;

        /// <summary>
        /// One entry, so picking one arc completes the selection.
        /// </summary>
        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _selectedArcModel };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            OperatorUtilities.SelectedGeometryViewData selectedGeometryViewData;

            // The committed SelectedKey is used here, unlike the preview's highlighted key; with
            // no view data for it, null is returned and no markup is built.
            if (!OperatorUtilities.GetSelectionGeometryViewData(_selectedArcModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type,
                                                               out selectedGeometryViewData))
            {
                return null;
            }

            return CreateArcDimensionRadiusModel(InteractiveCanvas, initialPoint, _selectedArcModel,
                                                  ((ArcOperatorOptions)Options).ShowCenterPointCoordinates, selectedGeometryViewData.Scale);
        }

        /// <summary>
        /// Static and internal so other code in the assembly can build a radius dimension from a
        /// SelectedArcModel without an operator; it defaults to scale 1 with the center coordinates
        /// shown.
        /// </summary>
        internal static ArcDimensionModel CreateArcDimensionRadiusModel(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<TInteractiveCanvas, TInteractiveView> selectedArcModel, bool showCenterPointCoordinates = true, double scale = 1)
        {
            selectedArcModel.GetEdgePoints(out var edgePoints);

            // The circular branch wins when both the circular properties and a calculation type
            // exist; arc length is DeltaAngle times Radius, e.g. 0.25 on radius 8 gives 2.
            if (selectedArcModel.CircularArcProperties is { } circularArcProperties && selectedArcModel.CalculationType is { } calculationType)
            {
                return ArcDimensionModel.CreateCircularArcRadius(interactiveCanvas.GraphicsModel,
                                                                  circularArcProperties.Radius, selectedArcModel.DeltaAngle * circularArcProperties.Radius,
                                                                  circularArcProperties.Center, edgePoints.ToPoint3Ds(), initialPoint,
                                                                  selectedArcModel.SelectionPoint.ToPoint3D(), calculationType, showCenterPointCoordinates, scale);
            }

            // Elliptical arcs pass DeltaAngle unchanged with both radii, since no single radius
            // turns it into a length; with neither property set, or no calculation type, the
            // result is null.
            if (selectedArcModel.EllipticalArcProperties is { } ellipticalArcProperties && selectedArcModel.CalculationType is { } ellipticalCalculationType)
            {
                return ArcDimensionModel.CreateEllipticalArcRadius(interactiveCanvas.GraphicsModel,
                                                                  ellipticalArcProperties.MajorRadius, ellipticalArcProperties.MinorRadius,
                                                                  selectedArcModel.DeltaAngle, ellipticalArcProperties.Center, edgePoints.ToPoint3Ds(),
                                                                  initialPoint, selectedArcModel.SelectionPoint.ToPoint3D(), ellipticalCalculationType, showCenterPointCoordinates, scale);
            }

            return null;
        }

        /// <summary>
        /// Shows nothing if the highlighted key has no view data; otherwise the center and radius
        /// are scaled, so radius 5 at scale 2 is shown as 10, with no doubling as in the diameter
        /// case.
        /// </summary>
        protected void ShowPreview(bool update)
        {
            OperatorUtilities.SelectedGeometryViewData selectedGeometryViewData;

            if (!OperatorUtilities.GetSelectionGeometryViewData(_selectedArcModel.HighlightedKey2D, InteractiveCanvas.GraphicsModel.Type, out selectedGeometryViewData))
            {
                return;
            }

            // The edge points are thrown away; only the call's effect on the selection model
            // matters here.
            _selectedArcModel.GetEdgePoints(out _);

            if (_selectedArcModel.CircularArcProperties is { } arc2DProperties)
            {
                InteractiveCanvas.GraphicsModel.ShowCircularArcRadiusPopup(arc2DProperties.Center.ToHpsPoint() * (float)selectedGeometryViewData.Scale,
                                                                    arc2DProperties.Radius * selectedGeometryViewData.Scale, ((ArcOperatorOptions)Options).ShowCenterPointCoordinates);
            }

            // Not an else branch, so if both property sets were present both popups would be
            // requested one after the other.
            if (_selectedArcModel.EllipticalArcProperties is { } arc3DProperties)
            {
                InteractiveCanvas.GraphicsModel.ShowEllipticalArcRadiusPopup(arc3DProperties.Center.ToHpsPoint() * (float)selectedGeometryViewData.Scale,
                                                                     arc3DProperties.MajorRadius * selectedGeometryViewData.Scale,
                                                                     arc3DProperties.MinorRadius * selectedGeometryViewData.Scale,
                                                                     ((ArcOperatorOptions)Options).ShowCenterPointCoordinates);
            }
        }

        /// <summary>
        /// Hides whichever measurement popup the preview opened, circular or elliptical.
        /// </summary>
        protected void HidePreview()
        {
            InteractiveCanvas.GraphicsModel.HideMeasurementPopup();
        }

        /// <summary>
        /// Forwards the interface call to the protected method, which lets the selection model
        /// drive the preview while subclasses keep direct access.
        /// </summary>
        void IMarkupPreview.ShowPreview(bool update)
        {
            ShowPreview(update);
        }

        void IMarkupPreview.HidePreview()
        {
            HidePreview();
        }

        /// <summary>
        /// Gives the arc step the resource name of its pick prompt.
        /// </summary>
        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _selectedArcModel, nameof(Resources.PickCircleOrArcToMeasure) },
            };
        }

        /// <summary>
        /// The base runs first with world space and provides HighlightingSegmentKey to the
        /// selection model. Options must stay an ArcOperatorOptions, or the casts in CreateMarkup
        /// and ShowPreview throw.
        /// </summary>
        public ArcRadiusOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = nameof(Resources.ArcRadius);
            _selectedArcModel = new SelectedArcModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey)
            {
                MarkupPreview = this,
            };
            Options = new ArcOperatorOptions();
        }
    }
}
