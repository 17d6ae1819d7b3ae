/*
 * Captures an assembly item's visibility and conditional style state when constructed, and replays
 * it later through UpdateStyleStates. The constructor reads explicit line, vertex and face
 * visibility from the item's segment and then clears that segment's visibility settings. It also
 * collects three lists, each paired with a condition rewritten by ChangeConditionValuesOnUnique:
 * non-identity modelling matrices from segment styles, "disable_cutting_sections" style segments,
 * and the three named visibility styles. UpdateStyleStates takes the last entry in each list whose
 * condition matches the current capture conditions, then applies the transform, the pushed style
 * segment and the visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra;
using Key = HPS.Key;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    /// The data structure of style settings of the <see cref="AssemblyItemModel"/> object.
    /// This structure is used for storing style settings to provide further undoing them.
    /// </summary>
    public class AssemblyItemDefaultStyleSettingsModel
    {
        /// <summary>
        /// Represents the style state to create the undo operation for it.
        /// </summary>
        public struct StyleData
        {
            /// <summary>
            /// The relevant StyleControl object.
            /// </summary>
            public readonly StyleControl StyleControl;
            
            /// <summary>
            /// The name of the associated style.
            /// </summary>
            public readonly string StyleName;

            /// <summary>
            /// Constructs the <see cref="StyleData"/> structure.
            /// </summary>
            /// <param name="styleControl">The StyleControl object.</param>
            /// <param name="styleName">The name of the style.</param>
            public StyleData(StyleControl styleControl, string styleName)
            {
                // The constructor adds one of these to the caller's list for each recorded
                // visibility style, pairing the style name with the StyleControl that holds it.
                StyleControl = styleControl;
                StyleName = styleName;
            }
        }

        private readonly AssemblyItemModel _assemblyItemModel;
        /// <summary>
        /// Null when ShowLines reported no explicit setting; the vertex and face flags follow the
        /// same rule.
        /// </summary>
        private readonly bool? _linesVisibility;
        private readonly bool? _verticesVisibility;
        private readonly bool? _facesVisibility;
        /// <summary>
        /// Entries keep the order in which ShowAllNamed returned them, and UpdateStyleStates keeps
        /// the last match, so later entries override earlier ones.
        /// </summary>
        private readonly List<KeyValuePair<string, ConditionalExpression>> _visibilityStyles;
        /// <summary>
        /// Holds only matrices that differ from MatrixKit.GetDefault(); identity matrices are
        /// dropped during construction.
        /// </summary>
        private readonly List<KeyValuePair<MatrixKit, ConditionalExpression>> _productOccurrenceMatrices;
        /// <summary>
        /// Holds only style segments named "disable_cutting_sections".
        /// </summary>
        private readonly List<KeyValuePair<SegmentKey, ConditionalExpression>> _segmentStyles;
        /// <summary>
        /// Net conditions of the item's key path, each mapped to its unique value. Stays null when
        /// the item has no named styles or ShowNetConditions returns false.
        /// </summary>
        private readonly string[] _netConditions;

        /// <summary>
        /// Updates styles for the <see cref="AssemblyItemModel"/> object according to condition values of the current view or, 
        /// if <paramref name="viewItemModel"/> is not specified or <see langword="null"/> — with the values from the CAD model data.
        /// </summary>
        /// <param name="viewItemModel">The <see cref="ViewItemModel"/> object,
        /// that contains the condition values used for updating visibility of the <see cref="AssemblyItemModel"/> object.</param>
        public void UpdateStyleStates(ViewItemModel viewItemModel = null)
        {
            // Without a view, geometry comes from the CAD model's startup data, so the same call
            // can restore either a view's state or the initial state.
            GeometryData geometryData = viewItemModel != null ? viewItemModel.GeometryData : _assemblyItemModel.CADModelItemModel.StartupGeometryData;

            bool? isVisible = null;
            MatrixKit productOccurrenceMatrix = null;
            SegmentKey segmentKey = null;

            bool isLinesVerticesFaces;
            // When all three flags are set and equal, that one value becomes whole-item
            // visibility, and all conditional lists are skipped. Example: true, true, true gives
            // isVisible = true with no matrix or segment push; true, true, null takes the else
            // branch.
            if (_linesVisibility.HasValue && _verticesVisibility.HasValue && _facesVisibility.HasValue && _linesVisibility.Value == _verticesVisibility.Value && _linesVisibility.Value == _facesVisibility.Value)
            {
                isVisible = _linesVisibility.Value;
                isLinesVerticesFaces = true;
            }
            else
            {
                isLinesVerticesFaces = false;
            }

            if (!isLinesVerticesFaces)
            {
                // Net conditions come first, then view conditions. Example: net ["a","b"] and view
                // ["c"] give ["a","b","c"].
                string[] captureConditions = null;
                if (_netConditions != null && viewItemModel != null)
                {
                    var viewCaptureConditions = viewItemModel.GetCaptureConditions();
                    captureConditions = new string[_netConditions.Length + viewCaptureConditions.Length];
                    Array.Copy(_netConditions, 0, captureConditions, 0, _netConditions.Length);
                    Array.Copy(viewCaptureConditions, 0, captureConditions, _netConditions.Length, viewCaptureConditions.Length);
                }
                else if (viewItemModel != null)
                {
                    captureConditions = viewItemModel.GetCaptureConditions();
                }
                else
                {
                    // Without a view, the net and default CAD conditions are combined, or either
                    // one is used alone if the other is missing or empty. If neither exists,
                    // captureConditions stays null and only entries with a null condition can
                    // match.
                    var cadModelCaptureConditions = _assemblyItemModel.CADModelItemModel.GetDefaultCaptureConditions();
                    if (_netConditions != null && cadModelCaptureConditions.Length != 0)
                    {
                        captureConditions = new string[_netConditions.Length + cadModelCaptureConditions.Length];
                        Array.Copy(_netConditions, 0, captureConditions, 0, _netConditions.Length);
                        Array.Copy(cadModelCaptureConditions, 0, captureConditions, _netConditions.Length, cadModelCaptureConditions.Length);
                    }
                    else if (_netConditions != null)
                    {
                        captureConditions = _netConditions;
                    }
                    else if (cadModelCaptureConditions.Length != 0)
                    {
                        captureConditions = cadModelCaptureConditions;
                    }
                }

                foreach (var visibilityData in _visibilityStyles)
                {
                    // The && terms bind tighter than ||, so a null condition always matches. Any
                    // other condition must be of a non-None type, with capture conditions present,
                    // and must satisfy MatchCondition. Later matches overwrite earlier ones, and
                    // only "sprk_view_show" yields true, so both hide names yield false.
                    if (visibilityData.Value == null || visibilityData.Value.Type() != HPS.Type.None && captureConditions != null && AssemblyItemModel.MatchCondition(visibilityData.Value, captureConditions))
                    {
                        isVisible = visibilityData.Key == "sprk_view_show";
                    }
                }

                foreach (var productOccurrenceData in _productOccurrenceMatrices)
                {
                    // Uses the same matching rule as the visibility loop; the last matching matrix
                    // wins.
                    if (productOccurrenceData.Value == null || productOccurrenceData.Value.Type() != HPS.Type.None && captureConditions != null && AssemblyItemModel.MatchCondition(productOccurrenceData.Value, captureConditions))
                    {
                        productOccurrenceMatrix = productOccurrenceData.Key;
                    }
                }

                foreach (var segmentStyleStatesData in _segmentStyles)
                {
                    if (segmentStyleStatesData.Value == null || segmentStyleStatesData.Value.Type() != HPS.Type.None && captureConditions != null && AssemblyItemModel.MatchCondition(segmentStyleStatesData.Value, captureConditions))
                    {
                        segmentKey = segmentStyleStatesData.Key;
                    }
                }
            }

            // A null or identity matrix leaves the item's transform untouched.
            if (productOccurrenceMatrix != null && productOccurrenceMatrix != MatrixKit.GetDefault())
            {
                Graphics3DModel.SetTransformStartupStateForAssemblyItem(_assemblyItemModel, geometryData, productOccurrenceMatrix);
            }

            if (segmentKey != null)
            {
                _assemblyItemModel.SegmentKey.GetStyleControl().PushSegment(segmentKey);
            }

            // Visibility is applied only when the flags were uniform or some visibility style
            // matched; otherwise the item keeps its current state.
            if (isVisible != null)
            {
                _assemblyItemModel.SetIsVisible(isVisible.Value, -1, true, true, false, geometryData, false);
            }

            if (!isLinesVerticesFaces)
            {
                // With non-uniform flags, each explicitly set flag is applied only to content
                // picked by its predicate: curves and polywires only, points only, or surfaces and
                // solids only. Unset flags are skipped.
                if (_linesVisibility != null)
                {
                    _assemblyItemModel.SetIsVisibleByCondition(_linesVisibility.Value, static a=>a.ContainsOnlyCurvesAndPolywires(), -1, true, false, false, geometryData);
                }

                if (_verticesVisibility != null)
                {
                    _assemblyItemModel.SetIsVisibleByCondition(_verticesVisibility.Value, static a => a.ContainsOnlyPoints(), -1, true, false, false, geometryData);
                }

                if (_facesVisibility != null)
                {
                    _assemblyItemModel.SetIsVisibleByCondition(_facesVisibility.Value, static a => a.ContainsOnlySurfacesAndSolids(), -1, true, false, false, geometryData);
                }
            }
        }

        /// <summary>
        /// Constructs the <see cref="AssemblyItemDefaultStyleSettingsModel"/> object.
        /// </summary>
        /// <param name="assemblyItemModel">The <see cref="AssemblyItemModel"/> object.</param>
        /// <param name="styleControlsToFlush">The list of <see cref="StyleControl"/> objects where styles were pushed.</param>
        public AssemblyItemDefaultStyleSettingsModel(AssemblyItemModel assemblyItemModel, List<StyleData> styleControlsToFlush)
        {
            _assemblyItemModel = assemblyItemModel;

            var visibilityControl = assemblyItemModel.SegmentKey.GetVisibilityControl();
            if (visibilityControl.ShowLines(out var isVisibleLines))
            {
                _linesVisibility = isVisibleLines;
            }

            if (visibilityControl.ShowVertices(out var isVisibleVertices))
            {
                _verticesVisibility = isVisibleVertices;
            }

            if (visibilityControl.ShowFaces(out var isVisibleFaces))
            {
                _facesVisibility = isVisibleFaces;
            }

            // The flags must be read before UnsetEverything clears them, because afterwards the
            // segment holds no visibility and these fields are the only record.
            visibilityControl.UnsetEverything();

            var styleControl = assemblyItemModel.SegmentKey.GetStyleControl();
            _productOccurrenceMatrices = new List<KeyValuePair<MatrixKit, ConditionalExpression>>();
            _segmentStyles = new List<KeyValuePair<SegmentKey, ConditionalExpression>>();

            // A style is recorded only when both its source segment and its conditional expression
            // can be read; others are skipped.
            styleControl.ShowAllSegment(out StyleKey[] styleKeys);
            foreach (var styleKey in styleKeys)
            {
                if (styleKey.ShowSource(out _, out var styleSegmentKey, out _) &&
                    styleKey.ShowConditionalExpression(out var conditionalExpression))
                {
                    // A style segment can land in both lists: one with a non-identity matrix that
                    // is also named "disable_cutting_sections" is added to each.
                    if (styleSegmentKey.GetModellingMatrixControl().ShowElements(out float[] elements))
                    {
                        var productOccurrenceMatrix = new MatrixKit(elements);
                        if (productOccurrenceMatrix != MatrixKit.GetDefault())
                        {
                            _productOccurrenceMatrices.Add(new KeyValuePair<MatrixKit, ConditionalExpression>(productOccurrenceMatrix, assemblyItemModel.CADModelItemModel.ChangeConditionValuesOnUnique(conditionalExpression)));
                        }
                    }

                    if (styleSegmentKey.Name() == "disable_cutting_sections")
                    {
                        _segmentStyles.Add(new KeyValuePair<SegmentKey, ConditionalExpression>(styleSegmentKey, assemblyItemModel.CADModelItemModel.ChangeConditionValuesOnUnique(conditionalExpression)));
                    }
                }
            }

            // The names and conditions come back as parallel arrays, so index i pairs each name
            // with its condition.
            styleControl.ShowAllNamed(out string[] styleNames, out ConditionalExpression[] conditionalExpressions);
            _visibilityStyles = new List<KeyValuePair<string, ConditionalExpression>>();
            for (var i = 0; i < styleNames.Length; i++)
            {
                var styleName = styleNames[i];
                // Named styles other than these three are neither recorded nor added to
                // styleControlsToFlush.
                if (styleName == "sprk_view_show" || styleName == "sprk_view_hide" || styleName == "sprk_view_attribute_hide")
                {
                    styleControlsToFlush.Add(new StyleData(styleControl, styleName));
                    _visibilityStyles.Add(new KeyValuePair<string, ConditionalExpression>(styleName, assemblyItemModel.CADModelItemModel.ChangeConditionValuesOnUnique(conditionalExpressions[i])));
                }
            }

            // Checks whether any named style exists, not just the three visibility names, before
            // reading net conditions.
            if (styleNames.Length != 0 && assemblyItemModel.GetKeyPath().ShowNetConditions(out string[] conditions))
            {
                _netConditions = conditions
                    .Select(a => assemblyItemModel.CADModelItemModel.GetUniqueCaptureConditionValue(a))
                    .ToArray();
            }
        }
    }
}
