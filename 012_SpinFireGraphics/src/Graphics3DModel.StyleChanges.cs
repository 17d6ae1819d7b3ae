using System;
using System.Linq;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        // Style changes go to the item's segment state style in each view, whether the item is drawn
        // itself there or hidden behind a replacement entity.

        /// <summary>
        /// Runs the change in the view (-1: every open view). Its remove step takes away the style types
        /// whose one-value model <paramref name="isStyleSet"/> accepts. The value is carried by the change.
        /// </summary>
        private void ExecuteForHiddenReplacementEntity<T>(AssemblyItemModel assemblyItemModel, T value, Func<SegmentStateStyleModel, bool> isStyleSet,
            SegmentStyleChange styleChange, bool updateCanvas, int viewIndex)
        {
            ExecuteStyleChange(assemblyItemModel, viewIndex, provider => styleChange(provider,
                (style, layer) => provider.Apply(style, layer, new SegmentStateStyleModel()),
                (style, layer) => provider.Remove(style, layer, SegmentStateStyleModel.StyleTypesOf(isStyleSet))), updateCanvas, false);
        }

        /// <summary>Sets the value (a visibility) on the Default layer in the view (-1: every open view).</summary>
        private void ExecuteForHiddenReplacementEntity<T>(AssemblyItemModel assemblyItemModel, T value, Func<SegmentStateStyleModel, bool> isStyleSet, int viewIndex = -1)
        {
            ExecuteForHiddenReplacementEntity(assemblyItemModel, value, isStyleSet, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();
                styleApplyCondition(styleChangeProvider.SegmentStateStyle, SegmentStateStyle.Layer.Default).SetValue(value);
                styleChangeProvider.EndStyleChange();
            }, true, viewIndex);
        }

        private void ExecuteForHiddenReplacementEntity<T>(AssemblyItemModel assemblyItemModel, int viewIndex, T value, SegmentStyleChange styleChange)
        {
            ExecuteForHiddenReplacementEntity(assemblyItemModel, value, null, styleChange, true, viewIndex);
        }

        /// <summary>
        /// Sets the value (a render mode) on the Default layer into the model the apply condition gives,
        /// or, for no value, runs the remove condition.
        /// </summary>
        private void ExecuteForHiddenReplacementEntity<T>(AssemblyItemModel assemblyItemModel, int viewIndex, T value,
            Func<SegmentStateStyle, SegmentStateStyle.Layer, SegmentStateStyleModel> styleApplyCondition,
            Action<SegmentStateStyle, SegmentStateStyle.Layer> styleRemoveCondition, bool updateCanvas, bool applyStyles)
        {
            ExecuteStyleChange(assemblyItemModel, viewIndex, provider =>
            {
                provider.BeginStyleChange();
                if (IsValueSet(value))
                    provider.Apply(provider.SegmentStateStyle, SegmentStateStyle.Layer.Default,
                        styleApplyCondition(provider.SegmentStateStyle, SegmentStateStyle.Layer.Default)).SetValue(value);
                else
                    styleRemoveCondition(provider.SegmentStateStyle, SegmentStateStyle.Layer.Default);
                provider.EndStyleChange();
            }, updateCanvas, applyStyles);
        }

        /// <summary>
        /// Runs the apply change when the value is set (not null or false), else the remove change, whose
        /// remove step takes away the style types the apply change sets (found on a recording provider).
        /// </summary>
        private void ExecuteForHiddenReplacementEntity<T>(AssemblyItemModel assemblyItemModel, int viewIndex, T value,
            SegmentStyleChange applyStyleChange, SegmentStyleChange removeStyleChange, bool updateCanvas, bool applyStyles)
        {
            ExecuteStyleChange(assemblyItemModel, viewIndex, provider =>
            {
                Func<SegmentStateStyle, SegmentStateStyle.Layer, SegmentStateStyleModel> apply = (style, layer) => provider.Apply(style, layer, new SegmentStateStyleModel());
                if (IsValueSet(value))
                {
                    applyStyleChange?.Invoke(provider, apply, (style, layer) => { });
                    return;
                }

                var recorder = new SegmentStyleChangeProvider(provider.SegmentStateStyle, true);
                applyStyleChange?.Invoke(recorder, (style, layer) => recorder.Apply(style, layer, new SegmentStateStyleModel()), (style, layer) => { });
                var styleTypes = recorder.AppliedStyleTypes.ToArray();
                removeStyleChange?.Invoke(provider, apply, (style, layer) => provider.Remove(style, layer, styleTypes));
            }, updateCanvas, applyStyles);
        }

        private static bool IsValueSet<T>(T value) => value != null && !(value is bool isSet && !isSet);

        private void ExecuteStyleChange(AssemblyItemModel assemblyItemModel, int viewIndex, Action<SegmentStyleChangeProvider> styleChange, bool updateCanvas, bool applyStyles)
        {
            // An item without geometry has no segment state to style.
            if (!GetOrCreateSegmentStateModel(assemblyItemModel, out var segmentStateModel))
                return;

            var viewIndices = viewIndex == -1 ? Graphics3DViews.Where(view => view != null).Select(view => view.Index).ToArray() : new[] { viewIndex };
            foreach (var index in viewIndices)
                styleChange(new SegmentStyleChangeProvider(segmentStateModel.GetOrCreateSegmentStateStyle(index)));

            if (applyStyles)
                segmentStateModel.ApplyStyles();
            if (updateCanvas)
                UpdateCanvas();
        }
    }
}
