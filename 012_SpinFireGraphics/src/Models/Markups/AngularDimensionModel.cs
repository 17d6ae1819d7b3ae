/*
 * Base for angular dimension markups, keeping the angle unit in the AngularDimensionData it shares
 * with its base class. Setting AngularUnit to a new value stores it, rebuilds the name, redraws
 * the text box and raises AngularUnitChanged, in that order.
 */
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using System;

namespace SpinFire.Graphics.Models.Markups;

public abstract class AngularDimensionModel : DimensionModel
{
    private readonly AngularDimensionData _angularDimensionData;

    public event EventHandler? AngularUnitChanged;

    public AngularUnit AngularUnit
    {
        get => _angularDimensionData.AngularUnit;
        set
        {
            // Assigning the current unit again skips the name rebuild, the redraw and the event.
            if (_angularDimensionData.AngularUnit != value)
            {
                _angularDimensionData.AngularUnit = value;
                UpdateName();
                RedrawTextBox();
                AngularUnitChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// True when this markup's unit matches the graphics model's current angular unit.
    /// </summary>
    public bool UnitsAsEnvironment => MarkupGroupModel.GraphicsModel.AngularUnit == AngularUnit;

    public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
    {
        (markupData as AngularDimensionData).Initialize(graphicsModel.AngularUnit);
        // The data first takes the environment's angular unit, and then the base sets the
        // remaining defaults; an AngularDimensionData is expected here.
        base.InitializeDefaultMarkupData(markupData, graphicsModel);
    }

    protected AngularDimensionModel(MarkupType markupType,
        GraphicsModel graphicsModel, AngularDimensionData angularDimensionData, bool canBeRelativeToCoordinateSystem = false,
        CoordinateSystemModel? relativeCoordinateSystem = null)
        : base(markupType, graphicsModel, angularDimensionData, canBeRelativeToCoordinateSystem, relativeCoordinateSystem)
    {
        _angularDimensionData = angularDimensionData;
    }
}
