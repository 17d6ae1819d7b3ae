/*
 * Builds scene items from CAD models, adds bounding boxes, runs placeholder markups and reloads
 * components on this graphics model. It also routes per-item style changes (colors, opacity,
 * render mode, visibility, transforms, replacement entities, selectability) through
 * ExecuteForHiddenReplacementEntity. The _assemblyItemStateSegments cache maps each assembly item
 * to its SegmentStateModel; ApplyAssemblyStatesToView, GetOrCreateSegmentStateModel and
 * SetHighlightForAssemblyItem all read and fill it. When geometry data is added to a view, callers
 * first snapshot the view's item keys and then pass that list to ApplyAssemblyStatesToView, so
 * segment state is built only for the newly added items. Analysis, model-compare and packing
 * result dialogs are opened, refreshed or closed to match the selected view's geometry data.
 */
using HPS;
using static HPS.Exchange;
using Caliburn.Micro;
using Microsoft.Win32;
using NPOI.Util;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Drawing;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Data.Analysis.ModelCompare;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using File = System.IO.File;
using CADModel = HPS.Exchange.CADModel;
using Key = HPS.Key;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel : GraphicsModel, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Wraps a CAD model in a new SceneItemModel whose only child is a CADModelItemModel. It
        /// attaches the model tree and sets up startup styles, and if a view is selected it merges
        /// the startup geometry data into that view.
        /// </summary>
        public SceneItemModel CreateSceneItemModel(CADModel cadModel, string defaultName)
        {
            var assemblyItemModelName = AssemblyItemModel.CreateAssemblyItemName(cadModel, cadModel.GetComponentType().ToString(), defaultName);
            var sceneItemModel = new SceneItemModel(this);
            var cadModelAssemblyItemModel = new CADModelItemModel(this, assemblyItemModelName, cadModel, sceneItemModel);
            sceneItemModel.Children.Add(cadModelAssemblyItemModel);

            // The last argument sits where ReloadComponents passes loadSurfaces, so surfaces are
            // attached up front only when surfaces-on-demand is off.
            AttachCADModel(cadModelAssemblyItemModel, cadModelAssemblyItemModel, cadModel, null, null, false, !IsSurfacesOnDemandEnabled);

            // Runs once, after the whole tree is attached, the same order ReloadComponents uses.
            cadModelAssemblyItemModel.RemoveSinglePartInstancesFromDictionary();

            cadModelAssemblyItemModel.SetupStartupStyleStates(true);

            // The startup state never begins in wireframe: Wireframe is switched to SmoothShaded
            // and any other mode is kept as it is.
            var itemState = CreateDefaultAssemblyItemState();
            if (itemState.RenderMode == RenderMode.Wireframe) itemState.RenderMode = RenderMode.SmoothShaded;
            itemState.SectionCutMaterial = true;
            cadModelAssemblyItemModel.AddStartupAssemblyItemState(cadModelAssemblyItemModel, itemState);

            if (SelectedGraphics3DView != null)
            {
                // The keys are snapshotted with ToList before AddGeometryData, so
                // ApplyAssemblyStatesToView can tell the new items from the ones the view already
                // held.
                var previousAssemblyItemModels = SelectedGraphics3DView.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();
                SelectedGraphics3DView.AddGeometryData(cadModelAssemblyItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel, false);
                ApplyAssemblyStatesToView(SelectedGraphics3DView, previousAssemblyItemModels);
            }

            return sceneItemModel;
        }

        public async Task AddBoundingBoxAsync(BoundingBoxModel boundingBoxModel)
        {
           // The work is queued on UIScheduler and awaited, so UpdateCanvas runs only after every
           // view has received the bounding box.
           await Task.Factory.StartNew(() =>
            {
                for (var i = 0; i < Graphics3DViews.Length; i++)
                {
                    // Graphics3DViewAliases is indexed in parallel with Graphics3DViews, so it
                    // must have at least as many entries as there are views.
                    var boundingBoxViewName = Graphics3DViewAliases[i];
                    var graphics3DView = Graphics3DViews[i];
                    var previousAssemblyItemModels = graphics3DView.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();
                    // Each view gets its own copy of the bounding box, named by that view's alias,
                    // inside its own geometry data.
                    AssemblyItemModel.AddBoundingBoxToGeometryData(boundingBoxModel, boundingBoxViewName, graphics3DView.GeometryData, true, true);

                    ApplyAssemblyStatesToView(graphics3DView, previousAssemblyItemModels);
                }
                ApplyVisibilityToAllGraphics3DViews();
                // Set after all views are updated, so anything reading the flag sees the complete
                // change.
                BoundingBoxDataChanged = true;

            }, CancellationToken.None, TaskCreationOptions.None, UIScheduler);

            UpdateCanvas();
        }

        /// <summary>
        /// These three close helpers only publish a message on the UI thread; whichever handlers
        /// subscribe do the closing.
        /// </summary>
        public void CloseMeasurementInformationPanelOnly() => Events.PublishOnUIThread(new CloseMeasurementInformationPanelOnlyMessage());

        public void CloseMeasurementInformationPanel() => Events.PublishOnUIThread(new CloseMeasurementInformationPanelMessage());

        public void CloseMeasurementResultInformationPanel() => Events.PublishOnUIThread(new CloseMeasurementResultInformationPanelMessage());

        public void CreateAutoNoteMarkup(Point3D[] points, string name)
        {
            // Only points[0] and points[1] are used. A shorter array throws
            // IndexOutOfRangeException, and any extra points are ignored.
            var anchorNote = Anchor3DNoteModel.Create(this, in points[0], in points[1]);

            anchorNote.Name = name;
            CreateMarkup(anchorNote, true);
        }

        /// <summary>
        /// Adapts an action-style creator to the Func overload. The wrapper returns null, so the
        /// continuation that replaces the placeholder always receives a task whose result is null.
        /// </summary>
        public Task CreatePlaceholderMarkup(in Point3D placeholderInsertPoint, in Point3D placeholderAnchorPoint, Action<CancellationToken> createAndInsertMarkup, out CancellationTokenSource cancellationTokenSource)
        {
            Func<CancellationToken, MarkupModel> createMarkup = (token) =>
            {
                createAndInsertMarkup(token);
                return null;
            };

            return CreatePlaceholderMarkup(placeholderInsertPoint, placeholderAnchorPoint, createMarkup, out cancellationTokenSource);
        }

        /// <summary>
        /// Inserts a placeholder markup at once, so the user sees something, then runs createMarkup
        /// as a task. A continuation swaps the placeholder out when that task ends. The caller gets
        /// the cancellation source through the out parameter and can cancel the work.
        /// </summary>
        public Task CreatePlaceholderMarkup(Point3D placeholderInsertPoint, in Point3D placeholderAnchorPoint, Func<CancellationToken, MarkupModel> createMarkup, out CancellationTokenSource cancellationTokenSource, bool useFirmMarkupTranslationDistance = false)
        {
            cancellationTokenSource = new CancellationTokenSource();
            var ct = cancellationTokenSource.Token;

            // Create and insert placeholder markup model
            var placeholderMarkup = PlaceholderModel.Create(this, in placeholderInsertPoint, in placeholderAnchorPoint, cancellationTokenSource);
            // The placeholder is created with the same cancellation source, so cancelling through
            // it and through the returned source act on the same token.
            CreateMarkup(placeholderMarkup, true);

            RefreshUpdateCanvas();

            // The token is passed to StartNew as well as to createMarkup: if it is cancelled
            // before the task starts, createMarkup never runs and the task ends as cancelled.
            var task = Task.Factory.StartNew(() => createMarkup(ct), ct);

            // Out parameters cannot be captured by a lambda, so the source is copied into a local
            // before the continuation uses it.
            var placeholderCancellationTokenSource = cancellationTokenSource;
            // ContinueWith without options runs on every outcome (success, fault or cancellation),
            // so the placeholder is always handed to ReplacePlaceholderMarkup.
            task.ContinueWith(t => ReplacePlaceholderMarkup(placeholderMarkup, t, placeholderCancellationTokenSource, useFirmMarkupTranslationDistance));

            // The task and its source are kept so they can be found later; nothing in this method
            // removes them.
            _runningTasks.Add(task);
            _cancellationTokenSources.Add(cancellationTokenSource);

            return task;
        }

        /// <summary>
        /// Rebuilds the given items: solids go through BRepModelItemModel using their parent's
        /// subcomponents, and everything else is re-attached with AttachCADModel. Single-part
        /// cleanup then runs once per owning CADModelItemModel.
        /// </summary>
        public void ReloadComponents(IEnumerable<AssemblyItemModel> assemblyItemModels, bool loadSurfaces = true)
        {
            var processedCADModels = new HashSet<CADModelItemModel>();

            foreach (var model in assemblyItemModels)
            {
                if (model.IsSolid())
                {
                    var subcomponents = model.Parent.Component.GetSubcomponents();
                    // The counters start at zero for each model and are only passed by ref, so
                    // their final values are discarded after the call.
                    int cadModelSolidCount = 0, cadModelSurfaceCount = 0, cadModelLineCount = 0, cadModelPointCount = 0;

                    BRepModelItemModel(model.CADModelItemModel, model.CADModelItemModel, model.Parent.AssemblyBranchItemModel,
                        subcomponents, model.Component, model.Component.GetComponentType(), null, true, loadSurfaces, subcomponents.Length,
                        ref cadModelSolidCount, ref cadModelSurfaceCount, ref cadModelLineCount, ref cadModelPointCount);
                }
                else
                {
                    AttachCADModel(model.CADModelItemModel, model.CADModelItemModel, model.Component, model.AssemblyBranchItemModel, null, true, loadSurfaces);
                }
                // A HashSet removes duplicates; for example, five items under one CAD model lead
                // to one cleanup call, not five.
                processedCADModels.Add(model.CADModelItemModel);
            }

            foreach (var cadModel in processedCADModels)
            {
                cadModel.RemoveSinglePartInstancesFromDictionary();
            }
        }

        /// <summary>
        /// Applies the mode to the Scene root in every existing view with clearConflicts on, so the
        /// hidden-line sibling handling in the per-item overload can run.
        /// </summary>
        public void SetRenderMode(RenderMode renderMode)
        {
            for (var i = 0; i < Graphics3DViews.Length; i++)
            {
                SetRenderModeForAssemblyItem(Scene, renderMode, i, true);
            }
        }

        /// <summary>
        /// Keeps the analysis results dialog in step with the selected view. Nothing happens unless
        /// AnalysisViewModel exists.
        /// </summary>
        public void ShowAnalysisResultsView(bool closeAnalysisWindow = false)
        {
            if (AnalysisViewModel != null)
            {
                // The existing results dialog is closed and dropped only when the wall-thickness
                // color bar is absent.
                if (WallThicknessAnalysisModel.ColorBarAnalysisViewModel == null)
                {
                    AnalysisResultsViewModel?.Close(false);
                    AnalysisResultsViewModel = null;
                }

                if (SelectedGraphics3DView.GeometryData is AnalysisGeometryData analysisGeometryData)
                {
                    // The returned dialog may be null. In that case the color-bar windows stay
                    // open even when closeAnalysisWindow is true.
                    AnalysisResultsViewModel = AnalysisViewModel.OpenColorBarAnalysisResultsDialog(analysisGeometryData.IAnalysisGraphicsModel);

                    if (AnalysisResultsViewModel != null && closeAnalysisWindow)
                    {
                        WallThicknessAnalysisModel.ColorBarAnalysisViewModel?.Close();
                        DraftAngleAnalysisModel.ColorBarAnalysisViewModel?.Close();
                        CurvatureAnalysisModel.ColorBarAnalysisViewModel?.Close();
                    }
                }
            }
        }

        public void CloseAnalysisResultsView()
        {
            // Both objects must exist; otherwise the call does nothing.
            if (AnalysisViewModel != null && AnalysisResultsViewModel != null)
            {
                AnalysisResultsViewModel.Close(false);
                AnalysisResultsViewModel = null;
            }
        }

        /// <summary>
        /// Runs when the selected view's geometry data changes. It covers model compare and packing
        /// separately, so one view change can both close the compare dialog and open the packing
        /// dialog.
        /// </summary>
        public void OnSelectedViewGeometryDataChanged()
        {
            if (ModelCompareViewModel != null)
            {
                // Visual comparisons never get a results dialog; the non-visual case either reuses
                // the open dialog or opens one.
                if (SelectedGraphics3DView.GeometryData is ModelCompareGeometryData modelComparison &&
                    modelComparison.ModelCompareModel.Type != ModelCompareType.Visual)
                {
                    // The slider is synced to the newly selected view before the dialog is pointed
                    // at the model, so the dialog sees the current value.
                    modelComparison.ModelCompareModel.UpdateSliderValue(SelectedGraphics3DView);

                    if (ModelCompareResultsViewModel != null)
                    {
                        ModelCompareResultsViewModel.ModelCompareModel = modelComparison.ModelCompareModel;
                        ModelCompareResultsViewModel.NotifyOfSelectedViewChanged();
                    }
                    else
                    {
                        ModelCompareResultsViewModel = ModelCompareViewModel.OpenModelCompareResultsDialog(modelComparison.ModelCompareModel);
                    }
                }
                else
                {
                    if (ModelCompareResultsViewModel != null)
                    {
                        ModelCompareResultsViewModel.Close(false);
                        ModelCompareResultsViewModel = null;
                    }
                }
            }

            // Any geometry data other than packing data closes the packing results dialog; packing
            // data re-initializes packing for that data.
            if (SelectedGraphics3DView.GeometryData is not Packing3DGeometryData packing3DGeometryData)
            {
                PackingResultsViewModel?.Close(false);
                PackingResultsViewModel = null;
            }
            else
            {
                InitializePacking(packing3DGeometryData);
            }
        }

        /// <summary>
        /// Sets up packing for one geometry data. The first visit creates its Packing3DModel,
        /// reference parts and render geometry. Every visit rebuilds the two containers and opens
        /// or refreshes the results dialog.
        /// </summary>
        public void InitializePacking(Packing3DGeometryData packing3DGeometryData)
        {
            if (Packing3DViewModel == null) { return; }

            // The old container is removed first, so the containers set below are the only ones
            // shown.
            Packing3DViewModel.RemovePackingContainer();

            // Packing3DModel is null only on the first visit for this geometry data; later visits
            // skip straight to the container setup.
            if (packing3DGeometryData.Packing3DModel == null)
            {
                // The reference-part cache is created lazily and lives on the graphics model, so
                // it outlasts each Packing3DModel.
                if (_referencePartsByName == null)
                {
                    _referencePartsByName = new Dictionary<string, Packing3DModel.ReferencePart[]>();
                }

                packing3DGeometryData.Packing3DModel = new Packing3DModel(this);

                // The cache is keyed by geometry data ID. Another geometry data with the same ID
                // reuses the stored parts instead of computing them again from its assembly items.
                if (_referencePartsByName.ContainsKey(packing3DGeometryData.ID))
                {
                    packing3DGeometryData.Packing3DModel.SelectedReferenceParts = _referencePartsByName[packing3DGeometryData.ID];
                }
                else
                {
                    packing3DGeometryData.Packing3DModel.ComputeReferencePartsFromAssemblyItems(packing3DGeometryData);
                    _referencePartsByName.Add(packing3DGeometryData.ID, packing3DGeometryData.Packing3DModel.SelectedReferenceParts);
                }

                packing3DGeometryData.Packing3DModel.CreatePackingGeometryForRendering(packing3DGeometryData);

                // Selected parts are filled from the assembly items only when the new model has
                // none yet.
                if (packing3DGeometryData.Packing3DModel.SelectedParts == null)
                {
                    Packing3DViewModel.UpdateSelectedPartsFromAssemblyItems(packing3DGeometryData.Packing3DModel, packing3DGeometryData);
                }
            }

            // Two containers, low and high, are each built from a min and a max corner. Both get
            // the same tare weight and capacity, and the same trailing flag.
            Packing3DViewModel.SetContainers(
                new Container(
                    new List<Point3D> { packing3DGeometryData.LowContainerMinCorner, packing3DGeometryData.LowContainerMaxCorner },
                    packing3DGeometryData.PackingContainerTareWeight, packing3DGeometryData.PackingContainerWeightCapacity, true),
                new Container(
                    new List<Point3D> { packing3DGeometryData.HighContainerMinCorner, packing3DGeometryData.HighContainerMaxCorner },
                    packing3DGeometryData.PackingContainerTareWeight, packing3DGeometryData.PackingContainerWeightCapacity, true));

            // The model takes the container object back from the view model, so both work on the
            // instance the view model holds.
            packing3DGeometryData.Packing3DModel.Packing3DContainerModel = Packing3DViewModel.GetContainers();
            // Slider state is updated here without rendering; rendering is left to the dialog and
            // preview calls below.
            packing3DGeometryData.Packing3DModel.UpdateSliderValueWithoutRender();


            // The first call opens the dialog; a null result skips setup. Later calls reuse the
            // dialog: they repoint it at this model, allow the container to refresh, rebuild the
            // parts list and restore the slider value saved in the geometry data.
            if (PackingResultsViewModel == null)
            {
                PackingResultsViewModel = Packing3DViewModel.OpenPackingResultsDialog(packing3DGeometryData.Packing3DModel);

                if (PackingResultsViewModel != null)
                {
                    PackingResultsViewModel.Packing3DModel = packing3DGeometryData.Packing3DModel;
                    PackingResultsViewModel.UpdateResultsData();
                }
            }
            else
            {
                PackingResultsViewModel.Packing3DModel = packing3DGeometryData.Packing3DModel;
                PackingResultsViewModel.Packing3DModel.Packing3DContainerModel.AllowRefresh();
                PackingResultsViewModel.ChangePartsList();
                PackingResultsViewModel.UpdateResultsData();
                PackingResultsViewModel.SetSliderValue(packing3DGeometryData.SliderValue);
            }

            Packing3DViewModel.RemoveOrientationFromDisplay();
            Packing3DViewModel.SetPreviewMode();
        }

        /// <summary>
        /// Both passes run inside one StyleChanged transaction. The first pass handles only items
        /// that are not in previousAssemblyItemModels: it applies each one's state to its cached
        /// SegmentStateModel, or creates and caches one. For example, previous {A, B} and now {A,
        /// B, C} means only C is handled there.
        /// </summary>
        public void ApplyAssemblyStatesToView(Graphics3DView graphics3DView, List<AssemblyItemModel> previousAssemblyItemModels, bool updateAssemblyTreeState = true)
        {
            SegmentStateStyle.StyleChanged.Transaction(() =>
            {
                foreach (var assemblyItemModel in graphics3DView.AssemblyItemStatesByAssemblyItemModel.Keys.Except(previousAssemblyItemModels))
                {
                    var assemblyItemState = graphics3DView.GetAssemblyItemState(assemblyItemModel);
                    if (_assemblyItemStateSegments.TryGetValue(assemblyItemModel, out var segmentStateModel))
                    {
                        segmentStateModel.ApplyAssemblyItemState(assemblyItemState, graphics3DView.Index);
                    }
                    else
                    {
                        // If creation is refused, nothing is cached, so a later call tries again.
                        if (SegmentStateModel.CreateSegmentStateModel(assemblyItemModel, out var styleModel))
                        {
                            styleModel.ApplyAssemblyItemState(assemblyItemState, graphics3DView.Index);
                            _assemblyItemStateSegments[assemblyItemModel] = styleModel;
                        }
                    }
                }

                // The second pass covers every item in the view. The snapshot lets the loop body
                // change the dictionary without breaking the enumeration.
                foreach (var assemblyItemState in graphics3DView.AssemblyItemStatesByAssemblyItemModel.ToList())
                {
                    // By default the state goes into the tree states. Otherwise it is applied
                    // straight to the segment model, so new items get their state applied twice,
                    // once in each pass.
                    if (updateAssemblyTreeState)
                    {
                        assemblyItemState.Key.UpdateTreeStates(assemblyItemState.Value, graphics3DView.Index, false);
                    }
                    else if (GetOrCreateSegmentStateModel(assemblyItemState.Key, out var segmentStateModel))
                    {
                        segmentStateModel.ApplyAssemblyItemState(assemblyItemState.Value, graphics3DView.Index);
                    }
                }
            });
        }

        public bool SegmentStateModelExists(AssemblyItemModel assemblyItemModel)
        {
            return _assemblyItemStateSegments.ContainsKey(assemblyItemModel);
        }

        /// <summary>
        /// Returns the cached segment model, or creates and caches a new one. When creation is
        /// refused it returns false and a null model, and caches nothing.
        /// </summary>
        public bool GetOrCreateSegmentStateModel(AssemblyItemModel assemblyItemModel, out SegmentStateModel segmentStateModel)
        {
            if (_assemblyItemStateSegments.TryGetValue(assemblyItemModel, out segmentStateModel))
            {
                return true;
            }

            if (SegmentStateModel.CreateSegmentStateModel(assemblyItemModel, out segmentStateModel))
            {
                _assemblyItemStateSegments[assemblyItemModel] = segmentStateModel;
                return true;
            }

            segmentStateModel = null;
            return false;
        }

        public void SetStyleForAssemblyItem(AssemblyItemModel assemblyItemModel, Action<SegmentStateStyle> styleSetter)
        {
            // The setter runs between BeginStyleChange and EndStyleChange on the provider's style.
            // The view index -1 is the same value the color setters pass when no view is given.
            ExecuteForHiddenReplacementEntity<object>(assemblyItemModel, null, null, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();
                styleSetter(styleChangeProvider.SegmentStateStyle);
                styleChangeProvider.EndStyleChange();
            }, true, -1);
        }

        public void SetFrontColorForAssemblyItem(AssemblyItemModel assemblyItemModel, Color? color, bool useTemporaryLayer = false, Graphics3DView graphics3DView = null)
        {
            // A null color removes the front diffuse style on the chosen layer; any other color
            // applies one. The predicate tests whether any shading property already has a local
            // diffuse color set.
            ExecuteForHiddenReplacementEntity<Color?>(assemblyItemModel, color, s => s.ShadingProperties.Any(v => v.MaterialInfo.Diffuse.LocalPropertiesSet.HasFlag(ColorMaterialProperties.Diffuse)), (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();

                if (color == null)
                {
                    styleRemoveCondition(styleChangeProvider.SegmentStateStyle,
                        useTemporaryLayer ? SegmentStateStyle.Layer.Temporary : SegmentStateStyle.Layer.Default);
                }
                else
                {
                    var material = styleApplyCondition(styleChangeProvider.SegmentStateStyle,
                        useTemporaryLayer ? SegmentStateStyle.Layer.Temporary : SegmentStateStyle.Layer.Default).Material;

                    // The Diffuse flag is OR-ed in so other flags stay set, and the color is
                    // written after it.
                    material.MaterialInfo.Diffuse.LocalPropertiesSet |= ColorMaterialProperties.Diffuse;
                    material.MaterialInfo.Diffuse.LocalColor = color.Value;
                }

                styleChangeProvider.EndStyleChange();
            }, true, graphics3DView != null ? graphics3DView.Index : -1);
        }

        public void SetBackColorForAssemblyItem(AssemblyItemModel assemblyItemModel, Color? color, bool useTemporaryLayer = false, Graphics3DView graphics3DView = null)
        {
            // Works like the front-color setter, but on MaterialInfo.Back and its flag.
            ExecuteForHiddenReplacementEntity<Color?>(assemblyItemModel, color, s => s.ShadingProperties.Any(v => v.MaterialInfo.Back.LocalPropertiesSet.HasFlag(ColorMaterialProperties.Diffuse)), (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();

                if (color == null)
                {
                    styleRemoveCondition(styleChangeProvider.SegmentStateStyle,
                        useTemporaryLayer ? SegmentStateStyle.Layer.Temporary : SegmentStateStyle.Layer.Default);
                }
                else
                {
                    var material = styleApplyCondition(styleChangeProvider.SegmentStateStyle,
                        useTemporaryLayer ? SegmentStateStyle.Layer.Temporary : SegmentStateStyle.Layer.Default).Material;

                    material.MaterialInfo.Back.LocalPropertiesSet |= ColorMaterialProperties.Diffuse;
                    material.MaterialInfo.Back.LocalColor = color.Value;
                }

                styleChangeProvider.EndStyleChange();
            }, true, graphics3DView != null ? graphics3DView.Index : -1);
        }

        public void SetStaticModel(bool enabled)
        {
            // If nothing changes or the graphics model is not loaded, the call returns early.
            // Before loading, _isStaticModel is not updated, so the request is dropped rather than
            // stored.
            if (enabled == _isStaticModel || !_isGraphicsModelLoaded)
            {
                return;
            }

            _isStaticModel = enabled;

            foreach (var cadModel in CADModelItemModels.Select(model => model.CADModel))
            {
                // The attribute is set on each CAD model's root segment. Disabling writes
                // StaticModel.None rather than clearing the setting.
                cadModel.GetModel().GetSegmentKey().GetPerformanceControl().SetStaticModel(_isStaticModel ? Performance.StaticModel.Attribute : Performance.StaticModel.None);
            }

            // An exhaustive update follows, since the static-model setting changes how every
            // segment is drawn.
            ExhaustiveUpdateCanvas();
        }

        /// <summary>
        /// Sets opacity on one view. The predicate tests the style's UseOpacity flag.
        /// </summary>
        public void SetAlphaForAssemblyItem(AssemblyItemModel assemblyItemModel, float alpha, int viewIndex, bool useTemporaryLayer = false)
        {
            ExecuteForHiddenReplacementEntity<float?>(assemblyItemModel, alpha, s => s.UseOpacity, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();

                // The alpha is written only when the provider's style is on the Default layer.
                // Otherwise Begin/EndStyleChange still run, but nothing changes.
                if (styleChangeProvider.SegmentStateStyle.Layer == SegmentStateStyle.Layer.Default)
                {
                    styleApplyCondition(styleChangeProvider.SegmentStateStyle,
                        useTemporaryLayer ? SegmentStateStyle.Layer.Temporary : SegmentStateStyle.Layer.Default).Alpha.Alpha = alpha;
                }
                styleChangeProvider.EndStyleChange();
            }, true, viewIndex);
        }

        /// <summary>
        /// Sets the render mode for one item in one view. When clearConflicts is on and the item's
        /// effective mode is HiddenLines, the conflicting styles around it are resolved first.
        /// </summary>
        public void SetRenderModeForAssemblyItem(AssemblyItemModel assemblyItemModel, RenderMode renderMode, int viewIndex, bool clearConflicts)
        {
            // The pre-change provider clears the layer's existing apply condition and hands back
            // the shared programmatic style provider. The post-change provider only clears the
            // condition.
            static SegmentStateStyleModel PreStyleChangeProvider(SegmentStateStyle style, SegmentStateStyle.Layer layer)
            {
                style.RemoveStyleApplyCondition(layer);
                return ProgrammaticSegmentStateStyleModel.StyleProvider;
            }

            static void PostStyleChangeProvider(SegmentStateStyle style, SegmentStateStyle.Layer layer)
            {
                style.RemoveStyleApplyCondition(layer);
            }

            // The effective mode can come from an ancestor; renderModeAssemblyItemModel is the
            // item that supplies it. It is read once, before any changes below.
            var netRenderMode = assemblyItemModel.GetNetRenderMode(viewIndex, out var renderModeAssemblyItemModel);

            if (clearConflicts && netRenderMode.HasValue && netRenderMode.Value == RenderMode.HiddenLines)
            {
                // Each sibling not excluded from tree processing gets HiddenLines itself. Its
                // styled children, gathered first with their own modes, then have those modes
                // applied again by recursion.
                var siblingNodes = assemblyItemModel.GatherSiblingNodes(viewIndex);

                foreach (var siblingNode in siblingNodes)
                {
                    if (!siblingNode.ExcludeFromTreeUtilitiesProcessing)
                    {
                        var childModels = new Dictionary<AssemblyItemModel, RenderMode>();
                        siblingNode.GatherStyledChildModels(viewIndex, ref childModels);
                        ExecuteForHiddenReplacementEntity<RenderMode?>(siblingNode, viewIndex, netRenderMode.Value, PreStyleChangeProvider, PostStyleChangeProvider, true, true);

                        foreach (var childModel in childModels.Keys)
                        {
                            SetRenderModeForAssemblyItem(childModel, childModels[childModel], viewIndex, clearConflicts);
                        }
                    }
                }

                // The mode is then cleared from the item that supplied the effective HiddenLines,
                // now that the siblings carry it.
                ExecuteForHiddenReplacementEntity<RenderMode?>(renderModeAssemblyItemModel, viewIndex, null, PreStyleChangeProvider, PostStyleChangeProvider, false, false);
            }

            // Finally the requested mode is set on the item itself, in every case.
            ExecuteForHiddenReplacementEntity<RenderMode?>(assemblyItemModel, viewIndex, renderMode, PreStyleChangeProvider, PostStyleChangeProvider, true, true);
        }

        public void SetRenderModeForAssemblyItem(AssemblyItemModel assemblyItemModel, RenderMode renderMode)
        {
            // Uses AssociatedViewIndex and always clears conflicts.
            SetRenderModeForAssemblyItem(assemblyItemModel, renderMode, AssociatedViewIndex, true);
        }

        public RenderMode? GetRenderModeForAssemblyItem(AssemblyItemModel assemblyItemModel)
        {
            return assemblyItemModel.GetNetRenderMode(AssociatedViewIndex, out _);
        }

        public void SetInvisibleStateForAssemblyItem(AssemblyItemModel assemblyItemModel, bool isInvisible)
        {
            // Only this overload raises UpdateInvisibleStateForAssemblyItem after the change; the
            // per-view variant below does not.
            ExecuteForHiddenReplacementEntity<bool>(assemblyItemModel, isInvisible, s => s.LocalVisibility.LocalData == isInvisible);

            UpdateInvisibleStateForAssemblyItem?.Invoke(this, assemblyItemModel);
        }

        public void SetInvisibleStateForAssemblyItemInView(AssemblyItemModel assemblyItemModel, bool isInvisible, int viewIndex)
        {
            ExecuteForHiddenReplacementEntity<bool>(assemblyItemModel, isInvisible, s => s.LocalVisibility.LocalData == isInvisible, viewIndex);
        }

        public void SetInvisibleStyleForAssemblyItem(AssemblyItemModel assemblyItemModel, bool isInvisible, int viewIndex, SegmentStateStyle.Layer layer = SegmentStateStyle.Layer.Default)
        {
            // Writes LocalVisibility on the given layer through the apply condition, inside a
            // style-change bracket.
            ExecuteForHiddenReplacementEntity(assemblyItemModel, viewIndex, isInvisible, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();
                styleApplyCondition(styleChangeProvider.SegmentStateStyle, layer).LocalVisibility.LocalData = isInvisible;
                styleChangeProvider.EndStyleChange();
            });
        }

        public void SetTransformStyleForAssemblyItem(AssemblyItemModel assemblyItemModel, MatrixKit matrix, int viewIndex, SegmentStateStyle.Layer layer = SegmentStateStyle.Layer.Default)
        {
            ExecuteForHiddenReplacementEntity(assemblyItemModel, viewIndex, matrix, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();
                // The matrix goes on the given layer's transform key, in the same bracket pattern
                // as visibility.
                styleApplyCondition(styleChangeProvider.SegmentStateStyle, layer).TransformKey.Matrix = matrix;
                styleChangeProvider.EndStyleChange();
            });
        }

        public void SetInvisibleStyleForAssemblyItemInAllViews(AssemblyItemModel assemblyItemModel, bool isInvisible, SegmentStateStyle.Layer layer = SegmentStateStyle.Layer.Default)
        {
            // Loops over MaxNumberOfGraphicsViews indices rather than Graphics3DViews.Length.
            for (var i = 0; i < MaxNumberOfGraphicsViews; i++)
            {
                SetInvisibleStyleForAssemblyItem(assemblyItemModel, isInvisible, i, layer);
            }
        }

        public void SetInvisibleStyleForAssemblyItemInSelectedView(AssemblyItemModel assemblyItemModel, bool isInvisible, SegmentStateStyle.Layer layer = SegmentStateStyle.Layer.Default)
        {
            SetInvisibleStyleForAssemblyItem(assemblyItemModel, isInvisible, SelectedGraphics3DView.Index, layer);
        }

        /// <summary>
        /// A SceneItemModel is never highlighted itself; its children are highlighted one by one.
        /// Other items use the selected window's highlight control.
        /// </summary>
        public void SetHighlightForAssemblyItem(AssemblyItemModel assemblyItemModel, bool isHighlighted)
        {
            if (assemblyItemModel is SceneItemModel sceneModel)
            {
                foreach (var child in sceneModel.Children)
                {
                    SetHighlightForAssemblyItem(child, isHighlighted);
                }
                return;
            }

            var highlightControl = SelectedGraphicsView.WindowKey.GetHighlightControl();
            // If the item's segment model has a style for the selected view with a replacement
            // entity set, the style segment is highlighted instead of the item's own keys.
            if (_assemblyItemStateSegments.TryGetValue(assemblyItemModel, out var segmentStateModel) && segmentStateModel.TryGetSegmentStateStyle(SelectedGraphics3DView.Index, out var segmentStateStyle)
                && segmentStateStyle.IsReplacementEntitySet)
            {
                var replacementEntity = segmentStateModel.StyleSegmentKey;
                if (isHighlighted)
                {
                    highlightControl.Highlight(replacementEntity, HighlightOptionsKit);
                }
                else
                {
                    highlightControl.Unhighlight(replacementEntity, HighlightOptionsKit);
                }
                return;
            }

            // Without a replacement entity, an item with a segment key is highlighted by its key
            // path to the view, and one without is highlighted by its own Key.
            var viewPathKey = assemblyItemModel.KeyPathToView;
            var noSegmentKey = assemblyItemModel.SegmentKey == null;
            var highlightOptionsKit = HighlightOptionsKit;
            if (isHighlighted)
            {
                if (noSegmentKey)
                {
                    highlightControl.Highlight(assemblyItemModel.Key, HighlightOptionsKit);
                }
                else
                {
                    highlightControl.Highlight(viewPathKey, highlightOptionsKit);
                }
            }
            else
            {
                if (noSegmentKey)
                {
                    highlightControl.Unhighlight(assemblyItemModel.Key, HighlightOptionsKit);
                }
                else
                {
                    highlightControl.Unhighlight(viewPathKey, highlightOptionsKit);
                }
            }
        }

        /// <summary>
        /// PMI keys are highlighted with HighlightPMIOptionsKit, which is kept separate from the
        /// assembly-item highlight options.
        /// </summary>
        public void SetPMIHighlight(Key key, bool isHighlighted)
        {
            var highlightSegmentKey = SelectedGraphicsView.WindowKey.GetHighlightControl();
            if (isHighlighted)
            {
                highlightSegmentKey.Highlight(key, HighlightPMIOptionsKit);
            }
            else
            {

                highlightSegmentKey.Unhighlight(key, HighlightPMIOptionsKit);
            }
        }

        public void SetUnselectableStateForAssemblyItem(AssemblyItemModel assemblyItemModel, bool isUnselectable, int viewIndex)
        {
            // No apply action is passed here. The only action given clears the Default-layer
            // condition, and the trailing flags are the same as in
            // SetReplacementEntityForAssemblyItem.
            ExecuteForHiddenReplacementEntity(assemblyItemModel, viewIndex, isUnselectable, null, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();
                styleRemoveCondition(styleChangeProvider.SegmentStateStyle, SegmentStateStyle.Layer.Default);
                styleChangeProvider.EndStyleChange();
            }, false, true);
        }

        public void SetReplacementEntityForAssemblyItem(AssemblyItemModel assemblyItemModel, Key replacementEntity)
        {
            // Targets the selected 3D view.
            SetReplacementEntityForAssemblyItem(SelectedGraphics3DView, assemblyItemModel, replacementEntity);
        }

        public void SetReplacementEntityForAssemblyItem(Graphics3DView graphics3DView, AssemblyItemModel assemblyItemModel, Key replacementEntity)
        {
            // The first action stores the key on the Default-layer style's ReplacementEntity. The
            // second action clears that layer's condition.
            ExecuteForHiddenReplacementEntity(assemblyItemModel, graphics3DView.Index, replacementEntity, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();
                var segmentStateStyle = styleApplyCondition(styleChangeProvider.SegmentStateStyle, SegmentStateStyle.Layer.Default);

                segmentStateStyle.ReplacementEntity.Key = replacementEntity;

                styleChangeProvider.EndStyleChange();

            }, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
            {
                styleChangeProvider.BeginStyleChange();
                styleRemoveCondition(styleChangeProvider.SegmentStateStyle, SegmentStateStyle.Layer.Default);
                styleChangeProvider.EndStyleChange();
            }, false, true);
        }

        public void ClearCurrentSelection()
        {
            // Publishes four messages with null payloads on the UI thread, one each for assembly
            // items, annotations, markups and section profiles.
            Events.PublishOnUIThread(new AssemblyItemSelectedMessage(null, false));
            Events.PublishOnUIThread(new AnnotationItemSelectedMessage(null, false));
            Events.PublishOnUIThread(new MarkupSelectedMessage(null, false, true));
            Events.PublishOnUIThread(new SectionProfileSelectedMessage(null, false));
        }

        public void SetPMIByAnnotationPlaneHighlightForAssemblyItem(AssemblyItemModel assemblyItemModel, bool isHighlighted)
        {
            // Runs for every view index up to MaxNumberOfGraphicsViews, passing only the
            // Default-layer removal action.
            for (var i = 0; i < MaxNumberOfGraphicsViews; i++)
            {
                ExecuteForHiddenReplacementEntity(assemblyItemModel, i, isHighlighted, null, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
                {
                    styleChangeProvider.BeginStyleChange();
                    styleRemoveCondition(styleChangeProvider.SegmentStateStyle, SegmentStateStyle.Layer.Default);
                    styleChangeProvider.EndStyleChange();
                }, false, true);
            }
        }

        public void SetAnnotationPlaneHighlightForAssemblyItem(AssemblyItemModel assemblyItemModel, bool isHighlighted)
        {
            // Runs over every view index in the same pattern: no apply action, with the
            // Default-layer removal action and the same flags.
            for (var i = 0; i < MaxNumberOfGraphicsViews; i++)
            {
                ExecuteForHiddenReplacementEntity(assemblyItemModel, i, isHighlighted, null, (styleChangeProvider, styleApplyCondition, styleRemoveCondition) =>
                {
                    styleChangeProvider.BeginStyleChange();
                    styleRemoveCondition(styleChangeProvider.SegmentStateStyle, SegmentStateStyle.Layer.Default);
                    styleChangeProvider.EndStyleChange();
                }, false, true);
            }
        }
    }
}
