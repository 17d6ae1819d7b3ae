/*
 * Base for distance operators that measure from an arc's centre to a second picked item. The first
 * pick is always an arc model made in the constructor. Each subclass supplies the second pick's
 * model, its prompt key and the markup factory. The sealed overrides route the base operator's
 * selection, prompt and creation calls to those members, passing the current DistanceType.
 */
namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	using HPS;
	using SpinFire.Controls.MessageBox;
	using SpinFire.LinearAlgebra.Primitives;
	using SpinFire.UI.Graphics.Canvases;
	using SpinFire.IO.Data.Markups.Linear;
	using SpinFire.Graphics.Models.Markups;
	using SpinFire.UI.Graphics.Models.Markups.Selection;
	using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
	using SpinFire.UI.Graphics.Operators.Markups.Options;
	using SpinFire.UI.Graphics.Views;
	using SpinFire.Visualize;
	using SpinFire.Graphics;
	using SpinFire.Graphics.Utilities;
	using SpinFire.LinearAlgebra.Utilities;
	using System.Collections.Generic;
	using System.Windows;

    /// <summary>
    /// T is the selection model type for the second pick.
    /// </summary>
    internal abstract class ArcCenterToItemOperator<TInteractiveCanvas, TInteractiveView, T> : DistanceOperator<TInteractiveCanvas, TInteractiveView>
    where TInteractiveCanvas : InteractiveCanvas
    where TInteractiveView : InteractiveView
    where T : SelectedItemModel<TInteractiveCanvas, TInteractiveView>
    {
        private readonly SelectedArcModel<TInteractiveCanvas, TInteractiveView> _firstArcModel;
        /// <summary>
        /// Created on the first GetSelectedItems call rather than in the constructor, so it stays
        /// null until then.
        /// </summary>
        private T _secondModel;

        /// <summary>
        /// Called once, from GetSelectedItems, to build the second pick's model.
        /// </summary>
        protected abstract T CreateSelectedItemModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey);
        protected abstract string GetSecondEntityInformationMessageResourceKey();
        protected internal abstract MarkupModel CreateMarkup(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<TInteractiveCanvas, TInteractiveView> firstArcModel, T secondModel, DistanceType distanceType);

        /// <summary>
        /// This must run before the prompt dictionary is built. A null _secondModel there would be
        /// a null dictionary key and would throw.
        /// </summary>
        protected sealed override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            _secondModel ??= CreateSelectedItemModel(InteractiveCanvas, HighlightingSegmentKey);
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _firstArcModel, _secondModel };
        }

        /// <summary>
        /// The first pick keeps the arc model's own prompt key; only the second pick's key comes
        /// from the subclass.
        /// </summary>
        protected sealed override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _firstArcModel, _firstArcModel.InformationMessageResourceKey },
                { _secondModel, GetSecondEntityInformationMessageResourceKey() }
            };
        }

        /// <summary>
        /// The base's creation call is forwarded with the canvas, both models and the DistanceType
        /// from the distance-operator base.
        /// </summary>
        protected sealed override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            return CreateMarkup(InteractiveCanvas, in initialPoint, _firstArcModel, _secondModel, DistanceType);
        }

        /// <summary>
        /// Gives these operators their own options type in place of the default.
        /// </summary>
        protected override MarkupOperatorOptions InitializeOptionsInstance()
        {
            return new ArcCenterToItemOperatorOptions();
        }

        protected ArcCenterToItemOperator(Caliburn.Micro.IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
        {
            _firstArcModel = new SelectedArcModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
