using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using HPS;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Models.Views.AssemblyItemStates
{
    /// <summary>
    /// Resets one state type for a set of assembly items and the ancestors and descendants that
    /// share that state, recording each reset as an undoable transaction.
    /// </summary>
    public class ResetStateModel
    {
        protected AssemblyItemState.AssemblyItemStateType _typeToReset;
        protected List<AssemblyItemResetData> _itemsToReset;
        private AggregateGraphicsTransaction _transformAggregateTransaction;
        private List<AssemblyItemModel> _ancestorItems;
        private List<AssemblyItemModel> _descendentItems;
        private List<AssemblyItemModel> _itemInLists;
        private bool _isScene;
        private static Transaction CreateResetTransaction (AssemblyItemState.AssemblyItemStateType stateType, AssemblyItemModel assemblyItemModel, AssemblyItemState assemblyItemState, int viewIndex)
        {
            Transaction transaction = null;
            var selection = new[] { assemblyItemModel };
            Graphics3DModel graphics3DModel = assemblyItemModel.Graphics3DModel;
            SegmentStateStyle defaultSegmentStyle = null;
            // When no default segment state can be built, alpha falls back to 1.0 and render mode
            // falls back to the model default.
            if (SegmentStateModel.CreateSegmentStateModel(assemblyItemModel, out var defaultSegmentStateModel))
            {
                defaultSegmentStyle = new SegmentStateStyle(assemblyItemModel, viewIndex, defaultSegmentStateModel);
            }
            switch (stateType)
            {
                case AssemblyItemState.AssemblyItemStateType.Transform:
                    if (assemblyItemState.TransformMatrix != null)
                    {
                        transaction = CreateResetTransaction(assemblyItemModel, AssemblyItemState.AssemblyItemStateType.Transform);
                    }

                    break;
                case AssemblyItemState.AssemblyItemStateType.Alpha:
                    if (assemblyItemModel.IsAlphaChanged == true)
                    {
                        if (assemblyItemState.Alpha.HasValue)
                        {
                            transaction = graphics3DModel.SelectedGraphics3DView.TransparencyTransaction(
                                selection,
                                assemblyItemState.Alpha.Value,
                                defaultSegmentStyle?.Alpha ?? 1.0f);
                        }
                    }
                    break;
                case AssemblyItemState.AssemblyItemStateType.RenderMode:
                    if (assemblyItemModel.IsRenderModeChanged == true)
                    {
                        RenderMode renderMode = defaultSegmentStyle?.RenderMode ?? assemblyItemModel.Graphics3DModel.DefaultRenderMode;
                        // A render mode transaction is created only when the item has a selection
                        // model in the branch view.
                        var selectionModel = assemblyItemModel.AssemblyBranchItemModel?.GetAssemblyItemViewModel()?.AssemblyBranchItemViewModel?.SelectionModel;
                        if (assemblyItemState.RenderMode.HasValue && selectionModel != null)
                        {
                            transaction = new AssemblyItemRenderModeTransaction(graphics3DModel, selection.ToList(), renderMode, false);
                        }
                    }
                    break;
                case AssemblyItemState.AssemblyItemStateType.BackColor:
                    Color? backColor = assemblyItemState.BackColor;
                    if (assemblyItemModel.IsBackFaceColorChanged == true && backColor != null)
                    {
                        transaction = CreateResetTransaction(assemblyItemModel, AssemblyItemState.AssemblyItemStateType.BackColor);
                    }
                    break;
                case AssemblyItemState.AssemblyItemStateType.FrontColor:
                    Color? frontColor = assemblyItemState.FrontColor;
                    if (assemblyItemModel.IsFrontFaceColorChanged == true && frontColor != null)
                    {
                        transaction = CreateResetTransaction(assemblyItemModel, AssemblyItemState.AssemblyItemStateType.FrontColor);
                    }
                    break;
            }

            return transaction;
        }

        private static Transaction CreateResetTransaction(AssemblyItemModel assemblyItemModel, AssemblyItemState.AssemblyItemStateType stateType, bool resetToModelRenderMode = false)
        {
            bool containsAssemblyItemState = assemblyItemModel.Graphics3DModel.SelectedGraphics3DView.AssemblyItemStatesByAssemblyItemModel
                .TryGetValue(assemblyItemModel, out var assemblyItemState) && assemblyItemState.ContainsAnyOfTypes(stateType);

            Transaction transaction = null;
            switch (stateType)
            {
                case AssemblyItemState.AssemblyItemStateType.RenderMode:
                    if (containsAssemblyItemState)
                    {
                        if (assemblyItemModel.IsRenderModeChanged == true)
                        {
                            // The true RenderMode is the net render mode without taking into account the assembly item's state's render mode
                            RenderMode? assemblyItemRenderMode = assemblyItemModel.GetNetRenderMode(assemblyItemModel.Graphics3DModel.AssociatedViewIndex);
                            RenderMode modelRenderMode = assemblyItemModel.Graphics3DModel.DefaultRenderMode;

                            // We only need to create a transaction if the render mode is actually changed
                            if (assemblyItemRenderMode != modelRenderMode)
                            {
                                var selectionModel = new List<AssemblyItemModel>() { assemblyItemModel };

                                // The item is reset to the model's default render mode, not to any
                                // render mode held in its state.
                                transaction = new AssemblyItemRenderModeTransaction(assemblyItemModel.Graphics3DModel, selectionModel, assemblyItemModel.Graphics3DModel.DefaultRenderMode, resetToModelRenderMode);
                            }
                        }
                    }
                    break;
                case AssemblyItemState.AssemblyItemStateType.Alpha:
                    if (containsAssemblyItemState)
                    {
                        if (assemblyItemModel.IsAlphaChanged == true)
                        {
                            // Only reset if the alpha is actually changed
                            if (!Math3DUtilities.Equal(assemblyItemModel.Alpha, 1.0f))
                            {
                                transaction = new AssemblyItemTransparencyTransaction(assemblyItemModel.Graphics3DModel.SelectedGraphics3DView, new[] { assemblyItemModel }, assemblyItemModel.Alpha, 1.0f);
                            }
                        }
                    }
                    break;
                case AssemblyItemState.AssemblyItemStateType.FrontColor:
                case AssemblyItemState.AssemblyItemStateType.BackColor:
                    {
                        //When this function is being called from a transaction we use the true state of the assembly item model and not the
                        //segment state when getting the color so that we do not set the color to the default style if no changes actually happened yet.
                        SegmentStateStyle.StyleType segmentStateStyleType = stateType == AssemblyItemState.AssemblyItemStateType.FrontColor
                            ? SegmentStateStyle.StyleType.FrontColor
                            : SegmentStateStyle.StyleType.BackColor;

                        var selection = assemblyItemModel.TryGetParentProductOccurrenceAndCheckSiblings();
                        //We call GetColorFromStyle with the parent occurence of the assembuly item model if needed
                        //We also have the returned color be stored in a dictionary to pass to the transaction because by the time the transaction has to apply the color
                        //the parent occurence may not exist anymore so getting the color within the transaction would return the parent
                        //occurences color which may not actually have been the color of the child.
                        var assemblyItemModelToColorMap = new Dictionary<AssemblyItemModel, Color?>()
                        {
                            {assemblyItemModel, selection.GetColorFromStyle(assemblyItemModel.Graphics3DModel.SelectedGraphics3DView, segmentStateStyleType)}
                        };

                        // The colour is read once here, before the transaction runs, because the
                        // parent occurrence it came from may be gone by the time the transaction
                        // applies it.
                        var defaultStyleColor = assemblyItemModelToColorMap[assemblyItemModel];
                        // A null colour means the style has nothing to restore, so no colour
                        // transaction is created.
                        if (defaultStyleColor.HasValue)
                        {
                            transaction = new AssemblyItemColorTransaction(assemblyItemModel, segmentStateStyleType, null, assemblyItemModel.Graphics3DModel.SelectedGraphics3DView, assemblyItemModelToColorMap);
                        }
                        break;
                    }
                case AssemblyItemState.AssemblyItemStateType.Transform:
                    if (assemblyItemModel.TryGetAssemblyItemState(out var state) && state.TransformMatrix != null)
                    {
                        var matrix = new MatrixKit(state.TransformMatrix);
                        //If the selected item is not a child of the scene we have to remove the netModellingMatrix from the underlying 
                        //transform before passing it to the transform transaction as it assumes the matrix is in global space

                        //Example, if we expected the final result: (netModellingMatrix * startingMatrix * originalTransform == result)
                        //to equal identity (such as in the case of translating back where startingMatrix was identity and only the transform transaction matrix is changing)
                        //we need to remove the netModellingMatrix from the transform so that the end result is
                        //(netModellingMatrix * startingMatrix * netModellingMatrix_Inverse * transformTransactionMatrix) so that the
                        //transformTransaction only has to transform it the result of the startingMatrix to get the result of identity
                        if (assemblyItemModel.Parent?.SegmentKey != null)
                        {
                            MatrixKit netModeling = assemblyItemModel.Parent.NetModellingMatrix;
                            if (netModeling != MatrixKit.GetDefault())
                            {
                                //The matrix needs to not have the net modeling matrix multiplied before it and instead have the inverted matrix multiplied after it
                                netModeling.ShowInverse(out MatrixKit inverse);
                                // Conjugating by the parent's net modelling matrix expresses the
                                // item-local matrix in global space, which the transform
                                // transaction expects; with an identity parent the matrix is used
                                // unchanged.
                                matrix = inverse.Multiply(matrix).Multiply(netModeling);
                            }
                        }
                        // The transaction receives the inverse of the applied matrix, so applying
                        // it undoes the stored transform and returns the item to where it started.
                        matrix.ShowInverse(out MatrixKit originalNetModelingMatrix);
                        originalNetModelingMatrix.ShowElements(out float[] originalMatrix);
                        transaction = new TransformItemsTransaction(new List<AssemblyItemModel>() { assemblyItemModel }, originalMatrix);
                    }
                    break;

                //Revision mark should not need to be reset
            }

            return transaction;
        }

        public static List<Transaction> CreateResetToDefaultStyleTransactions(AssemblyItemModel assemblyItemModel, AssemblyItemState assemblyItemState, int viewIndex)
        {
            return new List<Transaction>
            {
                CreateResetTransaction(AssemblyItemState.AssemblyItemStateType.BackColor, assemblyItemModel, assemblyItemState, viewIndex),
                CreateResetTransaction(AssemblyItemState.AssemblyItemStateType.FrontColor, assemblyItemModel, assemblyItemState, viewIndex),
                CreateResetTransaction(AssemblyItemState.AssemblyItemStateType.Alpha, assemblyItemModel, assemblyItemState, viewIndex),
                CreateResetTransaction(AssemblyItemState.AssemblyItemStateType.RenderMode, assemblyItemModel, assemblyItemState, viewIndex),
                CreateResetTransaction(AssemblyItemState.AssemblyItemStateType.Transform, assemblyItemModel, assemblyItemState, viewIndex)
            }.Where(t => t != null).ToList();
        }

        public static Transaction CreateResetToDefaultCameraTransaction(GraphicsView graphicsView)
        {
            // The result stays null when no stored camera exists or the current camera already
            // matches it, so no undo step is recorded.
            var t = (CameraTransaction)null;
            if (graphicsView.TransactionCameraKit != null)
            {
                graphicsView.SegmentKey.ShowCamera(out CameraKit cameraKit);
                if (!graphicsView.TransactionCameraKit.Equals(cameraKit))
                {
                    t = new CameraTransaction(graphicsView, graphicsView.TransactionCameraKit, cameraKit);
                    // The camera kit is updated only after the transaction has captured both the
                    // stored camera and the current one.
                    graphicsView.UpdateCameraKit();
                }
            }
            return t;
        }

        /// <summary>
        /// The order matters: transactions for related items are built first, while their states
        /// still exist; then the states are cleared; then the ancestor's style is copied onto the
        /// siblings that should keep it.
        /// </summary>
        protected void PerformResetStyles()
        {
            GetAllActiveStatesFromResetData();
            ResetRelatedItems();
            ResetItemsInDataLists();
            UpdateDescendentItemsState();
            ResetDescendentItems();
            ApplyStateToDescendentItems();
        }

        protected void CreateItemsToReset(List<AssemblyItemModel> itemsToReset, AssemblyItemState.AssemblyItemStateType typeToReset)
        {
            // Make sure to reset the selected items 
            if (itemsToReset.Any(item => item.Type == AssemblyItemModel.AssemblyItemType.Scene))
            {
                // Resetting the scene is done through its top-level children, and _isScene makes
                // render mode resets go back to the model render mode.
                itemsToReset = itemsToReset[0].Graphics3DModel.Scene.AssemblyBranchItemModel.Children.ToList();
                _isScene = true;
            }

            // Each reset entry gathers its related ancestors and descendants once, from the view's
            // state map as it stands when the model is built.
            _itemsToReset = itemsToReset.Select(o => new AssemblyItemResetData(o, typeToReset)).ToList();
        }

        /// <summary>
        /// This is only valid during a transform reset, because the aggregate is created only for
        /// that state type.
        /// </summary>
        protected virtual void Push(Transaction transaction)
        {
            _transformAggregateTransaction.Push(transaction);
        }

        private void GetAllActiveStatesFromResetData()
        {
            _ancestorItems = new List<AssemblyItemModel>();
            _descendentItems = new List<AssemblyItemModel>();
            _itemInLists = new List<AssemblyItemModel>();

            List<AssemblyItemModel> notInData = new List<AssemblyItemModel>();

            // Run through reset date structs and extract the assembly item models
            foreach (AssemblyItemResetData resetData in _itemsToReset)
            {
                // Union keeps the lists free of duplicates when several selected items share
                // ancestors or descendants.
                _ancestorItems = new List<AssemblyItemModel>(_ancestorItems.Union(resetData.AncestorItems));
                _descendentItems = new List<AssemblyItemModel>(_descendentItems.Union(resetData.DescendentItems));
                _itemInLists = new List<AssemblyItemModel>(_itemInLists.Union(resetData.ItemsToApplyStyleTo));
                notInData = new List<AssemblyItemModel>(notInData.Union(resetData.ItemsToNotApplyStyleTo));
            }

            // We need this so that items do not appear in both lists but do not need to be updated
            _itemInLists = new List<AssemblyItemModel>(_itemInLists.Except(notInData));
        }

        private void ResetItemsInDataLists()
        {
            foreach (AssemblyItemResetData item in _itemsToReset)
            {
                item.AssemblyItem.ResetIndividualState(_typeToReset);
            }
        }

        private void ResetItemsInLists()
        {
            foreach (AssemblyItemModel item in _ancestorItems)
            {
                item.ResetIndividualState(_typeToReset);
            }
        }

        private void UpdateDescendentItemsState()
        {
            // We only need to update item if there was there was an active state on the assembly
            if (_ancestorItems.Count == 0)
            {
                return;
            }

            switch (_typeToReset)
            {
                case AssemblyItemState.AssemblyItemStateType.Transform:
                    // Only the deepest ancestor is used, because the reset data lists ancestors
                    // deepest first.
                    _ancestorItems[0].TryGetAssemblyItemState(out var state);

                    // Grab the transform matrix already applied from the active state and pass it to the descendents
                    MatrixKit ancestorTransform = state.TransformMatrix;

                    // The ancestor states are cleared only after their value has been captured, so
                    // the siblings keep looking as they did.
                    ResetItemsInLists();

                    foreach (var item in _itemInLists)
                        item.ApplyTransform(ancestorTransform, false);
                    break;
                case AssemblyItemState.AssemblyItemStateType.FrontColor:

                    // Grab the color already applied from the active state and pass it to the descendents
                    Color ancestorFrontColor = _ancestorItems[0].FrontColor;

                    ResetItemsInLists();

                    foreach (var item in _itemInLists)
                        item.FrontColor = ancestorFrontColor;
                    break;

                case AssemblyItemState.AssemblyItemStateType.BackColor:

                    // Grab the color already applied from the active state and pass it to the descendents
                    Color ancestorBackColor = _ancestorItems[0].BackColor;

                    ResetItemsInLists();

                    foreach (var item in _itemInLists)
                        item.BackColor = ancestorBackColor;

                    break;

                case AssemblyItemState.AssemblyItemStateType.RenderMode:

                    // Grab the render mode already applied from the active state and pass it to the descendents
                    RenderMode? ancestorRenderMode = _ancestorItems[0].GetNetRenderMode(_ancestorItems[0].Graphics3DModel.AssociatedViewIndex);

                    ResetItemsInLists();

                    foreach (var item in _itemInLists)
                    {
                        // A missing net render mode leaves the siblings' render mode untouched.
                        if (ancestorRenderMode.HasValue)
                            item.SetRenderMode(ancestorRenderMode.Value);
                    }
                    break;

                case AssemblyItemState.AssemblyItemStateType.Alpha:

                    // Grab the alpha already applied from the active state and pass it to the descendents
                    float ancestorAlpha = _ancestorItems[0].Alpha;

                    ResetItemsInLists();

                    foreach (var item in _itemInLists)
                        item.Alpha = ancestorAlpha;
                    break;
            }
        }

        private void ResetDescendentItems()
        {
            foreach (var item in _descendentItems)
            {
                item.ResetIndividualState(_typeToReset);
            }
        }

        private void ResetRelatedItems()
        {
            foreach (var item in _descendentItems)
            {
                UpdateDescendentItem(item, _typeToReset);
            }

            foreach (var item in _itemsToReset.Select(i => i.AssemblyItem))
            {
                UpdateDescendentItem(item, _typeToReset);
            }

            foreach (var item in _ancestorItems)
            {
                UpdateDescendentItem(item, _typeToReset);
            }
        }

        private void ApplyStateToDescendentItems()
        {
            foreach (var item in _itemInLists)
                UpdateDescendentState(item);
        }

        public virtual void ResetStyles ()
        {
            if (_itemsToReset == null || _itemsToReset.Count == 0)
            {
                return;
            }
            Graphics3DModel graphics3DModel = _itemsToReset[0].AssemblyItem.Graphics3DModel;
            // Colour resets are grouped by the transaction manager as one linear step; transform
            // resets are gathered in their own aggregate so they undo together.
            if (_typeToReset == AssemblyItemState.AssemblyItemStateType.FrontColor || _typeToReset == AssemblyItemState.AssemblyItemStateType.BackColor)
            {
                graphics3DModel.TransactionManager.BeginAggregateTransaction(TransactionType.ChangeColor);
            }
            else if (_typeToReset == AssemblyItemState.AssemblyItemStateType.Transform)
            {
                _transformAggregateTransaction = new AggregateGraphicsTransaction(graphics3DModel, TransactionType.ChangeTransform);
            }
            else
            {
                _transformAggregateTransaction = null;
            }

            PerformResetStyles();

            if (_typeToReset == AssemblyItemState.AssemblyItemStateType.FrontColor || _typeToReset == AssemblyItemState.AssemblyItemStateType.BackColor)
            {
                graphics3DModel.TransactionManager.EndAggregateTransaction();
            }
            else if (_typeToReset == AssemblyItemState.AssemblyItemStateType.Transform)
            {
                // The aggregate is pushed only when Close reports success, so an empty or failed
                // aggregate adds no undo step.
                if (_transformAggregateTransaction != null && _transformAggregateTransaction.Close())
                {
                    graphics3DModel.Push(_transformAggregateTransaction);
                }
                // Clearing the field afterwards stops a later Push from writing into an aggregate
                // that is already closed.
                _transformAggregateTransaction = null;
            }
        }

        private void UpdateDescendentItem(AssemblyItemModel item, AssemblyItemState.AssemblyItemStateType stateType)
        {
            switch (stateType)
            {
                case AssemblyItemState.AssemblyItemStateType.RenderMode:
                case AssemblyItemState.AssemblyItemStateType.FrontColor:
                case AssemblyItemState.AssemblyItemStateType.BackColor:
                case AssemblyItemState.AssemblyItemStateType.Alpha:

                    // This logic should only be applied to assemblies, like cut/join, revision, transform, quick hide, quick highlight
                    Transaction transaction = CreateResetTransaction(item, stateType, _isScene);
                    // Non-transform resets go straight onto the model's transaction stack; only
                    // transforms are collected in the aggregate.
                    if (transaction != null) item.Graphics3DModel.Push(transaction);
                    break;
                case AssemblyItemState.AssemblyItemStateType.Transform:
                    transaction = CreateResetTransaction(item, stateType);
                    if (transaction != null) Push(transaction);
                    break;
            }
        }

        private void UpdateDescendentState(AssemblyItemModel item)
        {
            // No need to apply logic to descendents if there is no active state
            if (_typeToReset == AssemblyItemState.AssemblyItemStateType.Transform)
            {
                // Items without a stored transform are skipped, so their position is not touched.
                if (item.TryGetAssemblyItemState(out var state) && state.TransformMatrix != null)
                {
                    state.TransformMatrix.ShowElements(out var originalTransform);

                    // The stored matrix is pushed again so sibling items keep their transform
                    // after the ancestor's state has been reset.
                    TransformItemsTransaction originalTransformTransaction = new TransformItemsTransaction(new List<AssemblyItemModel>() { item }, originalTransform);
                    Push(originalTransformTransaction);
                }
            }
        }

        public ResetStateModel(List<AssemblyItemModel> itemsToReset, AssemblyItemState.AssemblyItemStateType typeToReset)
        {
            _typeToReset = typeToReset;
            CreateItemsToReset(itemsToReset, _typeToReset);
        }

        /// <summary>
        /// Holds, for one item being reset, the related items whose state of the reset type has to
        /// be cleared or passed on.
        /// </summary>
        protected readonly struct AssemblyItemResetData
        {
            private readonly AssemblyItemModel _assemblyItem;
            private readonly List<AssemblyItemModel> _ancestorItems;
            private readonly List<AssemblyItemModel> _descendentItems;
            private readonly List<AssemblyItemModel> _itemsToApplyStyleTo;
            private readonly List<AssemblyItemModel> _itemsToNotApplyStyleTo;

            public AssemblyItemModel AssemblyItem => _assemblyItem;
            public List<AssemblyItemModel> AncestorItems => _ancestorItems;
            public List<AssemblyItemModel> DescendentItems => _descendentItems;
            public List<AssemblyItemModel> ItemsToApplyStyleTo => _itemsToApplyStyleTo;
            public List<AssemblyItemModel> ItemsToNotApplyStyleTo => _itemsToNotApplyStyleTo;

            public AssemblyItemResetData (AssemblyItemModel itemToReset, AssemblyItemState.AssemblyItemStateType typeToReset)
            {
                _assemblyItem = itemToReset;
                _ancestorItems = new List<AssemblyItemModel>();
                _descendentItems = new List<AssemblyItemModel>();

                // States are visited deepest first, so AncestorItems begins with the nearest
                // ancestor holding this state type.
                foreach (KeyValuePair<AssemblyItemModel, AssemblyItemState> item in itemToReset.Graphics3DModel.SelectedGraphics3DView.AssemblyItemStatesByAssemblyItemModel
                            .Where(a => a.Value.ContainsAnyOfTypes(typeToReset)).OrderByDescending(b => b.Key.Level))
                {
                    if (item.Key.IsAncestorOf(itemToReset))
                    {
                        AncestorItems.Add(item.Key);
                    }
                    else if (itemToReset.IsAncestorOf(item.Key))
                    {
                        DescendentItems.Add(item.Key);
                    }
                }

                _itemsToApplyStyleTo = new List<AssemblyItemModel>();
                // The reset item itself never receives the inherited style.
                _itemsToNotApplyStyleTo = new List<AssemblyItemModel>() { AssemblyItem };

                foreach (AssemblyItemModel item in AncestorItems)
                {
                    AssemblyItemModel previous = itemToReset;
                    AssemblyItemModel temp = itemToReset.Parent;
                    ItemsToNotApplyStyleTo.Add(previous);
                    // This walks up from the reset item to the ancestor, collecting each parent's
                    // other children except views; the child the walk came from is skipped at each
                    // level.
                    do
                    {
                        // Only any other cut/join items
                        if (temp.AssemblyBranchItemModel != null)
                            ItemsToApplyStyleTo.AddRange(
                                temp.AssemblyBranchItemModel.Children.Where(i => i != previous && i.Type != AssemblyItemModel.AssemblyItemType.View));

                        previous = temp;
                        temp = temp.Parent;
                    } while (temp != item.Parent && previous != item);
                }
            }
        }
    }
}
