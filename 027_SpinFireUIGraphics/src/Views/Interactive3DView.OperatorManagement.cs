/*
 * Adds more entry points that follow the view's usual pattern: copy inputs onto a parameters
 * object held by the operator manager, then begin the operator type. It also exposes mode queries
 * that read _previousDynamicMode. These report the last mode set by the view's mode methods rather
 * than asking the operators.
 */
using Operator = SpinFire.UI.Graphics.Canvases.Interactive3DCanvas;
using View = SpinFire.UI.Graphics.Views.Interactive3DView;
using SpinFire.UI.Graphics.Managers;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using HOP = HPS.Operator;

namespace SpinFire.UI.Graphics.Views
{
    public partial class Interactive3DView
    {
        internal void BeginWindowSelect(IPickOperatorEventHandler pickOperatorEventHandler, IPickWindowSelectTarget target)
        {
            // The target is stored as given, with no fallback to the handler.
            _operatorManager._windowSelect3DOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._windowSelect3DOperatorParameters.Target = target;
            _operatorManager.BeginOperator(typeof(PickWindowSelectOperator));
        }

        /// <summary>
        /// Starts the circle pick; the handler and target are stored on the shared pick-circle operator first,
        /// as for the window select.
        /// </summary>
        internal void PickCircle(IPickOperatorEventHandler pickOperatorEventHandler, IPickCircleTarget target)
        {
            _operatorManager._pickCircleOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pickCircleOperatorParameters.Target = target;
            _operatorManager.BeginOperator(typeof(PickCircleOperator));
        }

        internal void BeginPhysicalPropertiesMarkup(PhysicalProperty property,
            MarkupModel markup, PhysicalPropertiesData.PhysicalPropertiesCalculationData propertiesCalculationData, PhysicalPropertiesData.SelectedMaterial[] selectedMaterials, bool? skipOpenShells = null)
        {
            // All five values are copied onto the physical-properties parameters before the
            // operator starts at Default priority; skipOpenShells stays null unless passed.
            // CreatePhysicalPropertiesMarkup later calls CreateMarkup on this same object.
            _operatorManager._physicalPropertiesOperatorParameters.Property = property;
            _operatorManager._physicalPropertiesOperatorParameters.Markup = markup;
            _operatorManager._physicalPropertiesOperatorParameters.PhysicalPropertiesCalculationData = propertiesCalculationData;
            _operatorManager._physicalPropertiesOperatorParameters.SelectedMaterials = selectedMaterials;
            _operatorManager._physicalPropertiesOperatorParameters.SkipOpenShells = skipOpenShells;
            _operatorManager.BeginOperator(typeof(PhysicalPropertiesOperator), HOP.Priority.Default);
        }

        /// <summary>
        /// Rotate is the enum's first value, so a view whose mode was never assigned reads as
        /// rotate mode.
        /// </summary>
        public bool IsRotateMode() => _previousDynamicMode == DynamicMode.Rotate;

        public bool IsPanMode() => _previousDynamicMode == DynamicMode.Pan;

        public bool IsZoomMode() => _previousDynamicMode == DynamicMode.Zoom;

        public bool IsMoveSectionMode() => _previousDynamicMode == DynamicMode.MoveSection;

        /// <summary>
        /// Evaluated on every read by calling Left().
        /// </summary>
        public bool IsLeftSelectionTriggerMouse => SelectionTriggerMouseButtons.Left();
    }
}
