/*
 * Builds and holds the full set of interaction operators for one 2D canvas and view, and switches
 * the active one on request. The constructor wraps the stamp, picking, calibration and most markup
 * operators in GraphicsViewMarkup2DOperator instances. It keeps the inner operators in readonly
 * fields exposed by the getters, and puts the wrappers and the remaining operators into the
 * inherited RegisteredOperators set. ChangeMarkupMode looks a requested type up in that set and
 * hands the match to NextMode. The set is filled only in the constructor, so any mode change
 * relies on construction having finished.
 */
namespace SpinFire.UI.Graphics.Managers;

using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Canvases;
using CameraOperator = Operators.Camera;
using Views;
using HPS;
using MarkupOperator = Operators.Markups;
using SelectionOperator = Operators.Selection;
using TransformOperator = Operators.Transformations;

//------------------------------------------------------------------------------------------

/// <summary>
/// Manages the 2D interactions (operators) of Interactive2DView.
/// </summary>
internal class InteractiveMarkupManager : InteractionManager<Interactive2DCanvas, Interactive2DView>
{
    //------------------------------------------------------------------------------------------

    public MarkupOperator::Shapes.StampOperator StampOperator
    {
        get
        {
            // Returns the operator held inside the stamp wrapper, so callers configure the same
            // instance that runs when that wrapper is the active mode; the field is assigned once
            // in the constructor.
            return _stampOperator;
        }
    }

    public TransformOperator::TransformByHandles2DOperator TransformByHandlesOperator
    {
        get
        {
            // Unlike the wrapped operators, this one is registered directly, so the returned
            // object is itself a member of RegisteredOperators.
            return _transformByHandlesOperator;
        }
    }

    public CameraOperator::ExtendedPanOperator ExtendedPanOperator
    {
        get
        {
            // Same instance that sits unwrapped in RegisteredOperators, so a lookup of its exact
            // type in ChangeMarkupMode finds this object.
            return _extendedPanOperator;
        }
    }

    public Operators.Picking.PickEdgeWithResultOperator<Interactive2DCanvas, Interactive2DView> PickEdgeOperator
    {
        get
        {
            // Refers to the object inside the edge-picking wrapper; making it the current mode
            // means activating that wrapper, not this object.
            return _pickEdgeOperator;
        }
    }

    public Operators.Picking.PickVertexWithResultOperator<Interactive2DCanvas, Interactive2DView> PickVertexOperator
    {
        get
        {
            // Like the edge picker, this is the inner operator of a wrapper that is registered in
            // place of it.
            return _pickVertexOperator;
        }
    }

    public Operators.Calibration.EdgeCalibrationOperator<Interactive2DCanvas, Interactive2DView> EdgeCalibrationOperator
    {
        get
        {
            // Points into the edge calibration wrapper, which is added near the end of
            // RegisteredOperators.
            return _edgeCalibrationOperator;
        }
    }

    public Operators.Calibration.TwoPointCalibrationOperator<Interactive2DCanvas, Interactive2DView> TwoPointCalibrationOperator
    {
        get
        {
            // Points into the two-point calibration wrapper, registered next to the edge
            // calibration one.
            return _twoPointCalibrationOperator;
        }
    }

    public Operators.Picking.PickDrawingOperator PickDrawingOperator
    {
        get
        {
            // Inner operator of the drawing-pick wrapper; the getter does no lookup and just
            // returns the constructor-assigned reference.
            return _pickDrawingOperator;
        }
    }

    //------------------------------------------------------------------------------------------

    /// <summary>
    /// Changes the current mode to the operator specified.
    /// </summary>
    public void ChangeMarkupMode(Type operatorType, Operator.Priority priority = Operator.Priority.Default)
    {
        // IsSubclassOf is strict, so passing the MarkupOperator base type itself fails here and
        // falls to the exact-type search below. A null operatorType throws NullReferenceException
        // on this call. A type that does derive from MarkupOperator<Interactive2DCanvas,
        // Interactive2DView> is looked up by the type of the operator inside each wrapper.
        if (operatorType.IsSubclassOf(typeof(MarkupOperator::MarkupOperator<Interactive2DCanvas, Interactive2DView>)))
        {
            // Markup operators are registered only inside wrappers, so the search goes through
            // every wrapper in the set and inspects the operator it holds.
            foreach (MarkupOperator::GraphicsViewMarkup2DOperator graphicsHpsMarkupWrapper in RegisteredOperators.OfType<MarkupOperator::GraphicsViewMarkup2DOperator>())
            {
                // Exact type equality: an operator whose class merely derives from operatorType
                // does not match.
                if (graphicsHpsMarkupWrapper.MarkupOperator.GetType() == operatorType)
                {
                    // MarkupMode is recorded only on this path; the other branch leaves it at its
                    // previous value.
                    MarkupMode = operatorType;
                    // Uses Default for every markup mode, whatever priority the caller passed.
                    NextMode(graphicsHpsMarkupWrapper, Operator.Priority.Default);
                    // Returns on the first match; if no wrapper matches, the loop ends and the
                    // method returns without changing the mode or MarkupMode.
                    return;
                }
            }
        }
        else
        {
            // Every registered object is compared by exact runtime type, which finds the directly
            // registered operators such as the pan or zoom box ones. Passing
            // GraphicsViewMarkup2DOperator itself matches whichever of the many wrappers the
            // HashSet yields first, an order the set does not define.
            foreach (Operator registeredOperator in RegisteredOperators)
            {
                if (registeredOperator.GetType() == operatorType)
                {
                    // On this path the caller's priority is passed through unchanged.
                    NextMode(registeredOperator, priority);
                    // No match leaves the current mode as it was, with no error.
                    return;
                }
            }
        }
    }

    //------------------------------------------------------------------------------------------

    public InteractiveMarkupManager(IEventAggregator eventAggregator, Interactive2DCanvas canvas, Interactive2DView view) :
        base(canvas, view)
    {
        // Each wrapper is created from a type. The cast right after assumes its MarkupOperator is
        // an instance of that type and throws InvalidCastException otherwise. Keeping both the
        // wrapper and the cast inner operator lets the set hold the wrapper while the getter
        // exposes the inner object.
        MarkupOperator::GraphicsViewMarkup2DOperator stampOperatorWrapper = new MarkupOperator::GraphicsViewMarkup2DOperator(typeof(MarkupOperator::Shapes.StampOperator), eventAggregator, canvas, view);
        _stampOperator = (MarkupOperator::Shapes.StampOperator)stampOperatorWrapper.MarkupOperator;
        // These two are not wrapped, so they are created here and registered as they are.
        _transformByHandlesOperator = new TransformOperator::TransformByHandles2DOperator(canvas, view);
        _extendedPanOperator = new CameraOperator::ExtendedPanOperator(canvas, view);

        // Picking operators follow the stamp pattern: the wrapper goes into the set, the inner
        // operator into a field.
        MarkupOperator::GraphicsViewMarkup2DOperator pickVertexOperatorWrapper = new MarkupOperator::GraphicsViewMarkup2DOperator(typeof(Operators.Picking.PickVertexWithResultOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view);
        _pickVertexOperator = (Operators.Picking.PickVertexWithResultOperator<Interactive2DCanvas, Interactive2DView>)pickVertexOperatorWrapper.MarkupOperator;
        MarkupOperator::GraphicsViewMarkup2DOperator pickEdgeOperatorWrapper = new MarkupOperator::GraphicsViewMarkup2DOperator(typeof(Operators.Picking.PickEdgeWithResultOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view);
        _pickEdgeOperator = (Operators.Picking.PickEdgeWithResultOperator<Interactive2DCanvas, Interactive2DView>)pickEdgeOperatorWrapper.MarkupOperator;
        MarkupOperator::GraphicsViewMarkup2DOperator pickDrawingOperatorWrapper = new MarkupOperator::GraphicsViewMarkup2DOperator(typeof(Operators.Picking.PickDrawingOperator), eventAggregator, canvas, view);
        _pickDrawingOperator = (Operators.Picking.PickDrawingOperator)pickDrawingOperatorWrapper.MarkupOperator;

        // Calibration wrappers stay in locals until the set is built, where they are added near
        // the end.
        MarkupOperator::GraphicsViewMarkup2DOperator twoPointCalibrationOperatorWrapper = new MarkupOperator::GraphicsViewMarkup2DOperator(typeof(Operators.Calibration.TwoPointCalibrationOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view);
        _twoPointCalibrationOperator = (Operators.Calibration.TwoPointCalibrationOperator<Interactive2DCanvas, Interactive2DView>)twoPointCalibrationOperatorWrapper.MarkupOperator;
        MarkupOperator::GraphicsViewMarkup2DOperator edgeCalibrationOperatorWrapper = new MarkupOperator::GraphicsViewMarkup2DOperator(typeof(Operators.Calibration.EdgeCalibrationOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view);
        _edgeCalibrationOperator = (Operators.Calibration.EdgeCalibrationOperator<Interactive2DCanvas, Interactive2DView>)edgeCalibrationOperatorWrapper.MarkupOperator;

        // The base constructor has already run, so the inherited headlamp and fit operators listed
        // here are whatever it assigned. A HashSet stores an item once, so adding the same
        // reference twice would not create two entries. Wrappers created inline have no field and
        // are reachable only through this set, for example by ChangeMarkupMode.
        RegisteredOperators = new HashSet<Operator>()
        {
            _headlampOperator,
            _headlampUpdateOperator ,
            _extendedPanOperator,
            pickDrawingOperatorWrapper,
            pickVertexOperatorWrapper,
            pickEdgeOperatorWrapper,
            new CameraOperator::MagnifyingGlassOperator(canvas, view),
            new CameraOperator::ExtendedZoomBoxOperator(canvas, view),
            new Operators.Printing.PrintRegionOperator(canvas, view),
            new Operators.Focus.FocusOnViewOperator(eventAggregator, canvas, view),
            new SelectionOperator::ExtendedHighlight2DOperator(eventAggregator, canvas, view),
            new SelectionOperator::WindowSelect2DOperator(eventAggregator, canvas, view),
            new MarkupOperator::ClickMarkupOperator(eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Notes.Vertex3DNoteOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Notes.Edge3DNoteOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.ArcCenterCoordinatesOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.EdgeLengthOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.SumOfConnectedEdgesOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.MinimumDistanceBetweenEdgesOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.VertexToVertexOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.VertexToEdgeOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Circular.ArcDiameterOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.BoundaryCenterByEdgesOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.BoundaryAreaByEdgesOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.BoundaryAreaByVerticesOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Circular.ArcRadiusOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Angular.ThreeVerticesAngleOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Circular.CircleByThreeVerticesOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Angular.TwoEdgeAngleOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.TwoEdgeIntersectionPointOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Angular.FourVerticesAngleOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.EdgeLengthBetweenPointAndEdgeOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::SmartEdgeDimensionOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.VertexFeatureDimensionOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Linear.VertexCoordinatesOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Notes.Note2DOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Notes.Note3DOperator<Interactive2DCanvas, Interactive2DView>), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.TwoPointsLine2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.Polyline2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.ClosedPolyline2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.CurveLine2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.Rectangle2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.RoundedRectangle2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.Oval2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.RightCallout2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.LeftCallout2DOperator), eventAggregator, canvas, view),
            new MarkupOperator::GraphicsViewMarkup2DOperator (typeof (MarkupOperator::Shapes.CloudCallout2DOperator), eventAggregator, canvas, view),
            twoPointCalibrationOperatorWrapper,
            edgeCalibrationOperatorWrapper,
            _fitAllOperator,
            _fitWindowOperator,
            stampOperatorWrapper,
            _transformByHandlesOperator
        };
    }

    //------------------------------------------------------------------------------------------

    private readonly MarkupOperator::Shapes.StampOperator _stampOperator;
    /// <summary>
    /// Readonly references, assigned in the constructor, to operators that sit in
    /// RegisteredOperators either directly or inside a wrapper; they let callers reach an instance
    /// without searching the set.
    /// </summary>
    private readonly TransformOperator::TransformByHandles2DOperator _transformByHandlesOperator;
    private readonly CameraOperator::ExtendedPanOperator _extendedPanOperator;
    private readonly Operators.Picking.PickEdgeWithResultOperator<Interactive2DCanvas, Interactive2DView> _pickEdgeOperator;
    private readonly Operators.Picking.PickVertexWithResultOperator<Interactive2DCanvas, Interactive2DView> _pickVertexOperator;
    /// <summary>
    /// The two calibration fields point inside the wrappers added near the end of
    /// RegisteredOperators.
    /// </summary>
    private readonly Operators.Calibration.EdgeCalibrationOperator<Interactive2DCanvas, Interactive2DView> _edgeCalibrationOperator;
    private readonly Operators.Calibration.TwoPointCalibrationOperator<Interactive2DCanvas, Interactive2DView> _twoPointCalibrationOperator;
    /// <summary>
    /// Inner operator of the drawing-pick wrapper, stored so the getter can return it without a
    /// lookup.
    /// </summary>
    private readonly Operators.Picking.PickDrawingOperator _pickDrawingOperator;
}
