/*
 * Base for distance operators: it gives them DistanceOperatorOptions as their options object and
 * picks world coordinates for every subclass.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public abstract class DistanceOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// This cast works because InitializeOptionsInstance below always creates
        /// DistanceOperatorOptions.
        /// </summary>
        protected DistanceType DistanceType => ((DistanceOperatorOptions)Options).DistanceType;

        /// <summary>
        /// Overrides the base options factory so that Options holds the distance-specific type that
        /// DistanceType reads.
        /// </summary>
        protected override MarkupOperatorOptions InitializeOptionsInstance()
            => new DistanceOperatorOptions();

        protected DistanceOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, HPS.Coordinate.Space.World)
        {
        }
    }
}
