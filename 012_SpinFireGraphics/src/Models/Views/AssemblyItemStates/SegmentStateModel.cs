using System;
using System.Linq;

using HPS;

using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    /// <summary>
    /// Holds the per-view segment state styles and pushed attribute styles for one assembly item,
    /// along with the style segment they attach to.
    /// </summary>
    public partial class SegmentStateModel : IDisposable
    {
        private bool _stylesChanged = false;

        private Key _masterCommonAttributeSegment;
        private SegmentKey _masterCommonSegment;

        // Arrays indexed by fileIndex
        private StyleControl _styleControlSegmentState; // Style control at the master common segment state attributes segment
        private StyleControl _styleControlGeometryState; // Style control at the master common geometry state attributes segment
        private (Key Style, IncludeKey IncludeStyleKey)?[] _styleSegments; // Pair of segments which hold the name of the style include segment and the style name tag; for deleting and re-including

        private SegmentStateStyle[] _segmentStates; // Unique segment state model for each file/view in the Assembly

        private AssemblyItemModel _assemblyItemModel;

        private SegmentKey _styleSegmentKey; // This segment key is unique to this state model (in case the part segment is shared via occurrences)
        public SegmentKey StyleSegmentKey
        {
            get { return _styleSegmentKey; }
            private set { _styleSegmentKey = value; }
        }

        private bool _isDisposed = false;
        public bool IsDisposed
        {
            get { return _isDisposed; }
            private set { _isDisposed = value; }
        }

        /// <summary>
        /// Re-pushes all styles
        /// </summary>
        private void ReapplyStyleStack()
        {
            // The stack is cleared and rebuilt in view index order, so pushes always end up
            // ordered by index, not by when they were made.
            _styleControlGeometryState?.UnsetEverything();
            for (int i = 0; i < _styleSegments.Length; i++)
            {
                if (_styleSegments[i] != null)
                {
                    // Creates and pushes the view's segment state style if it does not exist yet,
                    // so its conditional expression is available for the push.
                    var style = GetOrCreateSegmentStateStyle(i);
                    _styleControlGeometryState?.PushSegment(style.CommonSegmentKey, style.CommonConditionalExpression);
                }
            }
        }

        private void UpdateKeys(Key mainModelKey)
        {
            _masterCommonAttributeSegment = mainModelKey;

            if (!mainModelKey.HasOwner())
            {
                _masterCommonSegment = null;
            }
            else
            {
                _masterCommonSegment = _masterCommonAttributeSegment.Owner();
            }

            // If the key is itself a segment, or has no owner, it becomes the style segment, so
            // every occurrence sharing it shares the styles. Otherwise a new subsegment of the
            // owner becomes this model's style segment, and the model key is moved one level below
            // it.
            if ((_masterCommonSegment == null) || (_masterCommonAttributeSegment.Type() == HPS.Type.SegmentKey))
            {
                // Model key is the master common/style segment
                // Occurrences will all share this segment
                StyleSegmentKey = new SegmentKey(mainModelKey);
                // Only the non-segment branch has a geometry-state style control, and
                // ReapplyStyleStack pushes onto that control.
                _styleControlGeometryState = null; // master common geometry state attributes
            }
            else
            {
                // Model key is the master common geometry segment
                // Occurrences will get their own style segment
                StyleSegmentKey = _masterCommonSegment.Subsegment();
                SegmentKey masterCommonGeometryStateAttributesKey = StyleSegmentKey.Subsegment();
                _styleControlGeometryState = masterCommonGeometryStateAttributesKey.GetStyleControl();    
                // Move model key to master common geometry state attributes key
                _masterCommonAttributeSegment.MoveTo(masterCommonGeometryStateAttributesKey);
            }

            _styleControlSegmentState = StyleSegmentKey.GetStyleControl();
        }

        /// <summary>
        /// Pushes the style onto the master common geometry state attributes segment, and each geometry model's master occurrence (if it's an occurrence, if not it will get the same one anyway)
        /// </summary>
        private void TryPushNewStyle(SegmentStateStyle masterCommonStyle)
        {
            _styleControlSegmentState.PushSegment(masterCommonStyle.CommonSegmentKey, masterCommonStyle.CommonConditionalExpression);
            
            // Push the style onto the assembly item model's associated geometry
            // NOTE: This is setting a new style for all views on all Geometry Item
            if (_assemblyItemModel.ContainsAssociatedGeometry())
            {
                foreach (GeometryItemModel geometryItemModel in _assemblyItemModel.GetOrCreateAssociatedGeometry())
                {
                    if (geometryItemModel.GetOrCreateSegmentStateModel(out var geometrySegmentStateModel))
                    {
                        // Writes to the other instance's style control;
                        // GetOrCreateSegmentStateModel may create that model first.
                        geometrySegmentStateModel._styleControlSegmentState.PushSegment(masterCommonStyle.CommonSegmentKey, masterCommonStyle.CommonConditionalExpression);
                    }
                }
            }
        }

        /// <summary>
        /// Cleans up the styles and master common attributes
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            // Graphics keys are touched only on the disposing path; the finalizer path just marks
            // the model as disposed.
            if (disposing && _masterCommonAttributeSegment != null)
            {
                // Clean up the style segments
                foreach (var segmentState in _segmentStates)
                {
                    if (segmentState != null)
                    {
                        // Each style is flushed from the style control before its segment state is
                        // disposed.
                        _styleControlSegmentState.Flush(segmentState.CommonSegmentKey);
                        segmentState.Dispose();
                    }
                }
                _assemblyItemModel = null;

                // Clean up the styles
                switch ((_masterCommonAttributeSegment.Type()))
                {
                    case (HPS.Type.None):
                    case (HPS.Type.SegmentKey):
                        // No styles to clean up for these kinds of Keys
                        break;

                    default:
                        // For EntireModel keys we need to do some clean up
                        // Move the key back to it's original place
                        _masterCommonAttributeSegment.MoveTo(_masterCommonSegment);

                        // Remove the segment
                        StyleSegmentKey.Delete();
                        StyleSegmentKey.Dispose();

                        // Clear
                        _styleControlGeometryState = null;
                        _styleSegments = null;
                        break;
                }
                _styleControlSegmentState = null;
                _segmentStates = null;
                _masterCommonSegment = null;
                StyleSegmentKey = null;
                _masterCommonAttributeSegment = null;
            }

            IsDisposed = true;
        }

        /// <summary>
        /// Tries to create a new Segment State Model if able
        /// </summary>
        /// <param name="assemblyItemModel"></param>
        /// <param name="segmentStateModel"></param>
        /// <returns></returns>
        public static bool CreateSegmentStateModel(AssemblyItemModel assemblyItemModel, out SegmentStateModel segmentStateModel)
        {
            // Do not try and create a seg state model if the part does not have geometry.
            var assemblyPartKey = assemblyItemModel.Key;
            
            // A missing key, or one of type None, means the part has no geometry. In that case the
            // out value is null and the method returns false.
            if (assemblyPartKey == null || assemblyPartKey.Type() == HPS.Type.None)
            {
                segmentStateModel = null;
                return false;
            }

            // Surface parts have their shell identities refreshed on the parent segment before the
            // model is built.
            if (assemblyItemModel.IsSurface())
            {
                assemblyItemModel.Graphics3DModel.UpdateShellIdentitiesWithoutBRepByKey(assemblyItemModel.Parent.SegmentKey);
            }

            segmentStateModel = new SegmentStateModel(assemblyItemModel, assemblyItemModel.Graphics3DModel.MaxNumberOfGraphicsViews);
            return true;
        }

        /// <summary>
        /// Checks if there is a Segment State Style at the viewIndex
        /// </summary>
        /// <param name="viewIndex"></param>
        /// <returns></returns>
        public bool SegmentStateStyleExistsAtView(int viewIndex)
        {
            return _segmentStates[viewIndex] != null;
        }

        /// <summary>
        /// Attempts to get the Segment State Style at the view index
        /// </summary>
        /// <param name="viewIndex"></param>
        /// <param name="segmentStateStyle"></param>
        /// <returns></returns>
        public bool TryGetSegmentStateStyle(int viewIndex, out SegmentStateStyle segmentStateStyle)
        {
            segmentStateStyle = _segmentStates[viewIndex];
            return segmentStateStyle != null;
        }

        /// <summary>
        /// Gets or creates a new segment state style
        /// </summary>
        /// <param name="viewIndex"></param>
        /// <returns></returns>
        public SegmentStateStyle GetOrCreateSegmentStateStyle(int viewIndex)
        {
            var state = _segmentStates[viewIndex];
            if (state == null)
            {
                state = new SegmentStateStyle(_assemblyItemModel, viewIndex, this);
                _segmentStates[viewIndex] = state;
                TryPushNewStyle(state);
            }

            return state;
        }

        /// <summary>
        /// Removes the segment state style at the view index
        /// </summary>
        /// <param name="viewIndex"></param>
        /// <summary>Draws the item in the given view as the state says.</summary>
        public void ApplyAssemblyItemState(AssemblyItemState assemblyItemState, int viewIndex)
        {
            GetOrCreateSegmentStateStyle(viewIndex).ApplyAssemblyItemState(assemblyItemState);
        }

        public void RemoveSegmentStateStyle(int viewIndex)
        {
            var state = _segmentStates[viewIndex];
            if (state?.CommonSegmentKey != null)
            {
                // Remove the style from associated geometry
                if (_assemblyItemModel.ContainsAssociatedGeometry())
                {
                    foreach (var geometryItemModel in _assemblyItemModel.GetOrCreateAssociatedGeometry())
                    {
                        // SegmentStateModelExists is checked first so that removing a style never
                        // creates a new state model on associated geometry.
                        if (geometryItemModel.SegmentStateModelExists() && geometryItemModel.GetOrCreateSegmentStateModel(out var geometrySegmentStateModel))
                        {

                            geometrySegmentStateModel._styleControlSegmentState.Flush(state.CommonSegmentKey);
                        }
                    }
                }

                _styleControlSegmentState.Flush(state.CommonSegmentKey);
                state.Dispose();
            }

            // The slot is cleared even when nothing was stored, so repeating the call leaves it
            // empty.
            _segmentStates[viewIndex] = null;
        }

        /// <summary>
        /// Sets the style attributes
        /// </summary>
        /// <param name="viewIndex"></param>
        /// <param name="attrKey"></param>
        /// <param name="attrStyleSegment"></param>
        private void TrySetStyle(int viewIndex, Key attrKey, SegmentKey attrStyleSegment)
        {
            var state = GetOrCreateSegmentStateStyle(viewIndex);
            // The attributes segment is included under the style segment, conditioned on this
            // view's expression.
            var styleInclude = StyleSegmentKey.IncludeSegment(attrStyleSegment, state.CommonConditionalExpression);
            
            // The include key is kept so it can be deleted later. The attributes key is kept so an
            // unchanged style can be detected.
            _styleSegments[viewIndex] = (attrKey, styleInclude);
        }
        
        internal bool TryPushStyle(int viewIndex, Key attributesKey)
        {
            var attributesSegment = attributesKey.Owner();

            var existingStyle = _styleSegments[viewIndex];
            if (existingStyle != null)
            {
                // The same attributes key is already included for this view, so nothing needs
                // re-including.
                if (existingStyle.Value.Style == attributesKey)
                {
                    // no change
                    return false;
                }

                // re-push needed
                existingStyle.Value.IncludeStyleKey.Delete();
                existingStyle.Value.IncludeStyleKey.Dispose();
            }

            TrySetStyle(viewIndex, attributesKey, attributesSegment);

            // Replacing a view's existing style only swaps the include and returns false. The
            // stack is re-pushed, and true returned, only when the view had no style before.
            if (existingStyle == null)
            {
                ReapplyStyleStack();
                return true;
            }

            return false;
        }

        internal bool PopStyle(int viewIndex)
        {
            var referenceKey = _styleSegments[viewIndex];
            bool result = false;
            if (referenceKey != null)
            {
                referenceKey.Value.IncludeStyleKey.Delete();
                referenceKey.Value.IncludeStyleKey.Dispose();
                _styleSegments[viewIndex] = null;

                ReapplyStyleStack();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Gets the attributes segment at the view index
        /// </summary>
        /// <param name="viewIndex"></param>
        /// <returns></returns>
        internal Key GetCurrentStyle(int viewIndex)
        {
            var styleReference = _styleSegments[viewIndex];
            if (styleReference == null)
            {
                // With no style pushed for the view, the model's own attributes segment is the
                // current one.
                return _masterCommonAttributeSegment;
            }
            return styleReference.Value.Style;
        }

        /// <summary>
        /// Invalidates the styles causing a reload of the (possibly) new style
        /// </summary>
        public void InvalidateStyles()
        {
            _stylesChanged = true;
        }

        /// <summary>
        /// Reloads the assembly item model's key
        /// </summary>
        public void ReloadKey()
        {
            Key assemblyItemModelKey = _assemblyItemModel.Key;
            // Nothing to do while the stored key is valid and matches the item's key. Otherwise
            // the keys are rebuilt and the styles are marked for the next ApplyStyles.
            if (_masterCommonAttributeSegment != null && _masterCommonAttributeSegment.Type() != HPS.Type.None && _masterCommonAttributeSegment == assemblyItemModelKey) return;
            UpdateKeys(assemblyItemModelKey);
            InvalidateStyles();
        }

        /// <summary>
        /// Updates the TestStyleSegment's rules and sets the style if it has been rebuilt.
        /// Updates the styles on the assembly item model's associated geometry if applicable.
        /// </summary>
        public void ApplyStyles()
        {
            // Styles are rebuilt only after InvalidateStyles or ReloadKey; otherwise this call
            // does nothing.
            if (!_stylesChanged)
            {
                return;
            }

            // Conditions are updated before each push so the push uses the current expression.
            foreach (var segmentStateStyle in _segmentStates)
            {
                if (segmentStateStyle != null)
                {
                    // Update Model's master segment state rules (RESOLUTION)
                    segmentStateStyle.UpdateParentConditions();

                    // Apply the new simple state styling
                    TryPushNewStyle(segmentStateStyle);
                }
            }

            // Do not reapply the entire stack unless we have a style applied.
            if (_styleSegments.Any(element => element != null))
            {
                for (int i = 0; i < _styleSegments.Length; i++)
                {
                    var style = _styleSegments[i];
                    if(style != null)
                    {
                        // StyleSegmentKey may have changed in ReloadKey, so each stored attributes
                        // segment is included again under the current one.
                        if (style.Value.IncludeStyleKey != null && style.Value.IncludeStyleKey.Type() != HPS.Type.None)
                        {
                            style.Value.IncludeStyleKey.Delete();
                        }
                        style.Value.IncludeStyleKey?.Dispose();
                        TrySetStyle(i, style.Value.Style, style.Value.Style.Owner());
                    }
                }
                ReapplyStyleStack();
            }

            _stylesChanged = false;
        }

        /// <summary>
        /// Checks whether any segment state style is set
        /// </summary>
        public bool IsAnyStyleSet()
        {
            return _segmentStates.Any(element => element != null);
        }

        public void RemoveStyles()
        {
            // Remove each segment state style and flush it
            for (int i = 0; i < _segmentStates.Length; i++)
            {
                if (_segmentStates[i] != null)
                {
                    RemoveSegmentStateStyle(i);
                }
            }
        }

        private SegmentStateModel(AssemblyItemModel assemblyItemModel, int numberOfViews)
        {
            // UpdateKeys runs before _assemblyItemModel is set and uses only the key passed in.
            UpdateKeys(assemblyItemModel.Key);

            // Create a unique segment state style slot for each graphics view
            _segmentStates = new SegmentStateStyle[numberOfViews];

            _styleSegments = new (Key AttributeKey, IncludeKey StyleIncludeKey)?[numberOfViews];
            _assemblyItemModel = assemblyItemModel;
        }

        private Key[] _replacementEntities; // The entity drawn in place of the item, by view

        /// <summary>
        /// Draws the entity in place of the item in the view; false when it is drawn there already.
        /// </summary>
        internal bool SetReplacementEntity(int viewIndex, Key entityKey)
        {
            _replacementEntities ??= new Key[_segmentStates.Length];
            if (entityKey == null || entityKey.Equals(_replacementEntities[viewIndex]))
                return false;
            _replacementEntities[viewIndex] = entityKey;
            return true;
        }

        /// <summary>
        /// The item is drawn itself again in the view; false when nothing replaced it there.
        /// </summary>
        internal bool UnsetReplacementEntity(int viewIndex)
        {
            if (_replacementEntities?[viewIndex] == null)
                return false;
            _replacementEntities[viewIndex] = null;
            return true;
        }

        /// <summary>
        /// The key drawn for the item in the view: its replacement entity, else the item's key.
        /// </summary>
        internal Key GetChildKeyFromChildIndex(int viewIndex)
        {
            return _replacementEntities?[viewIndex] ?? _assemblyItemModel.Key;
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SegmentStateModel()
        {
            Dispose(false);
        }
        #endregion
    }
}
