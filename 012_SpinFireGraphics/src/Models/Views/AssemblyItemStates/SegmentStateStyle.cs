/*
 * Keeps one assembly item's display overrides for one view as style entries keyed by layer and
 * style type, and applies them through the style control of a single subsegment created under the
 * model's style segment. A set method either points an entry at a shared segment from the style
 * manager, or creates a private root segment and fills it through create and modify callbacks.
 * Each set flushes the entries at or after the new key and then re-sets the whole ordered list,
 * each entry with its own condition. A per-type bitmask of layers keeps unsetting one layer from
 * flushing a segment that another layer still uses, and style changes are announced on a static
 * event buffer. UpdateParentConditions builds the view-and-parent condition at construction, and
 * Dispose releases the owned segments and deletes the subsegment.
 */
using HPS;
using SpinFire.Graphics.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Visualization;
using Style = HPS.Style;

namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    public partial class SegmentStateStyle
    {
        /// <summary>
        /// Tested with a bitwise AND against the numeric item type in UpdateParentConditions. Any
        /// shared bit makes the item take the same parent-condition path as a Part.
        /// </summary>
        private const int GeometricalTypeMask = 229484;

        /// <summary>
        /// Ordered by StyleKey.CompareTo, so every Default-layer entry comes before every
        /// Temporary-layer entry, and entries within a layer follow StyleType declaration order.
        /// ApplyDominantStyle hands this exact order to the style control.
        /// </summary>
        private readonly SortedList<StyleKey, StyleData> styleChanges = new SortedList<StyleKey, StyleData>();
        /// <summary>
        /// Maps each style type to the OR of the layers that currently hold an entry of that type.
        /// For example, Invisible set on both layers is stored as 3.
        /// </summary>
        private readonly Dictionary<StyleType, Layer> priorities = new Dictionary<StyleType, Layer>();

        /// <summary>
        /// Used only to set and clear the replacement entity for ViewIndex. Style entries never go
        /// through it.
        /// </summary>
        private readonly SegmentStateModel segmentStateTable;

        /// <summary>
        /// Style control of CommonSegmentKey, which receives every entry. Dispose sets it to null,
        /// and later set or unset calls would then fail.
        /// </summary>
        private StyleControl commonStyleControl;
        private bool isReplacementEntitySet;

        /// <summary>
        /// Static, so one buffer carries changes from every instance. Each argument holds the
        /// sending instance and the affected key.
        /// </summary>
        public static EventBuffer<StyleChangedEventArgs> StyleChanged = new EventBuffer<StyleChangedEventArgs>();

        internal SegmentStyleManager StyleManager { get; }

        public AssemblyItemModel AssemblyItemModel { get; }

        public int ViewIndex { get; }

        public ConditionalExpression CommonConditionalExpression { get; private set; }

        public SegmentKey CommonSegmentKey { get; private set; }

        /// <summary>
        /// Changed only by SetRenderMode and UnsetRendering calls on a layer other than Temporary,
        /// so Temporary previews leave it untouched.
        /// </summary>
        public RenderMode? RenderMode { get; private set; }

        /// <summary>
        /// Follows the same rule as RenderMode: only calls on a non-Temporary layer change it.
        /// </summary>
        public float? Alpha { get; private set; }

        /// <summary>
        /// True when any layer holds a style entry or a replacement entity was applied. Replacement
        /// entities are kept outside styleChanges.
        /// </summary>
        public bool IsAnythingSet => styleChanges.Count > 0 || isReplacementEntitySet;

        public bool IsReplacementEntitySet => isReplacementEntitySet;

        /// <summary>
        /// Flags values, so several layers can be combined into one bitmask in priorities. The
        /// numeric values also decide sort order, with Default (1) before Temporary (2).
        /// </summary>
        [Flags]
        public enum Layer
        {
            Default = 1,

            Temporary = 1 << 1
        }

        /// <summary>
        /// The declaration order is the sort order inside a layer, so reordering members changes
        /// the order of entries passed to the style control.
        /// </summary>
        public enum StyleType
        {
            Transform,
            Rendering,
            ReplacementEntity,
            LineColor,
            FrontColor,
            FrontColorLineLock,
            BackColor,
            Alpha,
            SectionProfileColor,
            PMIByAnnotationPlaneHighlight,
            AnnotationPlaneHighlight,
            Invisible,
            Unselectable,
            CutEdgeColor,
            ShowCutMaterial,
            HideCutMaterial
        }

        /// <summary>
        /// Composite key of layer and style type. Equality needs both fields to match, and ordering
        /// compares the layer first.
        /// </summary>
        public readonly struct StyleKey: IComparable<StyleKey>, IComparer<StyleKey>, IEquatable<StyleKey>
        {
            public readonly Layer Layer;
            public readonly StyleType StyleType;

            public static bool operator ==(in StyleKey first, in StyleKey second)
            {
                return first.Equals(second);
            }

            public static bool operator !=(in StyleKey first, in StyleKey second)
            {
                return !first.Equals(second);
            }

            public bool Equals(StyleKey styleKey)
            {
                return
                    Layer == styleKey.Layer &&
                    StyleType == styleKey.StyleType;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is StyleKey))
                    return false;

                var styleKey = (StyleKey)obj;
                return Equals(styleKey);
            }

            /// <summary>
            /// Orders by layer, then by style type. For example, (Default, Alpha) against (Default,
            /// Transform) gives 7 - 0 = 7, so Alpha sorts after Transform. (Temporary, Transform)
            /// against (Default, HideCutMaterial) gives 2 - 1 = 1, so it sorts after every Default
            /// entry.
            /// </summary>
            public int CompareTo(StyleKey other)
            {
                if (Layer != other.Layer)
                    return (int)Layer - (int)other.Layer;

                return (int)StyleType - (int)other.StyleType;
            }

            public int Compare(StyleKey x, StyleKey y)
            {
                return x.CompareTo(y);
            }

            /// <summary>
            /// Example: Layer Default (1) and StyleType Alpha (7) give 31*31 + 1 = 962, then 962*31
            /// + 7 = 29829. The unchecked block lets larger values wrap around instead of throwing.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    int hash = 31;
                    hash = hash * 31 + (int)Layer;
                    hash = hash * 31 + (int)StyleType;
                    return hash;
                }
            }

            public StyleKey(Layer layer, StyleType styleType)
            {
                Layer = layer;
                StyleType = styleType;
            }
        }

        /// <summary>
        /// One entry's target segment and its condition. WasNewSegmentCreated marks a segment
        /// created by BeginSetStyle, which this class owns and disposes when the entry is removed.
        /// Shared style-manager segments are never disposed here.
        /// </summary>
        private readonly struct StyleData
        {
            public readonly SegmentKey SegmentKey;
            public readonly bool WasNewSegmentCreated;
            public readonly ConditionalExpression ConditionalExpression;

            public StyleData(SegmentKey segmentKey, bool wasNewSegmentCreated, ConditionalExpression conditionalExpression)
            {
                SegmentKey = segmentKey;
                WasNewSegmentCreated = wasNewSegmentCreated;
                ConditionalExpression = conditionalExpression;
            }
        }

        /// <summary>
        /// Every entry is applied to a fresh subsegment of the model's style segment. The parent
        /// conditions are built immediately, so CommonConditionalExpression is valid once the
        /// constructor returns.
        /// </summary>
        public SegmentStateStyle(
            AssemblyItemModel assemblyItemModel,
            int viewIndex,
            SegmentStateModel segmentStateModel)
        {
            AssemblyItemModel = assemblyItemModel;
            ViewIndex = viewIndex;
            segmentStateTable = segmentStateModel;
            RenderMode = null;

            StyleManager = assemblyItemModel.Graphics3DModel.StyleManager;

            CommonSegmentKey = assemblyItemModel.Graphics3DModel.SegmentStyleKey.Subsegment();
            commonStyleControl = CommonSegmentKey.GetStyleControl();

            UpdateParentConditions();
        }

        /// <summary>
        /// Points the entry at an existing segment that this class does not own, so unsetting the
        /// entry never disposes that segment. SetStyleCore raises StyleChanged because silent is
        /// left false.
        /// </summary>
        private void SetStyle(in StyleKey styleKey, SegmentKey targetSegment, ConditionalExpression conditionalExpression = null)
        {
            StyleData value;
            value = new StyleData(targetSegment, false, conditionalExpression);
            SetStyleCore(styleKey, in value);
        }

        /// <summary>
        /// If the key is new, a root segment is created and registered silently, and onCreate runs
        /// once on it. If the key already exists, its segment is reused and only onModify runs.
        /// Either way, exactly one StyleChanged is raised at the end.
        /// </summary>
        private void BeginSetStyle(in StyleKey styleKey, Action<SegmentKey> onCreate, Action<SegmentKey> onModify, ConditionalExpression conditionalExpression = null)
        {
            if (!styleChanges.TryGetValue(styleKey, out StyleData value))
            {
                // The condition is stored only when the entry is first created. A repeated call
                // with a different condition keeps the old one.
                value = new StyleData(Database.CreateRootSegment(), true, conditionalExpression);
                SetStyleCore(styleKey, in value, true);

                onCreate?.Invoke(value.SegmentKey);
            }

            onModify?.Invoke(value.SegmentKey);

            StyleChanged.Invoke(new StyleChangedEventArgs(this, in styleKey));
        }

        /// <summary>
        /// ORs the key's layer into the mask for its type. For example, a mask of 1 plus Temporary
        /// becomes 3.
        /// </summary>
        private void AddPriority(in StyleKey styleKey)
        {
            if (priorities.TryGetValue(styleKey.StyleType, out var priority))
                priority |= styleKey.Layer;
            else
                priority = styleKey.Layer;

            priorities[styleKey.StyleType] = priority;
        }

        /// <summary>
        /// Clears the key's layer bit and drops the type once no layer remains. For example, 3
        /// &amp; ~2 = 1 keeps Default, and 1 &amp; ~1 = 0 removes the type.
        /// </summary>
        private void RemovePriority(in StyleKey styleKey)
        {
            if (!priorities.TryGetValue(styleKey.StyleType, out var priority))
                return;

            priority &= ~styleKey.Layer;

            if (priority == 0)
                priorities.Remove(styleKey.StyleType);
            else
                priorities[styleKey.StyleType] = priority;
        }

        /// <summary>
        /// Called after the removed layer's bit is already cleared. It reports whether another
        /// layer of the same type still has an entry pointing at the same segment, as happens when
        /// both layers use one shared style-manager segment.
        /// </summary>
        private bool HasHigherStrengthStyle(StyleType styleType, SegmentKey segmentKey)
        {
            if (!priorities.TryGetValue(styleType, out var priority) || priority == 0)
                return false;

            foreach (Layer layer in Enum.GetValues(typeof(Layer)))
            {
                if ((priority & layer) == 0)
                    continue;

                var currentStyleKey = new StyleKey(layer, styleType);

                if (styleChanges.TryGetValue(currentStyleKey, out var styleChangesValue) && styleChangesValue.SegmentKey == segmentKey)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Re-sets the style control from the full sorted list, every entry as a segment style. An
        /// entry without a condition gets a new empty ConditionalExpression. The arrays are
        /// index-aligned, and segment paths are left null.
        /// </summary>
        private void ApplyDominantStyle()
        {
            int styleChangesCount = styleChanges.Count;
            var styleTypes = new Style.Type[styleChangesCount];
            var nullSegmentPaths = new string[styleChangesCount];
            var segmentKeys = styleChanges.Select(kv => kv.Value.SegmentKey).ToArray();
            var conditionalExpressions = styleChanges.Select(kv => kv.Value.ConditionalExpression ?? new ConditionalExpression()).ToArray();

            for (var i = 0; i < styleChangesCount; i++)
                styleTypes[i] = HPS.Style.Type.Segment;

            commonStyleControl.Set(styleTypes, segmentKeys, nullSegmentPaths, conditionalExpressions);
        }

        /// <summary>
        /// Replaces any entry under the same key: the old one is removed silently, which also
        /// flushes and disposes an owned segment. The segments of every remaining entry at or after
        /// the key are flushed, the new entry is added, its layer is recorded, and the whole list
        /// is re-applied.
        /// </summary>
        private void SetStyleCore(StyleKey styleKey, in StyleData styleData, bool silent = false)
        {
            var newStyle = new StyleKey(styleKey.Layer, styleKey.StyleType);
            var newStyleData = new StyleData(
                styleData.SegmentKey,
                styleData.WasNewSegmentCreated,
                styleData.ConditionalExpression);

            UnsetStyleCore(newStyle, true, true);

            // SkipWhile works because the SortedList enumerates in key order. Every entry that
            // sorts at or after the new key has its segment flushed before ApplyDominantStyle sets
            // the full list again.
            var segmentStyleArray = styleChanges
                .SkipWhile(kv => kv.Key.CompareTo(newStyle) < 0)
                .Select(kv => kv.Value).ToList();

            foreach (var value in segmentStyleArray)
                commonStyleControl.Flush(value.SegmentKey);

            // Cannot throw on a duplicate key, because UnsetStyleCore has just removed any entry
            // with the same key.
            styleChanges.Add(newStyle, newStyleData);

            AddPriority(newStyle);

            ApplyDominantStyle();

            if (!silent)
                StyleChanged.Invoke(new StyleChangedEventArgs(this, in newStyle));
        }

        /// <summary>
        /// Does nothing when the key is absent, so unsetting twice is harmless. An owned segment is
        /// disposed even when flushStyle is false.
        /// </summary>
        private void UnsetStyleCore(in StyleKey styleKey, bool flushStyle = true, bool silent = false)
        {
            if (styleChanges.TryGetValue(styleKey, out var styleData))
            {
                styleChanges.Remove(styleKey);

                RemovePriority(styleKey);

                if (flushStyle)
                {
                    // An owned segment is always flushed. A shared segment is kept when another
                    // layer of the same type still refers to it, because flushing by segment key
                    // would also drop that layer's entry.
                    if (styleData.WasNewSegmentCreated || !HasHigherStrengthStyle(styleKey.StyleType, styleData.SegmentKey))
                        commonStyleControl.Flush(styleData.SegmentKey);
                }

                if (styleData.WasNewSegmentCreated)
                    styleData.SegmentKey.Dispose();

                if (!silent)
                    StyleChanged.Invoke(new StyleChangedEventArgs(this, in styleKey));
            }
        }

        /// <summary>
        /// Every layer points at the same shared invisibility segment, which is the case
        /// HasHigherStrengthStyle guards when one layer is unset.
        /// </summary>
        public void SetInvisible(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.Invisible);
            SetStyle(newStyle, StyleManager.SegmentInvisibility);
        }

        public void UnsetInvisible(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.Invisible);
            UnsetStyleCore(newStyle);
        }

        /// <summary>
        /// The created segment only receives a modelling matrix and no condition. A repeated call
        /// replaces the matrix on the same segment.
        /// </summary>
        public void SetTransform(MatrixKit transform, Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.Transform);
            void modify(SegmentKey segment) => segment.SetModellingMatrix(transform);
            BeginSetStyle(newStyle, null, modify);
        }

        public void UnsetTransform(bool flushStyle = true, Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.Transform);
            UnsetStyleCore(newStyle, flushStyle);
        }

        /// <summary>
        /// Always uses the Default layer. The matching Unset method takes a layer, but only the
        /// Default entry is ever created here.
        /// </summary>
        public void SetPMIByAnnotationPlaneHighlight()
        {
            var newStyle = new StyleKey(Layer.Default, StyleType.PMIByAnnotationPlaneHighlight);
            SetStyle(newStyle, StyleManager.PMIAnnotHighlight);
        }

        public void UnsetPMIByAnnotationPlaneHighlight(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.PMIByAnnotationPlaneHighlight);
            UnsetStyleCore(newStyle);
        }

        public void SetAnnotationPlaneHighlight()
        {
            var newStyle = new StyleKey(Layer.Default, StyleType.AnnotationPlaneHighlight);
            SetStyle(newStyle, StyleManager.PMIAnnotHighlight);
        }

        public void UnsetAnnotationPlaneHighlight(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.AnnotationPlaneHighlight);
            UnsetStyleCore(newStyle);
        }

        /// <summary>
        /// Sets the rendering entry to the mode's shared segment under the rendering condition. A
        /// line-colour entry is added only for HiddenLines and Pointcloud, and any other mode
        /// removes one left by an earlier call on this layer.
        /// </summary>
        public void SetRenderMode(RenderMode renderMode, Layer layer = Layer.Default)
        {
            if (layer != Layer.Temporary)
                RenderMode = renderMode;

            StyleKey newStyle;

            newStyle = new StyleKey(layer, StyleType.Rendering);
            SetStyle(newStyle, StyleManager.GetRenderModeSegment(renderMode), SegmentStyleManager.RenderingCondition);

            newStyle = new StyleKey(layer, StyleType.LineColor);

            if (renderMode == SpinFire.IO.Options.Visualization.RenderMode.HiddenLines
                || renderMode == SpinFire.IO.Options.Visualization.RenderMode.Pointcloud)
            {
                SetStyle(newStyle, StyleManager.LineColorSegment, SegmentStyleManager.LineCondition);
            }
            else
            {
                UnsetStyleCore(newStyle);
            }
        }

        /// <summary>
        /// Clears both keys that SetRenderMode can create for the layer. A missing line-colour
        /// entry is simply skipped.
        /// </summary>
        public void UnsetRendering(Layer layer = Layer.Default)
        {
            if (layer != Layer.Temporary)
                RenderMode = null;

            var newStyle = new StyleKey(layer, StyleType.Rendering);
            UnsetStyleCore(newStyle);
            newStyle = new StyleKey(layer, StyleType.LineColor);
            UnsetStyleCore(newStyle);
        }

        public void SetUnselectable(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.Unselectable);
            SetStyle(newStyle, StyleManager.UnselectableSegment);
        }

        public void UnsetUnselectable(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.Unselectable);
            UnsetStyleCore(newStyle);
        }

        /// <summary>
        /// Owned segment holding only the cut-edge colour. It uses the line condition, the same one
        /// as the render-mode line colour.
        /// </summary>
        public void SetCutEdgeColor(Color color, Layer layer = Layer.Default)
        {
            var cutEdgeColorValue = ColorUtilities.RGBAColorFromColor(color);

            void setCutEdgeColor(SegmentKey segment)
            {
                segment.GetMaterialMappingControl().SetCutEdgeColor(cutEdgeColorValue);
            }

            var newStyle = new StyleKey(layer, StyleType.CutEdgeColor);
            BeginSetStyle(newStyle, null, setCutEdgeColor, SegmentStyleManager.LineCondition);
        }

        public void UnsetCutEdgeColor(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.CutEdgeColor);
            UnsetStyleCore(newStyle);
        }

        /// <summary>
        /// Show and hide cut material are separate style types, so setting one does not remove the
        /// other.
        /// </summary>
        public void SetShowCutMaterial(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.ShowCutMaterial);
            SetStyle(newStyle, StyleManager.ShowCutMaterialSegment, SegmentStyleManager.ShowCutCondition);
        }

        public void UnsetShowCutMaterial(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.ShowCutMaterial);
            UnsetStyleCore(newStyle);
        }

        public void SetHideCutMaterial(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.HideCutMaterial);
            SetStyle(newStyle, StyleManager.HideCutMaterialSegment, SegmentStyleManager.HideCutCondition);
        }

        public void UnsetHideCutMaterial(Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.HideCutMaterial);
            UnsetStyleCore(newStyle);
        }

        /// <summary>
        /// Creates two owned segments. FrontColor sets face and vertex colours and locks those
        /// materials when created. FrontColorLineLock sets line and edge colours, adds the
        /// "FrontColor" condition and locks line and edge colours. Polyline and Polywire items use
        /// the rendering condition for both.
        /// </summary>
        public void SetFrontColor(Color frontColor, Layer layer = Layer.Default)
        {
            var frontColorValue = ColorUtilities.RGBAColorFromColor(frontColor);

            // Set the front and vertex color of the geometries.
            void setFrontColor(SegmentKey segment)
            {
                segment.GetMaterialMappingControl().SetFrontFaceColor(frontColorValue);
                segment.GetMaterialMappingControl().SetVertexColor(frontColorValue);
            }

            // Show back faces, keep edge colors uninterpolated and lock front face and vertex colors.
            void lockFallBack(SegmentKey segment)
            {
                segment.GetCullingControl().SetBackFace(false);
                segment.GetColorInterpolationControl().SetEdgeColor(false);
                segment.GetDrawingAttributeControl().SetPolygonHandedness(HPS.Drawing.Handedness.Left);
                segment.GetAttributeLockControl()
                    .SetLock(AttributeLock.Type.MaterialFrontFaceDiffuseColor)
                    .SetLock(AttributeLock.Type.MaterialVertexDiffuseColor)
                    .SetLock(AttributeLock.Type.MaterialFrontFaceMirror)
                    .SetLock(AttributeLock.Type.MaterialFrontFaceEmission)
                    .SetLock(AttributeLock.Type.MaterialFrontFaceSpecular);
            }

            // Set the line and edge color of the geometries.
            void setFrontColorLineLock(SegmentKey segment)
            {
                segment.GetMaterialMappingControl()
                    .SetLineColor(frontColorValue)
                    .SetEdgeColor(frontColorValue);

                // Called from the modify callback, so it runs again each time the front colour
                // changes on an existing entry.
                segment.GetConditionControl().AddCondition("FrontColor");
            }

            // Lock line and edge colors.
            void lockLineEdge(SegmentKey segment)
            {
                segment.GetAttributeLockControl()
                    .SetLock(AttributeLock.Type.MaterialLineColor)
                    .SetLock(AttributeLock.Type.MaterialEdgeDiffuseColor);
            }

            var newStyleFrontColor = new StyleKey(layer, StyleType.FrontColor);
            BeginSetStyle(newStyleFrontColor, lockFallBack, setFrontColor,
                AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Polyline
                || AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Polywire
                ? SegmentStyleManager.RenderingCondition : SegmentStyleManager.FaceCondition);

            var newStyleLineLock = new StyleKey(layer, StyleType.FrontColorLineLock);
            BeginSetStyle(newStyleLineLock, lockLineEdge, setFrontColorLineLock,
                AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Polyline
                || AssemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Polywire
                ? SegmentStyleManager.RenderingCondition : SegmentStyleManager.FaceLineLockCondition);
        }

        /// <summary>
        /// Removes both entries that SetFrontColor creates on the given layer.
        /// </summary>
        public void UnsetFrontColor(bool flushStyle = true, Layer layer = Layer.Default)
        {
            var newStyleFrontColor = new StyleKey(layer, StyleType.FrontColor);
            UnsetStyleCore(newStyleFrontColor, flushStyle);

            var newStyleLineLock = new StyleKey(layer, StyleType.FrontColorLineLock);
            UnsetStyleCore(newStyleLineLock, flushStyle);
        }

        /// <summary>
        /// Owned segment: created with back-face culling off and back-face materials locked, then
        /// given the back-face colour under the face condition.
        /// </summary>
        public void SetBackColor(Color backColor, Layer layer = Layer.Default)
        {
            var backColorValue = ColorUtilities.RGBAColorFromColor(backColor);

            // Set the back face color of the part
            void setBackColor(SegmentKey segment)
            {
                segment.GetMaterialMappingControl().SetBackFaceColor(backColorValue);
            }

            // Show back faces and lock the back face colors.
            void lockBackFace(SegmentKey segment)
            {
                segment.GetCullingControl().SetBackFace(false);
                segment.GetDrawingAttributeControl().SetPolygonHandedness(HPS.Drawing.Handedness.Left);
                segment.GetAttributeLockControl()
                    .SetLock(AttributeLock.Type.MaterialBackFaceDiffuseColor)
                    .SetLock(AttributeLock.Type.MaterialBackFaceMirror)
                    .SetLock(AttributeLock.Type.MaterialBackFaceEmission)
                    .SetLock(AttributeLock.Type.MaterialBackFaceSpecular);
            }

            var newStyle = new StyleKey(layer, StyleType.BackColor);
            BeginSetStyle(newStyle, lockBackFace, setBackColor, SegmentStyleManager.FaceCondition);
        }

        public void UnsetBackColor(bool flushStyle = true, Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.BackColor);
            UnsetStyleCore(newStyle, flushStyle);
        }

        /// <summary>
        /// The create callback locks face and vertex diffuse alpha once. setAlpha rewrites both
        /// values on every call.
        /// </summary>
        public void SetAlpha(float alpha, Layer layer = Layer.Default)
        {
            // Set the alpha value of the geometries.
            void setAlpha(SegmentKey segment)
            {
                segment.GetMaterialMappingControl().SetFaceAlpha(alpha);
                segment.GetMaterialMappingControl().SetVertexAlpha(alpha);
            }

            if (layer != Layer.Temporary)
                Alpha = alpha;

            var newStyle = new StyleKey(layer, StyleType.Alpha);
            BeginSetStyle(newStyle, segment =>
                {
                    segment.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialFaceDiffuseAlpha);
                    segment.GetAttributeLockControl().SetLock(AttributeLock.Type.MaterialVertexDiffuseAlpha);
                }, setAlpha, SegmentStyleManager.RenderingCondition);
        }

        public void UnsetAlpha(bool flushStyle = true, Layer layer = Layer.Default)
        {
            if (layer != Layer.Temporary)
                Alpha = null;

            var newStyle = new StyleKey(layer, StyleType.Alpha);
            UnsetStyleCore(newStyle, flushStyle);
        }

        public void SetSectionProfileColor(Color sectionProfileColor, Layer layer = Layer.Default)
        {
            var sectionProfileColorValue = ColorUtilities.RGBAColorFromColor(sectionProfileColor);

            void setSectionProfileColor(SegmentKey segment)
            {
                segment.GetMaterialMappingControl().SetCutFaceColor(sectionProfileColorValue);
            }

            var newStyle = new StyleKey(layer, StyleType.SectionProfileColor);
            BeginSetStyle(newStyle, null, setSectionProfileColor);
        }

        public void UnsetSectionProfileColor(bool flushStyle = true, Layer layer = Layer.Default)
        {
            var newStyle = new StyleKey(layer, StyleType.SectionProfileColor);
            UnsetStyleCore(newStyle, flushStyle);
        }

        /// <summary>
        /// The flag changes only when the state table reports success, so a failed set leaves the
        /// previous value in place.
        /// </summary>
        public void SetReplacementEntity(Key entityKey)
        {
            bool isSet = segmentStateTable.SetReplacementEntity(ViewIndex, entityKey);
            if (isSet)
                isReplacementEntitySet = true;
        }

        public void UnsetReplacementEntity()
        {
            bool isUnset = segmentStateTable.UnsetReplacementEntity(ViewIndex);
            if (isUnset)
                isReplacementEntitySet = false;
        }

        /// <summary>
        /// Looks only at the Default layer, so Temporary colours are never reported. Only
        /// FrontColor and BackColor read a material. Any other type leaves faceMaterial null and
        /// the visibility flag false, and the short-circuit in the final check returns null without
        /// touching the material.
        /// </summary>
        public Color? GetColor(StyleType colorType)
        {
            if (!styleChanges.TryGetValue(new StyleKey(Layer.Default, colorType), out var styleData))
                return null;

            MaterialKit faceMaterial = null;
            Material.Type materialType;
            float transparency;
            bool isFrontFaceVisible = false;

            switch (colorType)
            {
                case StyleType.FrontColor:
                    isFrontFaceVisible = styleData.SegmentKey.GetMaterialMappingControl().ShowFrontFaceMaterial(
                        out materialType,
                        out faceMaterial,
                        out transparency);

                    break;
                case StyleType.BackColor:
                    isFrontFaceVisible = styleData.SegmentKey.GetMaterialMappingControl().ShowBackFaceMaterial(
                        out materialType,
                        out faceMaterial,
                        out transparency);

                    break;
            }

            // Returns null when the material is not shown or has no diffuse colour.
            if (!isFrontFaceVisible || !faceMaterial.ShowDiffuseColor(out HPS.RGBAColor rgbaColor))
                return null;

            return ColorUtilities.ColorFromRGBAColor(rgbaColor);
        }

        /// <summary>
        /// Works on a snapshot of the keys, because UnsetStyleCore removes entries from
        /// styleChanges during the loop. Each removal raises its own StyleChanged.
        /// </summary>
        public void FlushTemporaryLayer()
        {
            var allStyles = styleChanges.Keys.ToArray();
            foreach (var style in allStyles)
            {
                if (style.Layer == Layer.Temporary)
                    UnsetStyleCore(style);
            }
        }

        /// <summary>
        /// Every null field removes the matching style on the given layer, so applying a state
        /// fully replaces that layer's transform, rendering, colours, alpha and section colour. The
        /// replacement entity is not layered and is always set or cleared.
        /// </summary>
        public void ApplyAssemblyItemState(
            AssemblyItemState assemblyItemState,
            Layer layer = Layer.Default
        )
        {
            if (assemblyItemState.TransformMatrix != null)
                SetTransform(assemblyItemState.TransformMatrix, layer);
            else
                UnsetTransform(layer: layer);

            if (assemblyItemState.RenderMode != null)
                SetRenderMode(assemblyItemState.RenderMode.Value, layer);
            else
                UnsetRendering(layer);

            if (assemblyItemState.ReplacementEntity != null)
                SetReplacementEntity(assemblyItemState.ReplacementEntity);
            else
                UnsetReplacementEntity();

            if (assemblyItemState.FrontColor != null)
                SetFrontColor(assemblyItemState.FrontColor.Value, layer);
            else
                UnsetFrontColor(layer: layer);

            if (assemblyItemState.BackColor != null)
                SetBackColor(assemblyItemState.BackColor.Value, layer);
            else
                UnsetBackColor(layer: layer);

            if (assemblyItemState.Alpha != null)
                SetAlpha(assemblyItemState.Alpha.Value, layer);
            else
                UnsetAlpha(layer: layer);

            if (assemblyItemState.SectionProfileColor != null)
                SetSectionProfileColor(assemblyItemState.SectionProfileColor.Value, layer);
            else
                UnsetSectionProfileColor(layer: layer);
        }

        /// <summary>
        /// Only an exact layer match counts, so a Temporary entry does not count when asking about
        /// Default.
        /// </summary>
        public bool IsStyleApplied(StyleType styleType, Layer layer)
        {
            return styleChanges.Keys.Any(key => key.Layer == layer && key.StyleType == styleType);
        }

        /// <summary>
        /// A second call returns at once because CommonSegmentKey is null. Owned segments are
        /// removed without flushing, since the whole common subsegment is flushed and deleted right
        /// after. Entries pointing at shared style-manager segments are left in the list and their
        /// segments are not disposed.
        /// </summary>
        public void Dispose()
        {
            if (CommonSegmentKey == null)
                return;

            if (isReplacementEntitySet)
                UnsetReplacementEntity();

            // Copied to an array because UnsetStyleCore removes entries from the list during the
            // loop.
            var allStyleChanges = styleChanges.ToArray();
            foreach (var kvp in allStyleChanges)
            {
                if (kvp.Value.WasNewSegmentCreated)
                    UnsetStyleCore(kvp.Key, false);
            }

            CommonConditionalExpression.Dispose();
            CommonConditionalExpression = null;

            commonStyleControl = null;

            CommonSegmentKey.Flush();
            CommonSegmentKey.Delete();
            CommonSegmentKey.Dispose();
            CommonSegmentKey = null;
        }

        /// <summary>
        /// Starts from the view's condition and ANDs in one identifier per parent scope. Each
        /// identifier is also added to that parent's segment, unless it is already present, so the
        /// combined expression can match. Parts and items passing the mask use their nearest
        /// ProductOccurrence ancestor, PMI uses the root's PMI segment, and a subassembly CAD model
        /// adds its parent.
        /// </summary>
        public void UpdateParentConditions()
        {
            CommonConditionalExpression =
                new ConditionalExpression(AssemblyItemModel.Graphics3DModel.ViewConditionalExpressions[ViewIndex]);

            var item = AssemblyItemModel;

            if (item.Type == AssemblyItemModel.AssemblyItemType.Part ||
                ((int)item.Type & GeometricalTypeMask) != 0)
            {
                var partParent = item.Parent;
                // Walks up until a ProductOccurrence is found, so such an ancestor must exist on
                // this path.
                while (partParent.Type != AssemblyItemModel.AssemblyItemType.ProductOccurrence)
                    partParent = partParent.Parent;

                string parentIdentifier = partParent.Id;
                var currentCond = new ConditionalExpression(parentIdentifier);

                CommonConditionalExpression = ConditionalExpression.AND(CommonConditionalExpression, currentCond);

                var conditionControl = partParent.SegmentKey.GetConditionControl();
                if (!conditionControl.ShowCondition(parentIdentifier))
                    conditionControl.AddCondition(parentIdentifier);
            }
            else if (item.Type == AssemblyItemModel.AssemblyItemType.PMI)
            {
                // The cast assumes a PMI item's parent is a RootItemModel.
                var pmiParent = (RootItemModel)item.Parent;

                string parentIdentifier = pmiParent.PMISegmentId;
                var currentCond = new ConditionalExpression(parentIdentifier);

                CommonConditionalExpression = ConditionalExpression.AND(CommonConditionalExpression, currentCond);

                var cond = pmiParent.PMISegmentKey.GetConditionControl();
                if (!cond.ShowCondition(parentIdentifier))
                    cond.AddCondition(parentIdentifier);
            }

            // This check runs after, not instead of, the checks above, so one item can AND up to
            // three identifiers onto the view condition.
            if (item.CADModelItemModel.Type == AssemblyItemModel.AssemblyItemType.SubassemblyItem)
            {
                string parentIdentifier = item.CADModelItemModel.Parent.Id;
                var currentCond = new ConditionalExpression(parentIdentifier);

                CommonConditionalExpression = ConditionalExpression.AND(CommonConditionalExpression, currentCond);

                var cond = item.CADModelItemModel.Parent.SegmentKey.GetConditionControl();
                if (!cond.ShowCondition(parentIdentifier))
                    cond.AddCondition(parentIdentifier);
            }
        }
    }
}
