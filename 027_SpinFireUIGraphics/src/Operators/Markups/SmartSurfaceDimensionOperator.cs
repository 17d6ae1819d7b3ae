/*
 * Surface measurement operator for 3D views that starts from one picked surface point and then
 * lets the user choose what to measure from it. The pick sequence has three slots: slot 0 is the
 * surface point, slot 1 holds the context menu model after a right-click or stays null, and slot 2
 * holds a target picker whose type depends on the chosen measurement. A left-click goes straight
 * to a surface draft angle; a right-click opens a menu whose choice arrives through
 * SmartSurfaceMeasurements, which fills slot 2 and attaches it to the views. CreateMarkup then
 * dispatches on the chosen measurement, while the operator's options are swapped between
 * draft-angle and distance options to match it.
 */
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Angular;
using SpinFire.UI.Graphics.Operators.Markups.Angular.Options;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Views;
using System;
using System.Collections.Generic;

using Caliburn.Micro;
using HPS;

using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// Smart surface measurement operator
    /// </summary>
    public partial class SmartSurfaceDimensionOperator : DistanceOperator<Interactive3DCanvas, Interactive3DView>, IMarkupPreview
    {
        #region Private Fields

        /// <summary>
        /// Disposed in Dispose and removed from the scene in HidePreview.
        /// </summary>
        private readonly DraftAngleGraphicModel UpFrontPointToPointPreviewAngleGraphic;
        /// <summary>
        /// Fixed first slot of the pick sequence; it receives this operator as its IMarkupPreview
        /// so it can show and hide the preview.
        /// </summary>
        private readonly SelectedPointOnSurfaceModel initialSelectedPointOnSurfaceModel;

        /// <summary>
        /// Placed in slot 1 only when the surface point was picked with a right mouse-up;
        /// OnRightMouseDown and BeforeActivateNextSelectedItem take it out again.
        /// </summary>
        private readonly SelectedContextMenuItemModel<Interactive3DCanvas, Interactive3DView> selectedContextMenuItemModel;

        private bool disposed;

        /// <summary>
        /// Both options objects are created in InitializeOptionsInstance or adopted from Options in
        /// PopulateDraftAngleOptions, and Options is pointed at whichever matches the current
        /// measurement.
        /// </summary>
        private DraftAngleOperatorOptions draftAngleOperatorOptions;
        private DistanceOperatorOptions distanceToolOptions;
        /// <summary>
        /// Null means no measurement chosen yet; Activate, Deactivate and OnFinish clear it, and a
        /// left-click pick sets it to SurfaceDraftAngle.
        /// </summary>
        private SmartSurfaceMeasurement? _smartSurfaceMeasurement;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// In the case of <see cref="SmartSurfaceDimensionOperator"/>, Information Message will be updated when a <see cref="SelectedItemModel"/> becomes active, etc.
        /// </summary>
        protected override bool UpdateInformationMessages => true;

        public override bool IsLockToolChecked
        {
            get
            {
                // Only reads the panel when the lock tool is visible and a panel exists; in every
                // other case it reports checked, for example true while the tool is hidden.
                return IsLockToolVisible && _informationPanel != null ? _informationPanel.IsLockToolChecked : true;
            }
        }

        #endregion Public Properties

        #region Public Enums

        /// <summary>
        /// Smart surface measurement types
        /// </summary>
        public enum SmartSurfaceMeasurement
        {
            /// <summary>
            /// Coordinates of a surface point
            /// </summary>
            SurfacePointCoordinates,

            /// <summary>
            /// Distance of a surface point to point
            /// </summary>
            SurfacePointToSurfacePointDistance,

            /// <summary>
            /// Distance of surface to surface
            /// </summary>
            MinimumDistanceBetweenTwoSurfaces,

            /// <summary>
            /// Distance of surface to arc's center
            /// </summary>
            MinimumDistanceSurfaceToArcCenter,

            /// <summary>
            /// Distance of a surface point to an edge
            /// </summary>
            SurfacePointToEdgeDistance,

            /// <summary>
            /// Perpendicular draft angle of a surface point
            /// </summary>
            SurfaceDraftAngle,

            /// <summary>
            /// Angle of a surface point to point
            /// </summary>
            SurfacePointToPointAngle
        }

        #endregion Public Enums

        #region Constructors

        /// <summary>
        /// Creates a new instance of smart surface measurement operator
        /// </summary>
        /// <param name="events">An IEventAggregator instance used to subscribe or publish for events.</param>
        /// <param name="interactive3DCanvas">The <see cref="Interactive3DCanvas"/> instance draws interactive graphics in 3D space of <see cref="Interactive3DView"/></param>
        public SmartSurfaceDimensionOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            // "SmartSurfaceDimensionOperator" with "Operator" removed gives the key
            // "SmartSurfaceDimension".
            MeasurementDisplayNameResourceKey = nameof(SmartSurfaceDimensionOperator).Replace("Operator", string.Empty);

            // Create models
            initialSelectedPointOnSurfaceModel = new SelectedPointOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, false)
            {
                MarkupPreview = this
            };

            // Gets the operator itself so the menu model can hand its choice back to this
            // operator.
            selectedContextMenuItemModel = new SelectedContextMenuItemModel<Interactive3DCanvas, Interactive3DView>(events, interactive3DCanvas, this);

            UpFrontPointToPointPreviewAngleGraphic = new DraftAngleGraphicModel(HighlightingSegmentKey);

            IsLockToolEnabled = true;
        }

        /// <summary>
        /// Matches Options to the current measurement. A chosen non-draft measurement gets the
        /// distance options: the first time, an Options that already is DistanceOperatorOptions is
        /// adopted and left as is, otherwise new distance options are made; later calls just
        /// reassign the stored instance. A null measurement or SurfaceDraftAngle gets the
        /// draft-angle options: an existing DraftAngleOperatorOptions in Options is adopted,
        /// otherwise the stored field is assigned.
        /// </summary>
        private void PopulateDraftAngleOptions()
        {
            if (_smartSurfaceMeasurement != SmartSurfaceMeasurement.SurfaceDraftAngle && _smartSurfaceMeasurement != null)
            {
                if (distanceToolOptions == null)
                {
                    if (Options is DistanceOperatorOptions)
                    {
                        distanceToolOptions = (DistanceOperatorOptions)Options;
                        return;
                    }
                    else
                    {
                        distanceToolOptions = new DistanceOperatorOptions();
                    }
                }
                Options = distanceToolOptions;
            }
            else
            {
                if (draftAngleOperatorOptions == null)
                {
                    if (Options is DraftAngleOperatorOptions)
                    {
                        draftAngleOperatorOptions = (DraftAngleOperatorOptions)Options;
                    }
                    else
                    {
                        Options = draftAngleOperatorOptions;
                    }
                }
                else
                {
                    Options = draftAngleOperatorOptions;
                }
            }
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Slots 1 and 2 start empty; BeforeActivateNextSelectedItem and SmartSurfaceMeasurements
        /// fill them by index, so the array must keep exactly three entries.
        /// </summary>
        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
            {
                initialSelectedPointOnSurfaceModel,
                null,
                null
            };
        }

        protected override void SetInformationPanel(IMeasurementInformationPanel informationPanel)
        {
            base.SetInformationPanel(informationPanel);

            // A newly attached panel starts with the lock tool checked.
            if (_informationPanel != null)
            {
                _informationPanel.IsLockToolChecked = true;
            }
        }

        /// <summary>
        /// Same guard pattern as other operators: a repeat call returns early, managed resources
        /// are released only when disposing, and the base class always runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                UpFrontPointToPointPreviewAngleGraphic.Dispose();
                selectedContextMenuItemModel.Dispose();
            }

            disposed = true;

            base.Dispose(disposing);
        }


        /// <summary>
        /// Perform specific measurement before move mouse from a selected item to next selected item
        /// when 2 selected items are equal, the operation will finish
        /// </summary>
        public void SmartSurfaceMeasurements(SmartSurfaceMeasurement? smartSurfaceMeasurement)
        {
            // Stored before the switch so later CreateMarkup and information messages see the same
            // choice. SurfaceDraftAngle, SurfacePointCoordinates and null have no case, so slot 2
            // is left as it was.
            _smartSurfaceMeasurement = smartSurfaceMeasurement;
            switch (_smartSurfaceMeasurement)
            {
                case SmartSurfaceMeasurement.SurfacePointToEdgeDistance:
                    // Each target model type matches the cast that CreateMarkup applies to slot 2
                    // for the same measurement; changing one without the other makes that cast
                    // throw InvalidCastException.
                    SelectedItems[2] = new SelectedEdgeModel<Interactive3DCanvas, Interactive3DView>(InteractiveCanvas, HighlightingSegmentKey, false, false, false);
                    break;

                case SmartSurfaceMeasurement.SurfacePointToPointAngle:
                    SelectedItems[2] = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(InteractiveCanvas, HighlightingSegmentKey, true);
                    break;

                case SmartSurfaceMeasurement.SurfacePointToSurfacePointDistance:
                    SelectedItems[2] = new SelectedPointOnSurfaceModel(InteractiveCanvas, HighlightingSegmentKey, false);
                    break;

                case SmartSurfaceMeasurement.MinimumDistanceBetweenTwoSurfaces:
                    SelectedItems[2] = new SelectedNormalOnSurfaceModel(InteractiveCanvas, HighlightingSegmentKey, false);
                    break;

                case SmartSurfaceMeasurement.MinimumDistanceSurfaceToArcCenter:
                    SelectedItems[2] = new SelectedArcsAndCirclesModel<Interactive3DCanvas, Interactive3DView>(InteractiveCanvas, HighlightingSegmentKey);
                    break;
            }

            if (SelectedItems[2] != null)
            {
                // A model created after views were attached would otherwise not be hooked to them,
                // so each attached view is passed in here.
                foreach (Interactive3DView attachedInteractiveView in AttachedInteractiveViews)
                {
                    SelectedItems[2].OnViewAttached(attachedInteractiveView);
                }
            }
        }

        #region Context menu item actions

        /// <summary>
        /// With a measurement chosen, the sequence moves to its next item; when
        /// ActivateNextSelectedItem returns false the markup is drawn at once with no further pick.
        /// With nothing chosen, the pick is reset unless the active item is still the first
        /// surface-point slot.
        /// </summary>
        public void ContextMenuClosed()
        {
            if (_smartSurfaceMeasurement != null)
            {
                if (!ActivateNextSelectedItem())
                {
                    DrawMarkup(null);
                }
            }
            else
            {
                if (SelectedItem != SelectedItems[0])
                {
                    Reset();
                }
            }
        }

        #endregion Context menu item actions

        protected override bool OnFinish()
        {
            // Clears the choice so the next pick starts without a measurement type.
            _smartSurfaceMeasurement = null;
            return base.OnFinish();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        ///  A MouseMove event has sent before SelectedItem was activated, it's need to update the measurement type
        ///  </summary>
        protected override void BeforeActivateNextSelectedItem()
        {
            // Only the step away from the first surface-point pick decides between menu and draft
            // angle; later steps only update the options.
            if (SelectedItem == initialSelectedPointOnSurfaceModel)
            {
                if (LastMouseUpButtons.Right())
                {
                    // A right mouse-up inserts the menu as the next item, removes any target left
                    // in slot 2, and names the menu resource to show; the measurement type is not
                    // set on this path.
                    SelectedItems[1] = selectedContextMenuItemModel;

                    RemoveSelectionModelFromSelectedItemsWhereContext();
                    selectedContextMenuItemModel.ResourceName = "SmartSurfaceDimensionContextMenu";
                }
                else
                {
                    // With slot 1 empty, the left-click path skips the menu entirely and measures
                    // a draft angle at the picked point.
                    SelectedItems[1] = null;

                    // The draft angle needs no target, so one left from an earlier menu choice is
                    // disposed as on the right-click path.
                    RemoveSelectionModelFromSelectedItemsWhereContext();
                    _smartSurfaceMeasurement = SmartSurfaceMeasurement.SurfaceDraftAngle;
                }
            }

            // Runs on both paths, so after a right-click with no choice yet the draft-angle
            // options are selected, and after a left-click too.
            PopulateDraftAngleOptions();
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // Slot 2 is cast to the model type SmartSurfaceMeasurements created for the same
            // value. A null measurement matches no case and returns null.
            switch (_smartSurfaceMeasurement)
            {
                case SmartSurfaceMeasurement.SurfaceDraftAngle:
                    // Needs only the first surface pick plus the current Options, which hold the
                    // draft-angle options here.
                    return SurfaceDraftAngleOperator.CreateSurfaceDraftAngleModel(InteractiveCanvas.Graphics3DModel, initialPoint,
                        initialSelectedPointOnSurfaceModel, Options);
                case SmartSurfaceMeasurement.SurfacePointCoordinates:
                    return SurfacePointCoordinatesOperator.CreateSurfacePointCoordinatesModel(InteractiveCanvas.Graphics3DModel,
                        initialPoint, initialSelectedPointOnSurfaceModel);

                case SmartSurfaceMeasurement.SurfacePointToEdgeDistance:
                    return SurfacePointToEdgeOperator.CreateSurfacePointToEdgeModel(InteractiveCanvas.Graphics3DModel, initialPoint,
                        initialSelectedPointOnSurfaceModel, (SelectedEdgeModel<Interactive3DCanvas, Interactive3DView>)SelectedItems[2], DistanceType);

                case SmartSurfaceMeasurement.SurfacePointToPointAngle:
                    return SurfacePointToVertexAngleOperator.CreateSurfacePointToPointAngleModel(InteractiveCanvas.Graphics3DModel,
                        initialPoint, initialSelectedPointOnSurfaceModel, (SelectedVertexModel<Interactive3DCanvas, Interactive3DView>)SelectedItems[2]);

                case SmartSurfaceMeasurement.SurfacePointToSurfacePointDistance:
                    return SurfacePointToSurfacePointOperator.CreateSurfacePointToSurfacePointModel(InteractiveCanvas.Graphics3DModel,
                        initialPoint, initialSelectedPointOnSurfaceModel, (SelectedPointOnSurfaceModel)SelectedItems[2], DistanceType);

                case SmartSurfaceMeasurement.MinimumDistanceBetweenTwoSurfaces:
                    // Passes the shell key, selection matrix and surface item of both picks, so
                    // the minimum distance is computed between the two selected surfaces.
                    SelectedNormalOnSurfaceModel normalOnSurfaceModel = (SelectedNormalOnSurfaceModel)SelectedItems[2];
                    return MinimumDistanceBetweenTwoSurfacesOperator.CreateMinimumDistanceBetweenTwoSurfacesModel(InteractiveCanvas.Graphics3DModel,
                        initialPoint, initialSelectedPointOnSurfaceModel.SelectedShellKey, normalOnSurfaceModel.SelectedShellKey,
                        initialSelectedPointOnSurfaceModel.SelectionItemMatrix, normalOnSurfaceModel.SelectionItemMatrix,
                        initialSelectedPointOnSurfaceModel.SelectedSurfaceItemModel, normalOnSurfaceModel.SelectedSurfaceItemModel,
                        DistanceType);

                case SmartSurfaceMeasurement.MinimumDistanceSurfaceToArcCenter:
                    // Uses slot 0 through an 'as' cast, which gives null if that slot holds
                    // anything other than a SelectedPointOnSurfaceModel.
                    SelectedArcsAndCirclesModel<Interactive3DCanvas, Interactive3DView> selectedConnectionPointModel = (SelectedArcsAndCirclesModel<Interactive3DCanvas, Interactive3DView>)SelectedItems[2];
                    return MinimumDistanceArcCenterToSurfaceOperator.Create(InteractiveCanvas.Graphics3DModel,
                        initialPoint, selectedConnectionPointModel, SelectedItems[0] as SelectedPointOnSurfaceModel, DistanceType);
            }
            return null;
        }

        /// <summary>
        /// Both options objects are created up front so PopulateDraftAngleOptions can switch
        /// between them; the draft-angle options are returned first because the left-click path
        /// measures a draft angle.
        /// </summary>
        protected override MarkupOperatorOptions InitializeOptionsInstance()
        {
            draftAngleOperatorOptions = new DraftAngleOperatorOptions();
            distanceToolOptions = new DistanceOperatorOptions();

            return draftAngleOperatorOptions;
        }

        /// <summary>
        /// Removes the up-front angle graphic and hides the measurement popup shown for the
        /// preview.
        /// </summary>
        protected void HidePreview()
        {
            UpFrontPointToPointPreviewAngleGraphic.Remove();
            InteractiveCanvas.Graphics3DModel.HideMeasurementPopup();
        }

        /// <summary>
        /// Explicit interface members forward to the operator's own ShowPreview and HidePreview,
        /// which the surface-point model reaches through its MarkupPreview reference.
        /// </summary>
        void IMarkupPreview.ShowPreview(bool show)
        {
            ShowPreview(show);
        }

        void IMarkupPreview.HidePreview()
        {
            HidePreview();
        }

        /// <summary>
        /// Get resource key of information message for each third SelectedItemModel
        /// </summary>
        protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            // The first two slots always have message keys; slot 2's key is added only for
            // measurement types that have one.
            Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> dictionary = new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>()
            {
                { initialSelectedPointOnSurfaceModel, "PickSurfacePointToDoSurfaceMeasurementFromContextMenu" },
                { selectedContextMenuItemModel, "SelectSurfaceMeasurementFromContextMenu" }
            };

            // MinimumDistanceBetweenTwoSurfaces has a slot-2 model but no case here, so that model
            // gets no message key.
            if (SelectedItems[2] != null)
            {
                switch (_smartSurfaceMeasurement)
                {
                    case SmartSurfaceMeasurement.SurfacePointToSurfacePointDistance:
                        dictionary.Add(SelectedItems[2], "PickPointToMeasureItsDistanceFromSurfacePoint");
                        break;

                    case SmartSurfaceMeasurement.SurfacePointToEdgeDistance:
                        dictionary.Add(SelectedItems[2], "PickEdgeToMeasureItsDistanceFromSurfacePoint");
                        break;

                    case SmartSurfaceMeasurement.SurfacePointToPointAngle:
                        dictionary.Add(SelectedItems[2], "PickPointToMeasureItsAngleFromSurfacePoint");
                        break;

                    case SmartSurfaceMeasurement.MinimumDistanceSurfaceToArcCenter:
                        dictionary.Add(SelectedItems[2], "PickCenterOfArcToMeasureItsDistanceFromSurface");
                        break;
                }
            }
            return dictionary;
        }

        protected override void Activate()
        {
            // After the base activation, any target model left from a previous use is disposed and
            // the measurement choice is cleared, so each activation starts from the first surface
            // pick.
            base.Activate();
            RemoveSelectionModelFromSelectedItemsWhereContext();
            _smartSurfaceMeasurement = null;
        }

        protected override void Deactivate()
        {
            // The type is cleared before PopulateDraftAngleOptions, so the draft-angle branch is
            // the one taken on deactivation.
            _smartSurfaceMeasurement = null;
            PopulateDraftAngleOptions();

            // Disposes the slot-2 target before the base deactivation runs.
            RemoveSelectionModelFromSelectedItemsWhereContext();
            base.Deactivate();
        }

        /// <summary>
        /// Disposes and clears slot 2 only when it is set, so calling it twice in a row does
        /// nothing the second time.
        /// </summary>
        private void RemoveSelectionModelFromSelectedItemsWhereContext()
        {
            if (SelectedItems[2] != null)
            {
                SelectedItems[2].Dispose();
                SelectedItems[2] = null;
            }
        }

        protected override bool OnRightMouseDown(GraphicsViewMarkupOperator<Interactive3DCanvas, Interactive3DView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            // A right-click while the menu is in the sequence takes the menu out, resets the pick
            // unless the active item is still the first one, and re-highlights the current item at
            // the mouse location with the same modifier keys before the base handler runs.
            if (SelectedItems[1] is SelectedContextMenuItemModel<Interactive3DCanvas, Interactive3DView>)
            {
                SelectedItems[1] = null;
                if (SelectedItems[0] != SelectedItem)
                {
                    Reset();
                }
                SelectedItem.Highlight(graphicsViewMarkupOperator.InteractiveView, new MouseStateData(mouseState.GetLocation(), mouseState.GetModifierKeys()));
            }

            return base.OnRightMouseDown(graphicsViewMarkupOperator, mouseState);
        }

        #endregion Private Methods
    }
}
