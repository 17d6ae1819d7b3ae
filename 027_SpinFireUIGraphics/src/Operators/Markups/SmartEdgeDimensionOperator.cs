/*
 * Builds dimension markups that start from one picked edge. A left-click on the edge picks a
 * default measurement: arc diameter when the edge has circular or elliptical arc properties,
 * otherwise edge length. A right-click puts a context menu in slot 1 of SelectedItems instead. Its
 * resource name depends on whether the edge is an arc, a straight polyline or another curve. The
 * menu's choice comes back through SmartEdgeMeasurements, which stores the kind and, for kinds
 * that need a second pick, places a matching selection model in slot 2. ContextMenuClosed then
 * moves to that pick or draws the markup at once, and CreateMarkup passes the stored kind to the
 * static factory of the matching single-purpose operator. While the first edge is hovered,
 * ShowPreview shows a diameter, distance or length popup.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Angular;
using SpinFire.UI.Graphics.Operators.Markups.Circular;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Visualize.Utilities;
using static SpinFire.Graphics.Utilities.MarkupUtilities;

namespace SpinFire.UI.Graphics.Operators.Markups;

/// <summary>
/// Operator for creating smart edge measurements based on context-sensitive selection.
/// </summary>
/// <typeparam name="TInteractiveCanvas">Canvas type.</typeparam>
/// <typeparam name="TInteractiveView">View type.</typeparam>
public class SmartEdgeDimensionOperator<TInteractiveCanvas, TInteractiveView> : DistanceOperator<TInteractiveCanvas, TInteractiveView>, IMarkupPreview
    where TInteractiveCanvas : InteractiveCanvas
    where TInteractiveView : InteractiveView
{
    /// <summary>
    /// First pick and slot 0 of SelectedItems; it accepts any edge type and calls back into this
    /// operator's preview methods while hovering.
    /// </summary>
    private readonly SelectedArcsAndCirclesModel<TInteractiveCanvas, TInteractiveView> m_firstEdgeSelection;
    /// <summary>
    /// Placed in slot 1 only on the right-click path and cleared again on a left-click or a later
    /// right-click.
    /// </summary>
    private readonly SelectedContextMenuItemModel<TInteractiveCanvas, TInteractiveView> m_contextMenu;
    /// <summary>
    /// Chosen measurement kind; null until a left-click default or a menu choice, and cleared again
    /// on finish, activate and deactivate.
    /// </summary>
    private SmartEdgeMeasurement? m_measurement = null;
    /// <summary>
    /// Edge length before scaling, cached between preview calls; it is recomputed only when
    /// ShowPreview gets update true, so other calls reuse the last value.
    /// </summary>
    private double m_previewLength;
    /// <summary>
    /// Options used for edge-to-point and edge-to-edge distances; Options is also set back to this
    /// set after each markup and on deactivate.
    /// </summary>
    private DistanceOperatorOptions m_distanceOperatorOptions;
    /// <summary>
    /// Options swapped in by SmartEdgeMeasurements for the measurements taken from an arc center.
    /// </summary>
    private ArcCenterToItemOperatorOptions m_arcCenterToItemOperatorOptions;

    /// <summary>
    /// Creates the operator.
    /// </summary>
    /// <param name="events">Event aggregator.</param>
    /// <param name="interactiveCanvas">Interactive canvas.</param>
    public SmartEdgeDimensionOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
    {
        MeasurementDisplayNameResourceKey = "SmartEdgeDimension";
        // MarkupPreview = this sends hover previews to ShowPreview and HidePreview; AcceptsAnyEdge
        // lets arcs, straight edges and other curves all be the first pick.
        m_firstEdgeSelection = new(interactiveCanvas, HighlightingSegmentKey) { MarkupPreview = this, AcceptsAnyEdge = true };
        m_contextMenu = new(events, interactiveCanvas, this);
        IsLockToolEnabled = true;
    }

    /// <summary>
    /// The measurements that can be done from an edge.
    /// </summary>
    public enum SmartEdgeMeasurement
    {
        /// <summary>
        /// Eight of these kinds get a second-pick model in SmartEdgeMeasurements; EdgeLength,
        /// ArcDiameter, ArcRadius and ArcCenterCoordinates need only the first edge.
        /// </summary>
        EdgeLength = 0,
        EdgeToPointDistance = 1,
        EdgeToArcCenterDistance = 2,
        ArcCenterToEdgeDistance = 3,
        MinimumDistanceBetweenEdges = 4,
        TwoEdgeAngle = 5,
        TwoEdgeIntersectionPoint = 6,
        MinimumDistanceArcCenterToSurface = 7,
        ArcDiameter = 8,
        ArcRadius = 9,
        ArcCenterToArcCenter = 10,
        ArcCenterCoordinates = 11,
    }

    protected override bool UpdateInformationMessages => true;

    /// <inheritdoc />
    public override bool IsLockToolChecked => IsLockToolVisible is false || _informationPanel is null ? true : _informationPanel.IsLockToolChecked;

    /// <summary>
    /// Disposes the slot 2 model before clearing it; the null check makes extra calls harmless, so
    /// every reset path can call it.
    /// </summary>
    private void DisposeSecondSelectedItem()
    {
        if (SelectedItems[2] != null)
        {
            SelectedItems[2]!.Dispose();
            SelectedItems[2] = null;
        }
    }

    /// <summary>
    /// Three slots: the first edge, the context menu (empty until a right-click) and the second
    /// pick (empty until SmartEdgeMeasurements fills it).
    /// </summary>
    protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
    {
        return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { m_firstEdgeSelection, null, null };
    }

    /// <summary>
    /// Both option sets are created together; only the distance set is returned as the first active
    /// set, and the other waits for an arc-center measurement.
    /// </summary>
    protected override MarkupOperatorOptions InitializeOptionsInstance()
    {
        m_distanceOperatorOptions = new();
        m_arcCenterToItemOperatorOptions = new();
        return m_distanceOperatorOptions;
    }

    protected override bool OnFinish()
    {
        // Clearing the choice stops the next first-edge pick from reusing the previous
        // measurement.
        m_measurement = null;
        return base.OnFinish();
    }

    protected override void BeforeActivateNextSelectedItem()
    {
        // Only runs its logic after the first edge was picked; hasRadius covers both circular and
        // elliptical arcs.
        if (SelectedItem == m_firstEdgeSelection)
        {
            var hasRadius = m_firstEdgeSelection.CircularArcProperties is not null || m_firstEdgeSelection.EllipticalArcProperties is not null;

            // On a right-click, the context menu goes into slot 1 so it becomes the next step, and
            // any old slot 2 model is disposed because the menu choice will create a new one. The
            // method returns without setting a measurement, which comes later from
            // SmartEdgeMeasurements.
            if (LastMouseUpButtons.Right())
            {
                // The edge points are needed only for the straightness test that picks the menu
                // resource.
                m_firstEdgeSelection.GetEdgePoints(out var edgePoints);
                SelectedItems[1] = m_contextMenu;

                DisposeSecondSelectedItem();

                m_contextMenu.ResourceName = hasRadius ? "SmartArcDimensionContextMenu" :
                    EdgeTypeIs.IsStraight([.. edgePoints.ToPoint3Ds()]) ? "SmartStraightEdgeDimensionContextMenu" : "SmartEdgeDimensionContextMenu";
                return;
            }
            else
            {
                // On a left-click, no context menu step stays between the first edge and the
                // markup.
                SelectedItems[1] = null;

                // The default measurement needs no second pick, so one left from an earlier menu
                // choice is disposed as on the right-click path.
                DisposeSecondSelectedItem();

                // Doing a left-click on the same selected spot as right-click, use default smart dimension.
                m_measurement = hasRadius ? SmartEdgeMeasurement.ArcDiameter : SmartEdgeMeasurement.EdgeLength;
            }
        }
    }

    /// <summary>
    /// Returns null when no view data exists for the selected key. Otherwise it builds the markup
    /// for the stored kind. Each cast of slot 2 expects the model type SmartEdgeMeasurements
    /// created for the same kind, for example SelectedVertexModel for EdgeToPointDistance. When the
    /// kind is null, markup stays null, but the options are still reset and the refresh message is
    /// still sent.
    /// </summary>
    protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
    {
        if (!OperatorUtilities.GetSelectionGeometryViewData(m_firstEdgeSelection.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var selectionData))
            return null;

        MarkupModel? markup = null;

        switch (m_measurement)
        {
            case SmartEdgeMeasurement.EdgeLength:
                {
                    markup = EdgeLengthOperator<TInteractiveCanvas, TInteractiveView>.CreateLengthDimensionModel(InteractiveCanvas, initialPoint, m_firstEdgeSelection);
                    break;
                }
            case SmartEdgeMeasurement.EdgeToPointDistance:
                {
                    markup = VertexToEdgeOperator<TInteractiveCanvas, TInteractiveView>.CreateVertexToEdgeModel(InteractiveCanvas, initialPoint, (SelectedVertexModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!, m_firstEdgeSelection, DistanceType);
                    break;
                }
            case SmartEdgeMeasurement.EdgeToArcCenterDistance:
                {
                    // The same factory serves both directions: here the slot 2 arc comes first and
                    // the first edge second, while ArcCenterToEdgeDistance passes the first edge
                    // as the arc and the slot 2 edge as the edge.
                    markup = ArcCenterToEdgeOperator<TInteractiveCanvas, TInteractiveView>.Create(InteractiveCanvas, initialPoint, (SelectedArcsAndCirclesModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!, m_firstEdgeSelection, DistanceType);
                    break;
                }
            case SmartEdgeMeasurement.ArcCenterToEdgeDistance:
                {
                    markup = ArcCenterToEdgeOperator<TInteractiveCanvas, TInteractiveView>.Create(InteractiveCanvas, initialPoint, m_firstEdgeSelection, (SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!, DistanceType);
                    break;
                }
            case SmartEdgeMeasurement.MinimumDistanceBetweenEdges:
                {
                    markup = MinimumDistanceBetweenEdgesOperator<TInteractiveCanvas, TInteractiveView>.CreateMinimumDistanceBetweenEdgesModel(InteractiveCanvas, initialPoint, (SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!, m_firstEdgeSelection, DistanceType);
                    break;
                }
            case SmartEdgeMeasurement.TwoEdgeAngle:
                {
                    // Only the second edge is passed; the first edge's endpoints were already
                    // copied into its NeighborEdgesPoints by SmartEdgeMeasurements.
                    markup = TwoEdgeAngleOperator<TInteractiveCanvas, TInteractiveView>.CreateTwoEdgeAngleModel(InteractiveCanvas.GraphicsModel, initialPoint, (SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!);
                    break;
                }
            case SmartEdgeMeasurement.TwoEdgeIntersectionPoint:
                {
                    // Reads the first edge from slot 0, cast to SelectedEdgeModel, instead of
                    // using the field directly.
                    markup = TwoEdgeIntersectionPointOperator<TInteractiveCanvas, TInteractiveView>.CreateTwoEdgeIntersectionPointModel(InteractiveCanvas.GraphicsModel, initialPoint, (SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[0]!, (SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!);
                    break;
                }
            case SmartEdgeMeasurement.MinimumDistanceArcCenterToSurface:
                {
                    // The as casts target the 3D canvas and view types and give null on any other
                    // canvas type.
                    markup = MinimumDistanceArcCenterToSurfaceOperator.Create(InteractiveCanvas.GraphicsModel, initialPoint, SelectedItems[0] as SelectedArcsAndCirclesModel<Interactive3DCanvas, Interactive3DView>, SelectedItems[2] as SelectedPointOnSurfaceModel, DistanceType);
                    break;
                }
            case SmartEdgeMeasurement.ArcDiameter:
                {
                    markup = ArcDiameterOperator<TInteractiveCanvas, TInteractiveView>.CreateArcDimensionDiameterModel(InteractiveCanvas, initialPoint, m_firstEdgeSelection);
                    break;
                }
            case SmartEdgeMeasurement.ArcRadius:
                {
                    markup = ArcRadiusOperator<TInteractiveCanvas, TInteractiveView>.CreateArcDimensionRadiusModel(InteractiveCanvas, initialPoint, m_firstEdgeSelection);
                    break;
                }
            case SmartEdgeMeasurement.ArcCenterCoordinates:
                {
                    markup = ArcCenterCoordinatesOperator<TInteractiveCanvas, TInteractiveView>.Create(InteractiveCanvas, initialPoint, m_firstEdgeSelection);
                    break;
                }
            case SmartEdgeMeasurement.ArcCenterToArcCenter:
                {
                    markup = ArcCenterToArcCenterOperator<TInteractiveCanvas, TInteractiveView>.Create(InteractiveCanvas, initialPoint, m_firstEdgeSelection, (SelectedArcsAndCirclesModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!, DistanceType);
                    break;
                }
        }

        // SmartEdgeMeasurements may have switched to the arc-center options, so the distance
        // options come back after every markup, and the panel is told to refresh.
        Options = m_distanceOperatorOptions;
        _events.PublishOnUIThread(new UpdateMeasurementInformationPanelOptionsMessage());

        // Same selection scale that ShowPreview applies, so the markup matches the previewed
        // value.
        markup?.SetMarkupGeometryScale(selectionData.Scale, render: true);

        return markup;
    }

    /// <summary>
    /// Uses the hovered key rather than the selected key, because the preview appears before the
    /// edge is picked.
    /// </summary>
    protected void ShowPreview(bool update)
    {
        if (!OperatorUtilities.GetSelectionGeometryViewData(m_firstEdgeSelection.HighlightedKey2D, InteractiveCanvas.GraphicsModel.Type, out var selectionData))
            return;

        // The returned span is used only by the general-curve length branch.
        var circularArcSpan = m_firstEdgeSelection.GetEdgePoints(out var edgePoints);
        // Diameter popups show radius times two times scale, for example radius 5 at scale 2 shows
        // 20. The two arc checks are independent, so each set of arc properties that is present
        // gets its own popup.
        if (m_firstEdgeSelection.CircularArcProperties is not null || m_firstEdgeSelection.EllipticalArcProperties is not null)
        {
            // Normalized for preview
            if (m_firstEdgeSelection.CircularArcProperties is not null)
            {
                InteractiveCanvas.GraphicsModel.ShowCircularArcDiameterPopup(
                    m_firstEdgeSelection.CircularArcProperties!.Value.Center.ToHpsPoint() * (float)selectionData.Scale,
                    m_firstEdgeSelection.CircularArcProperties!.Value.Radius * 2 * selectionData.Scale, true);
            }
            if (m_firstEdgeSelection.EllipticalArcProperties is not null)
            {
                InteractiveCanvas.GraphicsModel.ShowEllipticalArcDiameterPopup(
                    m_firstEdgeSelection.EllipticalArcProperties!.Value.Center.ToHpsPoint() * (float)selectionData.Scale,
                    m_firstEdgeSelection.EllipticalArcProperties!.Value.MajorRadius * 2 * selectionData.Scale,
                    m_firstEdgeSelection.EllipticalArcProperties!.Value.MinorRadius * 2 * selectionData.Scale, true);
            }
        }
        else if (EdgeTypeIs.IsStraight([.. edgePoints.ToPoint3Ds()]))
        {
            // A straight edge's length is the distance from its first point to its last: (0,0,0)
            // to (3,4,0) gives 5, shown as 50 at scale 10.
            if (update)
                m_previewLength = (edgePoints[0] - edgePoints[^1]).Length();

            InteractiveCanvas.GraphicsModel.ShowDistancePopup(m_previewLength * selectionData.Scale, DistanceType.Direct);
        }
        else
        {
            // A non-straight, non-arc edge gets its length from the selected component and the arc
            // span; the out value is discarded.
            if (update)
                m_previewLength = Math3DUtilities.CalculateEdgeLengthFromComponent(m_firstEdgeSelection.SelectedComponent, edgePoints, circularArcSpan, out _);

            InteractiveCanvas.GraphicsModel.ShowLengthPopup(m_previewLength * selectionData.Scale);
        }
    }

    /// <summary>
    /// Both preview entry points share this one popup, so hiding it clears any of the diameter,
    /// distance or length popups.
    /// </summary>
    protected void HidePreview() => InteractiveCanvas.GraphicsModel.HideMeasurementPopup();

    void IMarkupPreview.ShowPreview(bool update) => ShowPreview(update);

    void IMarkupPreview.HidePreview() => HidePreview();

    /// <summary>
    /// Maps each selection step to its prompt resource key. A slot 2 entry is added only when that
    /// model exists, and its key depends on the current kind. Kinds without a second pick add
    /// nothing beyond the first two entries.
    /// </summary>
    protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string?> GetInformationMessageKeysBySelectedItemModel()
    {
        var dictionary = new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string?>
        {
            { m_firstEdgeSelection, "PickEdgeToDoEdgeMeasurementFromContextMenu" },
            { m_contextMenu, "SelectEdgeMeasurementFromContextMenu" }
        };

        if (SelectedItems[2] != null)
        {
            switch (m_measurement)
            {
                case SmartEdgeMeasurement.EdgeToPointDistance:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickPointToMeasureItsDistanceFromEdge");
                        break;
                    }
                case SmartEdgeMeasurement.EdgeToArcCenterDistance:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickArcCenterToMeasureItsDistanceFromEdge");
                        break;
                    }
                case SmartEdgeMeasurement.ArcCenterToEdgeDistance:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickEdgeToMeasureItsDistanceFromArcCenter");
                        break;
                    }
                case SmartEdgeMeasurement.ArcCenterToArcCenter:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickArcCenterToMeasureItsDistanceFromArcCenter");
                        break;
                    }
                case SmartEdgeMeasurement.MinimumDistanceBetweenEdges:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickEdgeToMeasureMinimumDistance");
                        break;
                    }
                case SmartEdgeMeasurement.TwoEdgeAngle:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickEdgeToMeasureAngle");
                        break;
                    }
                case SmartEdgeMeasurement.TwoEdgeIntersectionPoint:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickSecondCoplanarEdge");
                        break;
                    }
                case SmartEdgeMeasurement.MinimumDistanceArcCenterToSurface:
                    {
                        dictionary.Add(SelectedItems[2]!, "PickSurfaceToMeasureItsDistanceFromCenterOfArc");
                        break;
                    }
            }
        }

        return dictionary;
    }

    /// <summary>
    /// Runs after the base activation and drops any leftover second pick and choice, so each
    /// activation starts again at the first edge.
    /// </summary>
    protected override void Activate()
    {
        base.Activate();
        DisposeSecondSelectedItem();
        m_measurement = null;
    }

    /// <summary>
    /// Restores the distance options before the base deactivates, after the choice and the second
    /// pick have been dropped.
    /// </summary>
    protected override void Deactivate()
    {
        m_measurement = null;
        DisposeSecondSelectedItem();
        Options = m_distanceOperatorOptions;
        base.Deactivate();
    }

    protected override bool OnRightMouseDown(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator, HPS.MouseState mouseState)
    {
        // If the menu step is present, a new right-click removes it. Reset runs when the current
        // item is no longer the first edge. The current item is then highlighted again at the
        // mouse position before the base handles the click.
        if (SelectedItems[1] is SelectedContextMenuItemModel<TInteractiveCanvas, TInteractiveView>)
        {
            SelectedItems[1] = null;

            if (SelectedItems[0] != SelectedItem)
                Reset();

            SelectedItem!.Highlight(graphicsViewMarkupOperator.InteractiveView!, new MouseStateData((HPS.Point)mouseState.GetLocation(), mouseState.GetModifierKeys()));
        }
        return base.OnRightMouseDown(graphicsViewMarkupOperator, mouseState);
    }

    protected override void SetInformationPanel(IMeasurementInformationPanel? informationPanel)
    {
        base.SetInformationPanel(informationPanel);

        // The lock tool is checked whenever a panel is attached; with no panel, or with the lock
        // tool hidden, IsLockToolChecked reports true.
        if (_informationPanel != null)
            _informationPanel.IsLockToolChecked = true;
    }

    /// <summary>
    /// Set the measurement type.
    /// </summary>
    /// <param name="smartEdgeMeasurement">Measurement enum.</param>
    public void SmartEdgeMeasurements(SmartEdgeMeasurement? smartEdgeMeasurement)
    {
        // Stores the menu choice, then for each kind that needs a second pick sets the options,
        // publishes a panel refresh and creates the slot 2 model. TwoEdgeAngle and
        // TwoEdgeIntersectionPoint keep the current options and publish nothing. Kinds not listed
        // leave slot 2 as it is.
        m_measurement = smartEdgeMeasurement;

        switch (m_measurement)
        {
            case SmartEdgeMeasurement.EdgeToPointDistance:
                {
                    Options = m_distanceOperatorOptions;
                    _events.PublishOnUIThread(new UpdateMeasurementInformationPanelOptionsMessage());
                    SelectedItems[2] = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey);
                    break;
                }
            case SmartEdgeMeasurement.EdgeToArcCenterDistance:
            case SmartEdgeMeasurement.ArcCenterToArcCenter:
                {
                    Options = m_arcCenterToItemOperatorOptions;
                    _events.PublishOnUIThread(new UpdateMeasurementInformationPanelOptionsMessage());
                    SelectedItems[2] = new SelectedArcsAndCirclesModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey);
                    break;
                }
            case SmartEdgeMeasurement.ArcCenterToEdgeDistance:
                {
                    Options = m_arcCenterToItemOperatorOptions;
                    _events.PublishOnUIThread(new UpdateMeasurementInformationPanelOptionsMessage());
                    SelectedItems[2] = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey, false, false, false);
                    break;
                }
            case SmartEdgeMeasurement.MinimumDistanceBetweenEdges:
                {
                    Options = m_distanceOperatorOptions;
                    _events.PublishOnUIThread(new UpdateMeasurementInformationPanelOptionsMessage());
                    SelectedItems[2] = new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey, false, false, false);
                    break;
                }
            case SmartEdgeMeasurement.TwoEdgeAngle:
                {
                    // The second straight-edge model gets the first edge's first and last points
                    // as its neighbor edge points; the same setup is repeated for the intersection
                    // point below.
                    SelectedItems[2] = new SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey, isSelectAsNeighborEdge: true);
                    m_firstEdgeSelection.GetEdgePoints(out var firstEdgePoints);
                    ((SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!).NeighborEdgesPoints = new HPS.Point[2] { firstEdgePoints.First(), firstEdgePoints.Last() };
                    break;
                }
            case SmartEdgeMeasurement.TwoEdgeIntersectionPoint:
                {
                    SelectedItems[2] = new SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey, isSelectAsNeighborEdge: true);
                    m_firstEdgeSelection.GetEdgePoints(out var firstEdgePoints);
                    ((SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[2]!).NeighborEdgesPoints = new HPS.Point[2] { firstEdgePoints.First(), firstEdgePoints.Last() };
                    break;
                }
            case SmartEdgeMeasurement.MinimumDistanceArcCenterToSurface:
                {
                    Options = m_arcCenterToItemOperatorOptions;
                    _events.PublishOnUIThread(new UpdateMeasurementInformationPanelOptionsMessage());
                    // On a canvas that is not Interactive3DCanvas, the as casts leave slot 2 null,
                    // so no views get attached to it.
                    SelectedItems[2] = new SelectedPointOnSurfaceModel(InteractiveCanvas as Interactive3DCanvas, HighlightingSegmentKey) as SelectedItemModel<TInteractiveCanvas, TInteractiveView>;
                    break;
                }
        }

        // The new model is created after views were attached to the operator, so it is attached to
        // each of them here.
        if (SelectedItems[2] != null)
        {
            foreach (var view in AttachedInteractiveViews)
            {
                SelectedItems[2]!.OnViewAttached(view);
            }
        }
    }

    /// <summary>
    /// Called when the edge measurement context menu is closed.
    /// </summary>
    public void ContextMenuClosed()
    {
        // Handles the case where a choice was made; closing with no choice falls through to the
        // Reset check at the end.
        if (m_measurement.HasValue)
        {
            // Slot 0 is cast to a single-item model to ask whether the first edge is actually
            // picked.
            if (((SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>)SelectedItems[0]!).IsItemSelected is false)
            {
                // Right click without pick up of the first edge then close the contextmenu. Stay this mode.
                return;
            }

            // When no next item is activated, the markup is drawn straight away with no initial
            // point.
            if (!ActivateNextSelectedItem())
                DrawMarkup(null);
            return;
        }
        // Closing without a choice resets the sequence unless the first edge is still the current
        // item.
        if (SelectedItem != SelectedItems[0])
            Reset();
    }
}
