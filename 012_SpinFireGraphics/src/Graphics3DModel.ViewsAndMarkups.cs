/*
 * Fans per-item display settings, section-cut styling, view selection, initial viewport
 * restoration and markup placement out across the model's array of 3D views, and formats volume
 * and weight values. Most per-item setters hand a value plus setter and flush callbacks to
 * SetAssemblyItemStatePropertyFromGraphics3DView, and a viewIndex of -1 means every view. The
 * assembly tree shows the item states of only one view at a time: AssociatedViewIndex records
 * which, and UpdateAssemblyTreeState resets that view's items before pushing another view's
 * states. Subassembly changes are meant to be bracketed by PrepareForSubassemblyChange and
 * ResetSettingsAfterSubassemblyChange, which suspend and then restore auto-update and plane
 * resizing.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.Controls.TreeListView;
using UnitsNet;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Messages;
using SpinFire.IO.Options.Visualization;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Data.Markups.Linear;
using System.Linq;
using UnitsNet.Units;
using System.Windows.Media;
using LengthUnit = SpinFire.IO.Data.Markups.Linear.LengthUnit;
using ViewItemModel = SpinFire.Graphics.Models.Views.ViewItemModel;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel : GraphicsModel, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// The matrix is the value handed to the shared helper; the first callback applies it, as a
        /// preview when isPreviewTransform is set, and the second callback flushes any pending
        /// preview transform for the item.
        /// </summary>
        public void SetTransformForAssemblyItem(AssemblyItemModel assemblyItemModel, MatrixKit transformMatrix, bool isPreviewTransform = false)
        {
            SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, transformMatrix,
                (graphics3DView, item, s) => graphics3DView.SetTransformForAssemblyItem(item,
                    s, isPreviewTransform),
                (g, item, s) => g.FlushPreviewTransformForAssemblyItem(item));
        }

        /// <summary>
        /// Passes a null value and no setter, so only the flush callback supplies work for the
        /// item.
        /// </summary>
        public void FlushTemporaryStyleForAssemblyItem(AssemblyItemModel assemblyItemModel)
        {
            SetAssemblyItemStatePropertyFromGraphics3DView<object>(assemblyItemModel, null,
                null,
                (g, item, s) => g.FlushTemporaryStyleForAssemblyItem(item), true);
        }

        public void SetHideSurfacesAndSolidsForAssemblyItem(AssemblyItemModel assemblyItemModel, bool hideSurfacesAndSolids)
        {
            SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, hideSurfacesAndSolids, (graphics3DView, item, b)
                => graphics3DView.SetHideSurfacesAndSolidsForAssemblyItem(item, b));
        }

        public void SetHideCurvesAndPolywiresForAssemblyItem(AssemblyItemModel assemblyItemModel, bool hideCurvesAndPolywires)
        {
            SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, hideCurvesAndPolywires, (graphics3DView, item, b)
                => graphics3DView.SetHideCurvesAndPolywiresForAssemblyItem(item, b));
        }

        public void SetHidePointsForAssemblyItem(AssemblyItemModel assemblyItemModel, bool hidePoints)
        {
            SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, hidePoints, (graphics3DView, item, b)
                => graphics3DView.SetHidePointsForAssemblyItem(item, b));
        }

        /// <summary>
        /// A viewIndex of -1 recurses once per view index from 0 to MaxNumberOfGraphicsViews - 1,
        /// so every view gets the colour. A null colour is passed through unchanged to the per-view
        /// setter.
        /// </summary>
        public void SetSectionProfileColorForAssemblyItem(AssemblyItemModel assemblyItemModel, Color? sectionProfileColor, int viewIndex = -1)
        {
            if (viewIndex == -1)
            {
                for (int iView = 0; iView < MaxNumberOfGraphicsViews; iView++)
                {
                    SetSectionProfileColorForAssemblyItem(assemblyItemModel, sectionProfileColor, iView);
                }
            }
            else
            {
                // The Scene itself is never styled here; the colour goes to each direct child of
                // its branch instead. With -1 and four views, that means four passes, each of
                // which walks the children.
                if (assemblyItemModel == Scene)
                {
                    foreach (AssemblyItemModel assemblyChild in assemblyItemModel.AssemblyBranchItemModel.Children)
                    {
                        SetSectionProfileColorForAssemblyItem(assemblyChild, sectionProfileColor, viewIndex);
                    }
                }
                else
                {
                    SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, viewIndex, sectionProfileColor,
                        (graphics3DView, item, color) => graphics3DView.SetSectionProfileColorForAssemblyItem(item, color),
                        (g, item, color) => g.FlushTemporaryStyleForAssemblyItem(item)
                        );
                }
            }
        }

        /// <summary>
        /// Same -1 fan-out as the section profile colour, but the Scene is passed straight to the
        /// helper with no setter callback and applyStyle false. The only work is the flush
        /// callback.
        /// </summary>
        public void SetCutEdgeColorForAssemblyItem(AssemblyItemModel assemblyItemModel, Color? color, int viewIndex = -1)
        {
            if (viewIndex == -1)
            {
                for (int iView = 0; iView < MaxNumberOfGraphicsViews; iView++)
                {
                    SetCutEdgeColorForAssemblyItem(assemblyItemModel, color, iView);
                }
            }
            else
            {
                SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, viewIndex, color,
                    null,
                    (g, item, c) =>
                    {
                        // Only tessellated surface items get their temporary style flushed; other
                        // item types keep whatever the helper did with the colour.
                        if (item is TessellatedSurfaceItemModel)
                        {
                            g.FlushTemporaryStyleForAssemblyItem(item);
                        }
                    },
                    applyStyle: false);
            }
        }

        /// <summary>
        /// The first call hides cut material for the Scene in every view, and only if the Scene has
        /// children. The flag is set either way, so that step runs at most once per instance. Every
        /// call then switches the cut edge colour on or off.
        /// </summary>
        public void SetSectionCut(bool isEnabled)
        {
            if (!_isSectionCutInitialized)
            {
                if (Scene?.Children != null)
                {
                    foreach (Graphics3DView graphics3DView in Graphics3DViews) //SetWhetherCutMaterialIsHidden
                    {
                        Scene.SetWhetherCutMaterialIsHidden(true, graphics3DView.Index, true, true);
                    }
                }
                _isSectionCutInitialized = true;
            }

            SetCutEdgeColor(isEnabled);
        }

        /// <summary>
        /// Disabling passes a null colour rather than a default one, and the Scene is styled in
        /// every view because viewIndex defaults to -1.
        /// </summary>
        public void SetCutEdgeColor(bool isEnabled)
        {
            SetCutEdgeColorForAssemblyItem(Scene, isEnabled ? ProfileEdgeColor : null);
        }

        /// <summary>
        /// -1 goes to the overload without a view index. Any other index applies the state and the
        /// style separately, each gated by its own flag, so a caller can update one without the
        /// other.
        /// </summary>
        public void SetSectionCutMaterialForAssemblyItem(AssemblyItemModel assemblyItemModel, bool sectionCutMaterial, int viewIndex, bool hideCutMaterial = true, bool applyState = true, bool applyStyle = true)
        {
            if (viewIndex == -1)
            {
                SetSectionCutMaterialForAssemblyItem(assemblyItemModel, sectionCutMaterial, hideCutMaterial, applyState, applyStyle);
            }
            else
            {
                if (applyState)
                {
                    SetSectionCutMaterialStateForAssemblyItem(assemblyItemModel, sectionCutMaterial, viewIndex);
                }
                if (applyStyle)
                {
                    SetSectionCutMaterialStyleForAssemblyItem(assemblyItemModel, sectionCutMaterial, viewIndex, hideCutMaterial);
                }
            }
        }

        /// <summary>
        /// Runs after a subassembly finishes loading. It copies the startup item states into the
        /// parent's CAD model and initialises the views, fitting the model only when both auto zoom
        /// fit and auto view update are on. It then records the subassembly, updates parent and
        /// containing-assembly view models, and raises SubassemblyLoaded last.
        /// </summary>
        public void OnSubassemblyLoaded(SubassemblyItemModel subassemblyItemModel, string originalFilename, bool isCADModelLoaded)
        {
            foreach (KeyValuePair<AssemblyItemModel, AssemblyItemState> itemState in subassemblyItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel)
            {
                subassemblyItemModel.Parent.CADModelItemModel.AddStartupAssemblyItemState(itemState.Key, itemState.Value);
            }

            InitGraphicsViews(subassemblyItemModel, isCADModelLoaded,
                isModelFit: AutoZoomFitEnabled && AutoUpdateViewEnabled);
            // When auto zoom fit is off, the views are shown here explicitly.
            if (!AutoZoomFitEnabled)
            {
                Graphics3DViews.Apply(g => g.Show());
            }

            // Both collections are created lazily on first use, so callers elsewhere must tolerate
            // them being null before any subassembly has loaded.
            if (SubassemblyItemModels == null)
            {
                SubassemblyItemModels = new List<SubassemblyItemModel>();
            }
            SubassemblyItemModels.Add(subassemblyItemModel);
            if (isCADModelLoaded)
            {
                if (LoadedSubassembliesByFilePath == null)
                {
                    LoadedSubassembliesByFilePath = new Dictionary<string, List<SubassemblyItemModel>>();
                }

                // One file path can map to several loaded subassemblies; the same file loaded
                // twice adds a second entry to the same list rather than replacing it.
                if (!LoadedSubassembliesByFilePath.TryGetValue(originalFilename, out var loadedSubAssemblies))
                {
                    loadedSubAssemblies = new List<SubassemblyItemModel>();
                    LoadedSubassembliesByFilePath.Add(originalFilename, loadedSubAssemblies);
                }
                loadedSubAssemblies.Add(subassemblyItemModel);
                // Assemblies recorded as containing this file are told that their could-be-loaded
                // state changed; null entries and null view models are skipped.
                if (AssembliesContainingSubassembliesByFilePath != null && AssembliesContainingSubassembliesByFilePath.ContainsKey(originalFilename))
                {
                    var containingSubassemblyItemModels = AssembliesContainingSubassembliesByFilePath[originalFilename].Select(a => a?.AssemblyBranchItemModel);

                    foreach (var containingSubassemblyItemModel in containingSubassemblyItemModels)
                    {
                        containingSubassemblyItemModel?.AssemblyBranchItemViewModel?.NotifyOfSubassemblyCouldBeLoadedChanged();
                    }
                }
            }

            subassemblyItemModel.Parent.AssemblyBranchItemViewModel?.NotifyOfLoadingComplete();
            (subassemblyItemModel.Parent as ProductOccurrenceItemModel)?.ClearMetadata();

            SubassemblyLoaded?.Invoke(this, new SubassemblyEventArgs(subassemblyItemModel));
        }

        /// <summary>
        /// Returns the current auto-update and resize-prevention settings and then turns updates
        /// off and resizing prevention on. The caller must hand the returned values to
        /// ResetSettingsAfterSubassemblyChange to restore them.
        /// </summary>
        public void PrepareForSubassemblyChange(out bool autoUpdateViewEnabled, out bool isPreventResizePlane)
        {
            autoUpdateViewEnabled = AutoUpdateViewEnabled;
            isPreventResizePlane = IsPreventResizePlane;

            AutoUpdateViewEnabled = false;
            IsPreventResizePlane = true;
        }

        public void ResetSettingsAfterSubassemblyChange(bool autoUpdateViewEnabled, bool isPreventResizePlane)
        {
            // The section plane is resized once here, whatever the suspended flag says, so it fits
            // the changed geometry before the settings are restored.
            if (SectionCutModel.IsEnabled)
            {
                SectionCutModel.ResizePlane();
            }

            // Views are refreshed only if auto-update was on before the change. The original flags
            // are restored only after that refresh.
            if (autoUpdateViewEnabled)
            {
                RefreshViews();
            }

            IsPreventResizePlane = isPreventResizePlane;
            AutoUpdateViewEnabled = autoUpdateViewEnabled;
        }

        public void OnVisibilityChanged(AssemblyItemModel assemblyItem)
        {
            // Wraps the item in child event arguments tagged as a visibility change.
            VisibilityChanged.Invoke(new ChildEventArgs<AssemblyItemModel>(assemblyItem, ChildActionType.VisibilityChanged));
        }

        public void SetAngleProjection(AngleProjection angleProjection)
        {
            // The projection must be stored before the default view item models are reapplied,
            // because they are rebuilt from it.
            SelectedAngleProjection = angleProjection;
            _graphicsLayoutsModel.ApplyDefaultViewItemModels();
        }

        public void SetCameraProjection(CameraProjection cameraProjection)
        {
            SelectedGraphics3DView.SetCameraProjection(cameraProjection);
        }

        public void ApplyViewItemModel(ViewItemModel viewItemModel)
        {
            SelectedGraphics3DView.ApplyViewItemModel(viewItemModel);
        }

        /// <summary>
        /// The transaction observer gets true at the start and false at the end, and
        /// IsInitialViewportSetup is true in between, so listeners can tell restoration-driven
        /// changes from user ones. Markups are drawn after the observer is closed.
        /// </summary>
        public void ApplyInitialViewportsSettings()
        {
            _applyInitialViewportsSettingsTransactionObserver.OnNext(true);
            IsInitialViewportSetup = true;
            // The startup user view, if one exists, goes to the selected view through
            // ApplyViewItemModel.
            ViewItemModel defaultViewItemModel = Views3DModel.UserViewGroupModel.GetViewItemModels().Find(vi => vi.ViewData is UserViewData { IsStartup: true });
            bool isDefaultViewSetFromContext = defaultViewItemModel != null;
            if (isDefaultViewSetFromContext || InitialGraphics3DViewsData != null)
            {
                if (isDefaultViewSetFromContext)
                {
                    ApplyViewItemModel(defaultViewItemModel);
                }

                if (InitialGraphics3DViewsData != null)
                {
                    Graphics3DViewData[] graphics3DViewDatas = InitialGraphics3DViewsData.Graphics3DViews;
                    for (int viewIndex = 0; viewIndex < graphics3DViewDatas.Length; viewIndex++)
                    {
                        Graphics3DViewData graphics3DViewData = graphics3DViewDatas[viewIndex];
                        // When a startup view was applied, saved data for view 0 is skipped so it
                        // doesn't overwrite that view. For example, with saved data for views 0, 1
                        // and 2, only views 1 and 2 are restored here.
                        if (!isDefaultViewSetFromContext || graphics3DViewData.Graphics3DViewIndex != 0)
                        {
                            ViewItemModel viewItemModel;
                            switch (graphics3DViewData.ViewItemModelType)
                            {
                                case ViewItemModel.ViewType.User:
                                case ViewItemModel.ViewType.SectionProfiles:
                                    // User and section-profile views are matched by comparing the
                                    // saved id with the Guid's string form.
                                    viewItemModel = Views3DModel.UserViewGroupModel.GetViewItemModels().Cast<UserViewItemModel>().FirstOrDefault(uv => uv.Guid.ToString() == graphics3DViewData.ViewItemModelId);
                                    break;
                                case ViewItemModel.ViewType.CrossSection:
                                    viewItemModel = Views3DModel.StandardViewGroupModel.GetViewItemModels().Find(vi => vi.Type == ViewItemModel.ViewType.CrossSection);
                                    if (viewItemModel != null)
                                    {
                                        // The saved section data is written onto the shared view
                                        // item model itself, not onto a per-view copy.
                                        viewItemModel.ViewData.SectionData = graphics3DViewData.SectionData;
                                    }
                                    break;
                                case ViewItemModel.ViewType.CAD:
                                case ViewItemModel.ViewType.DefaultCAD:
                                    // CAD views are matched on their Id string. Like the
                                    // cross-section branch, a match gets the saved section data.
                                    viewItemModel = Views3DModel.CADViewGroupModel.GetViewItemModels().Cast<CADViewItemModel>().FirstOrDefault(cv => cv.Id == graphics3DViewData.ViewItemModelId);
                                    if (viewItemModel != null)
                                    {
                                        viewItemModel.ViewData.SectionData = graphics3DViewData.SectionData;
                                    }
                                    break;
                                default:
                                    // Any other type is treated as a standard view and is matched
                                    // on camera direction.
                                    viewItemModel = Views3DModel.StandardViewGroupModel.GetViewItemModels().Cast<StandardViewItemModel>().FirstOrDefault(sv => sv.ViewData.CameraDirection == graphics3DViewData.CameraDirection);
                                    if (viewItemModel != null)
                                    {
                                        viewItemModel.ViewData.SectionData = graphics3DViewData.SectionData;
                                    }
                                    break;
                            }
                            // UserViewGroupModel is not fully initialized during first initialization (contexts which have not executed GeometryViewsLoadingCommand).
                            // In this case specify initial view item model as Standard Isometric view.
                            if (viewItemModel == null)
                            {
                                viewItemModel = Views3DModel.StandardViewGroupModel.GetViewItemModels().Cast<StandardViewItemModel>().FirstOrDefault(sv => sv.ViewData.CameraDirection == Graphics3DView.CameraDirection.Isometric);
                            }

                            // Tree state is pushed only when some view's states are already in the
                            // tree.
                            if (AssociatedViewIndex != -1)
                            {
                                // Update tree state with saved updates from other view
                                UpdateAssemblyTreeState(graphics3DViewData.Graphics3DViewIndex);
                            }

                            Graphics3DViews[graphics3DViewData.Graphics3DViewIndex].ApplyViewItemModel(viewItemModel, graphics3DViewData: graphics3DViewData);

                            // The active layout is attached only on the first restored view that
                            // finds the control without a layout.
                            if (!ViewControl.HasLayout)
                            {
                                ViewControl.AttachLayout(ActiveLayout);
                            }
                        }
                    }

                    // Update tree state with saved updates from other view. This view should be updated separately because it is not included in graphics3DViewDatas
                    UpdateAssemblyTreeState(0);
                }
            }
            else
            {
                // With neither a startup view nor saved data, only the selected camera projection
                // is applied.
                SetCameraProjection(SelectedCameraProjection);
            }

            IsInitialViewportSetup = false;
            _applyInitialViewportsSettingsTransactionObserver.OnNext(false);

            DrawMarkups();
        }

        /// <summary>
        /// Returns null when the point lies outside every view rectangle of the selected layout.
        /// </summary>
        public Graphics3DView GetGraphics3DViewHoveredByMouse(WindowPoint point)
        {
            ViewRectangle viewRectangle = _graphicsLayoutsModel.SelectedLayout.GetViewRectangleByPoint(point);
            return viewRectangle == null ? null : viewRectangle.Graphics3DView;
        }

        public void SelectView(Graphics3DView graphics3DView, bool checkSelectedGraphicsView = true)
        {
            // Skips disallowed selection and, unless the check is turned off, reselection of the
            // view that is already selected.
            if (!IsViewSelectionAllowed || (checkSelectedGraphicsView && SelectedGraphics3DView == graphics3DView))
            {
                return;
            }

            // The local is true only when resizing was not already being prevented, so this call
            // owns the suspension. Only then does it resize the plane and clear the flag at the
            // end; a caller that suspended resizing itself keeps it suspended.
            bool isPreventResizePlane = !IsPreventResizePlane;
            IsPreventResizePlane = true; //avoid excessive plane resizings 

            Graphics3DView prevSelectedGraphics3DView = SelectedGraphics3DView;

            foreach (Graphics3DView graphics3DView1 in Graphics3DViews)
            {
                if (graphics3DView1 == graphics3DView)
                {
                    // Select is called only when the current layout has views.
                    // SelectedGraphics3DView is updated regardless.
                    if (_graphicsLayoutsModel.SelectedLayout.GraphicsLayoutViews.Count != 0) graphics3DView1.Select();
                    SelectedGraphics3DView = graphics3DView;

                    Interactive3DCanvas?.SelectInteractive3DView(graphics3DView.Index);

                    Events.PublishOnUIThread(new GraphicsViewSelectedMessage(false));
                }
                else
                {
                    graphics3DView1.Deselect();
                }
            }

            // Null when nothing was selected before, in which case no items are reset and only the
            // new view's states are pushed to the tree.
            List<AssemblyItemModel> assemblyItemsToRemove = prevSelectedGraphics3DView?.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();

            UpdateAssemblyTreeState(assemblyItemsToRemove, false, graphics3DView);

            if (isPreventResizePlane)
            {
                if (SectionCutModel.IsEnabled)
                {
                    SectionCutModel.ResizePlane();
                }
                IsPreventResizePlane = false; //avoid excessive plane resizings 
            }

            OnSelectedViewGeometryDataChanged();
        }

        public void RefreshViews()
        {
            if (AutoZoomFitEnabled)
            {
                foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(g => g != null))
                {
                    // The near clipping limit is set to 0.1 before each zoom fit. Null views are
                    // skipped.
                    graphics3DView?.SegmentKey.GetCameraControl().SetNearLimit(0.1f);
                    graphics3DView?.ZoomFit(true);
                }
            }

            // Markups and the canvas are redrawn only once the first view exists.
            if (Graphics3DViews[0] != null)
            {
                DrawMarkups();
                UpdateCanvas();
            }
        }

        public SegmentKey SegmentStyleKey
        {
            get { return _segmentStyleKey; }
            private set { _segmentStyleKey = value; }
        }

        public void UpdateAssemblyTreeState(int viewIndex)
        {
            UpdateAssemblyTreeState(Graphics3DViews[viewIndex]);
        }

        /// <summary>
        /// Does nothing when no view's states are in the tree or when this view's states already
        /// are. Otherwise it resets the items of the associated view and then pushes this view's
        /// states.
        /// </summary>
        public void UpdateAssemblyTreeState(Graphics3DView graphics3DView)
        {
            if (AssociatedViewIndex != -1 && AssociatedViewIndex != graphics3DView.Index)
            {
                UpdateAssemblyTreeState(Graphics3DViews[AssociatedViewIndex].AssemblyItemStatesByAssemblyItemModel.Keys.ToArray(), false, graphics3DView);
            }
        }

        public void UpdateAssemblyTreeState(IEnumerable<AssemblyItemModel> assemblyItemsToRemove, bool applyStyles, Graphics3DView graphics3DView)
        {
            if (assemblyItemsToRemove != null)
            {
                foreach (var assemblyItemModel in assemblyItemsToRemove)
                {
                    // Tree states for this view index are reset. The third argument is false only
                    // for a CAD model item while the model-compare results view is active.
                    assemblyItemModel.ResetTreeStates(graphics3DView.Index, applyStyles, !(assemblyItemModel is CADModelItemModel) ||
                                                       !(Interactive3DCanvas?.Browser3DAssemblyViewModel?.IsModelCompareResultsViewModelActive ?? false));
                    // A cached segment state with no style left is dropped, so the cache keeps
                    // only items that still carry styling.
                    if (ContainsSegmentStatesByAssemblyItemModel(assemblyItemModel, out var cachedSegmentState) && !cachedSegmentState.IsAnyStyleSet())
                    {
                        _assemblyItemStateSegments.Remove(assemblyItemModel);
                    }
                }
            }

            // The entries are copied to a list first, so the loop doesn't enumerate the live
            // dictionary.
            foreach (KeyValuePair<AssemblyItemModel, AssemblyItemState> itemStates in graphics3DView.AssemblyItemStatesByAssemblyItemModel.ToList())
            {
                itemStates.Key.UpdateTreeStates(itemStates.Value, graphics3DView.Index, applyStyles);
            }

            // Records this view as the one whose states the tree now reflects; later calls use it
            // to know which items to reset.
            AssociatedViewIndex = graphics3DView.Index;
        }

        public void DeleteShellIdentitiesWithoutBRepByKey(SegmentKey solidSegmentKey)
        {
            // No-op when the dictionary is null or has no entry for the key.
            if (_keyNamesBySegment?.ContainsKey(solidSegmentKey) ?? false)
            {
                _keyNamesBySegment.Remove(solidSegmentKey);
            }
        }
 
        private bool ContainsSegmentStatesByAssemblyItemModel(AssemblyItemModel assemblyItemModel, out SegmentStateModel segmentState) => _assemblyItemStateSegments.TryGetValue(assemblyItemModel, out segmentState);

        public void SelectMainView()
        {
            // The check for an already selected view is turned off, so the tree state and plane
            // sizing are refreshed even when the main view is already selected.
            SelectView(_graphicsLayoutsModel.LayoutMainView, false);
        }

        public ViewItemModel NewUserView(string name, bool startup, bool isApplyModel = true)
        {
            // The new user view captures the selected view's current state and is registered with
            // the user view group.
            UserViewItemModel userViewItemModel = SelectedGraphics3DView.GenerateUserViewItemModel(name, startup, isApplyModel);
            Views3DModel.UserViewGroupModel.AddUserViewItemModel(userViewItemModel);
            return userViewItemModel;
        }

        public void DeleteUserView(UserViewItemModel userViewItemModel)
        {
            // Every view that shows the user view is detached from it before the model is deleted
            // from the group.
            foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(g => g.UserViewItemModel == userViewItemModel))
            {
                graphics3DView.RemoveViewItemModel();
            }
            Views3DModel.UserViewGroupModel.DeleteUserViewItemModel(userViewItemModel);
        }

        public void UpdateViewsCoordinateSystem()
        {
            foreach (var graphics3DView in Graphics3DViews)
            {
                if (graphics3DView != null)
                {
                    ViewItemModel viewItemModel = graphics3DView.ViewItemModel;
                    // Only orthographic views with a view item model are reapplied; perspective
                    // and empty views keep their current camera.
                    if (viewItemModel != null && graphics3DView.IsOrthographicView)
                    {
                        graphics3DView.ApplyViewItemModel(viewItemModel);
                    }
                }
            }
        }

        public void UpdateViewItemCamera(UserViewItemModel userViewItemModel)
        {
            SelectedGraphics3DView.UpdateViewItemCamera(userViewItemModel);
        }

        public void UpdateViewItemGeometry(UserViewItemModel userViewItemModel)
        {
            SelectedGraphics3DView.UpdateViewItemGeometry(userViewItemModel);
        }

        public void UpdateViewItemSection(UserViewItemModel userViewItemModel)
        {
            SelectedGraphics3DView.UpdateViewItemSection(userViewItemModel);
        }

        public void UpdateViewTypeLabel()
        {
            Graphics3DViews.Apply(g => g.UpdateViewTypeLabel());
        }

        public void UpdateCachedAssemblyItemStates()
        {
            // Rebuilds the cache as one key snapshot per view, indexed the same as
            // Graphics3DViews.
            CachedAssemblyItemStatesByAssemblyItemModelKeys = new AssemblyItemModel[Graphics3DViews.Length][];
            for (int i = 0; i < Graphics3DViews.Length; i++)
            {
                CachedAssemblyItemStatesByAssemblyItemModelKeys[i] = Graphics3DViews[i].AssemblyItemStatesByAssemblyItemModel.Keys.ToArray();
            }
        }

        public void ShowSurfaceThicknessAndCoordinatesPopup(Point surfacePoint, float thickness)
        {
            // The text is built from the surface point, the thickness, the current length unit and
            // _decimalPlaces, and then shown in the measurement popup.
            ShowMeasurementPopup(MarkupUtilities.FormatSurfaceThicknessAndCoordinates(this, 
                LengthUnit, true, surfacePoint, thickness, _decimalPlaces));
        }

        public override void DrawMarkup(MarkupModel markupModel)
        {
            // If we're drawing in a particular view
            if (SelectedGraphics3DView.UserViewItemModel != null)
            {
                SelectedGraphics3DView.AddMarkup(markupModel);
                markupModel.AddMarkupToView(SelectedGraphics3DView);
            }
            // Else, we're in the main view, and drawing everywhere
            else
            {
                DrawInAllViews(markupModel);
            }

            // For composite markups, draw in all views!
            var children = markupModel.GetChildren();
            if (children != null)
            {
                // Each child follows the same rule as its parent markup.
                children.ForEach(child =>
                {
                    if (SelectedGraphics3DView.UserViewItemModel != null)
                    {
                        SelectedGraphics3DView.AddMarkup(child);
                        child.AddMarkupToView(SelectedGraphics3DView);
                    }
                    else
                    {
                        DrawInAllViews(child);
                    }
                });
            }
        }

        public void DrawInAllViews(MarkupModel markupModel, List<Graphics3DView> initialViews = null)
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews)
            {
                // Views listed in initialViews are skipped, as are views showing a user view, so
                // user views never receive these markups.
                if (initialViews == null || !initialViews.Contains(graphics3DView))
                {
                    if (graphics3DView.UserViewItemModel == null)
                    {
                        markupModel.AddMarkupToView(graphics3DView);
                    }
                }
            }
        }

        #region Layout Related
            
        public override void Initialize()
        {
            // Views are created before layouts, and both exist before the base initialisation
            // runs.
            InitializeGraphicsViews();
            InitializeLayouts();
            base.Initialize();
        }
        
        public void DrawInUserViewInstances(MarkupModel markupModel, Graphics3DView userView)
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews)
            {
                // Copies the markup to every other view showing the same user view, leaving out
                // the source view.
                if (graphics3DView != userView && graphics3DView.UserViewItemModel == userView.UserViewItemModel)
                {
                    markupModel.AddMarkupToView(graphics3DView);
                }
            }
        }

        public void IncludeMarkupToViews(MarkupModel markupModel)
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews)
            {
                // Every view is passed the markup, with no check on whether it shows a user view.
                graphics3DView.IncludeMarkupToView(markupModel);
            }
        }
        
        public override void UpdateLanguage()
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews)
            {
                // Each view refreshes its own language-dependent content.
                graphics3DView.UpdateLanguage();
            }
        }

        /// <summary>
        /// Converts the value of volume to the value of cubic units in the specified unit.
        /// </summary>
        /// <param name="value">The value of default volume, may be millimeters or inches based on context settings at the time of loading</param>
        /// <param name="lengthUnit">The unit to convert to.</param>
        public double ConvertVolumeFromDefaultToSpecifiedUnit(double value, LengthUnit lengthUnit)
        {
            // NaN and infinite values are returned unchanged rather than converted.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return value;
            }

            // The stored value is scaled by SolidVolumeScalingFactor and treated as cubic
            // millimetres before any unit conversion.
            Volume convertedValue = Volume.From(value * SolidVolumeScalingFactor, VolumeUnit.CubicMillimeter);
            switch (lengthUnit)
            {
                case LengthUnit.Millimeters: return convertedValue.As(VolumeUnit.CubicMillimeter);
                case LengthUnit.Centimeters: return convertedValue.As(VolumeUnit.CubicCentimeter);
                case LengthUnit.Meters: return convertedValue.As(VolumeUnit.CubicMeter);
                case LengthUnit.Kilometers: return convertedValue.As(VolumeUnit.CubicKilometer);
                case LengthUnit.Feet: return convertedValue.As(VolumeUnit.CubicFoot);
                case LengthUnit.Inches: return convertedValue.As(VolumeUnit.CubicInch);
                case LengthUnit.Yards: return convertedValue.As(VolumeUnit.CubicYard);
                // A mil is 0.001 inch, so a cubic mil is 1e-9 cubic inch; 1 cubic inch becomes 1e9
                // cubic mils.
                case LengthUnit.Mils: return convertedValue.As(VolumeUnit.CubicInch) / 0.000000001;
                // A mile is 63,360 inches, and 63,360 cubed is 254,358,061,056,000 cubic inches
                // per cubic mile.
                case LengthUnit.Miles: return convertedValue.As(VolumeUnit.CubicInch) / 254358061056000.0;
                // A microinch is 1e-6 inch, so a cubic microinch is 1e-18 cubic inch.
                case LengthUnit.MicroInches: return convertedValue.As(VolumeUnit.CubicInch) / 0.000000000000000001;
                // Any unit not listed throws instead of returning a value.
                default: throw new NotImplementedException($"fromUnit: {lengthUnit}");
            }            
        }

        /// <summary>
        /// Formats the value of volume for representing in the view
        /// </summary>
        /// <param name="volume">The volume in the default unit</param>
        /// <param name="displayUnits">Whether to display the units or not</param>
        /// <param name="convert">Whether the value should be converted from default or not. Based on the consumer - we may want to display values 
        /// that were converted through some API that already took our settings in consideration and return converted value.</param>
        public string GetFormattedVolume(double volume, bool displayUnits = true, bool convert = true)
        {
            // Values that are already converted skip the conversion and are only formatted with
            // PrecisionString.
            string formattedVolume = (convert ? ConvertVolumeFromDefaultToSpecifiedUnit(volume, _lengthUnit) : volume).ToString(PrecisionString);
            if (displayUnits)
            {
                // The unit is shown as its abbreviation followed by a superscript 3.
                formattedVolume += $" {MarkupUtilities.GetAbbreviation(_lengthUnit)}³";
            }
            return formattedVolume;
        }

        public string GetFormattedWeight(double weight, bool displayUnits = true)
        {
            // Fixed-point format with DecimalPlaces digits. For example, with 2 places, 3.14159
            // becomes "3.14", followed by the weight abbreviation when units are shown.
            string formattedMass = weight.ToString($"F{DecimalPlaces}");
            if (displayUnits)
            {
                formattedMass +=  $" {WeightUnitAbbreviation}";
            }

            return formattedMass;
        }
            
        #endregion  
    }
}
