/*
 * Keeps the 3D scene in step with model changes: it attaches loaded subassemblies and new
 * coordinate systems to the views, numbers surface shells, commits pending changes, registers CAD
 * models, applies saved materials and view data, and draws the rotation-mode cursor. Several
 * members keep state across calls. _keyNamesBySegment caches shell numbering per segment.
 * _highlightingDisabledCount nests DisableHighlighting/EnableHighlighting pairs. _axisLineKeys
 * holds the cursor lines drawn last so the next redraw can delete them. _isRotationModeCursorOn
 * and _rotationCursorIncludeKey record whether the rotation cursor is currently included in the
 * selected view.
 */
namespace SpinFire.Graphics
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;

    using Caliburn.Micro;

    using HPS;
    using static HPS.Exchange;
    using CADModel = HPS.Exchange.CADModel;
    using UpdateType = HPS.Window.UpdateType;

    using MathNet.Numerics.LinearAlgebra.Double;

    using SpinFire.Common;
    using SpinFire.Common.EventArguments;
    using SpinFire.Common.Extensions;
    using SpinFire.Common.Messages;
    using SpinFire.Common.Properties;
    using SpinFire.Common.Utilities;
    using SpinFire.Common.ViewModels;
    using SpinFire.Controls;
    using SpinFire.Geometry;
    using SpinFire.Graphics.Extensions;
    using SpinFire.Graphics.Interfaces;
    using SpinFire.Graphics.Managers;
    using SpinFire.Graphics.Messages;
    using SpinFire.Graphics.Models.Analysis;
    using SpinFire.Graphics.Models.Assembly;
    using SpinFire.Graphics.Models.Assembly.Serialization;
    using SpinFire.Graphics.Models.Annotations;
    using SpinFire.Graphics.Models.Import;
    using SpinFire.Graphics.Models.Markups;
    using SpinFire.Graphics.Models.Markups.Serialization;
    using SpinFire.Graphics.Models.Views;
    using SpinFire.Graphics.Models.Views.AssemblyItemStates;
    using SpinFire.Graphics.Models.Views.Serialization;
    using SpinFire.Graphics.Utilities;
    using SpinFire.IO.Options.Visualization;

    using ZetaLongPaths;


    public partial class Graphics3DModel : GraphicsModel, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Pairs an assembly item with its replacement so that references into the old subtree can
        /// be moved onto the matching items in the new subtree.
        /// </summary>
        public struct AssemblyItemMoved(AssemblyItemModel oldItem, AssemblyItemModel newItem)
        {
            public readonly AssemblyItemModel OldItem => oldItem;
            public readonly AssemblyItemModel NewItem => newItem;

            /// <summary>
            /// Maps a node under OldItem to its counterpart under NewItem. It walks up the parents
            /// until it reaches OldItem, then walks back down by child index, so both subtrees must
            /// order their children the same way. For example, if the old node is child 2 of child
            /// 0 of OldItem, the result is NewItem's child 0's child 2.
            /// </summary>
            public bool TryFindNewItem(AssemblyItemModel oldDescendant, out AssemblyItemModel newDescendant)
            {
                if (ReferenceEquals(oldDescendant, OldItem))
                {
                    newDescendant = NewItem;
                    return true;
                }

                // The recursion stops with false at a root that never matched OldItem, or when the
                // mapped parent is not a branch and so has no children to index.
                if (oldDescendant.Parent != null && TryFindNewItem(oldDescendant.Parent, out var newParent) && newParent.AssemblyBranchItemModel != null)
                {
                    var oldItenIndex = oldDescendant.Parent.Children.IndexOf(oldDescendant);
                    newDescendant = newParent.AssemblyBranchItemModel.Children[oldItenIndex];
                    return true;
                }

                newDescendant = null;
                return false;
            }

            /// <summary>
            /// Returns true when either the old or the new item passes IsDescendantOfAnyItemModel
            /// against the given list.
            /// </summary>
            public bool AffectsDecendantsOfItemModels(List<AssemblyItemModel> assemblyItemModels) => AssemblyItemModelUtilities.IsDescendantOfAnyItemModel(OldItem, assemblyItemModels) || AssemblyItemModelUtilities.IsDescendantOfAnyItemModel(NewItem, assemblyItemModels);
        }

        /// <summary>
        /// Before the new subassembly is built, every existing subassembly view of this CAD model
        /// reloads its component and the keys in its styles. The new node is then attached and
        /// added under the branch, and FinishSubassemblyLoad, the instance cleanup and the startup
        /// style states run before OnSubassemblyLoaded is raised. Missing edges are generated last
        /// and the new node is returned.
        /// </summary>
        public SubassemblyItemModel AttachLoadedSubassembly(AssemblyBranchItemModel assemblyBranchItemModel)
        {
            foreach (var subassemblyItemModel in assemblyBranchItemModel.CADModelItemModel.SubassemblyItemModels)
            {
                foreach (var viewItemModel in subassemblyItemModel.AssemblyViewItemModels)
                {
                    viewItemModel.ReloadComponent();
                    viewItemModel.ReloadKeysInStyles();
                }
            }

            var fileName = assemblyBranchItemModel.GetFileName();
            var subassemblyItemModel2 = new SubassemblyItemModel(this, assemblyBranchItemModel.Component, assemblyBranchItemModel);
            // The last argument is the negation of IsSurfacesOnDemandEnabled.
            AttachCADModel(assemblyBranchItemModel.CADModelItemModel, subassemblyItemModel2, subassemblyItemModel2.Component, subassemblyItemModel2, null, false, !IsSurfacesOnDemandEnabled);
            assemblyBranchItemModel.Children.Add(subassemblyItemModel2);
            FinishSubassemblyLoad(subassemblyItemModel2);
            subassemblyItemModel2.RemoveSinglePartInstancesFromDictionary();
            subassemblyItemModel2.SetupStartupStyleStates();

            OnSubassemblyLoaded(subassemblyItemModel2, fileName, true);
            assemblyBranchItemModel.AddToHeldNotificationItems();
            Math3DUtilities.GenerateMissingEdges(subassemblyItemModel2);
            return subassemblyItemModel2;
        }

        /// <summary>
        /// existingCoordinateSystemsLength is the count of coordinate systems that existed before
        /// the new ones were added. With 3 existing and 5 now, the last 2 are included in every 3D
        /// view and the first 3 only rescale their triads. A length at or above the count includes
        /// nothing.
        /// </summary>
        public void IncludeCoordinateSystemsToView(int existingCoordinateSystemsLength)
        {
            // The coordinate system might not be in the view when created via serialization. For example on switching from Single view to Four Quadrant view.
            foreach (var newCoordinateSystem in CoordinateSystemModels.Skip(existingCoordinateSystemsLength))
            {
                foreach (var graphics3dView in Graphics3DViews)
                {
                    newCoordinateSystem.IncludeToView(graphics3dView);
                }
            }

            foreach (var coordinateSystem in CoordinateSystemModels.Take(existingCoordinateSystemsLength))
            {
                coordinateSystem.UpdateTriadScaleInAllViews();
            }
            UpdateCanvas();
        }

        /// <summary>
        /// Returns the shells of the Surface and if needed creates or updates the shell dictionary for the given surface segment key. 
        /// </summary>
        /// <param name="solidSegmentKey"></param>
        /// <returns></returns>
        public Dictionary<Key, string> UpdateShellIdentitiesWithoutBRepByKey(SegmentKey solidSegmentKey)
        {
            Dictionary<Key, string> shellsByIDDictionary;

            // The cache is created lazily, and the first call skips the lookup because the cache
            // is still empty.
            if (_keyNamesBySegment is null)
            {
                _keyNamesBySegment = new Dictionary<SegmentKey, Dictionary<Key, string>>();
            }
            else if (_keyNamesBySegment.TryGetValue(solidSegmentKey, out shellsByIDDictionary))
            {
                return shellsByIDDictionary;
            }

            // The empty dictionary is cached before it is filled, and later calls return it
            // unchanged even if the segment's shells change.
            shellsByIDDictionary = [];
            _keyNamesBySegment.Add(solidSegmentKey, shellsByIDDictionary);

            // Collects every shell found in the Subsegments search space of the solid segment.
            solidSegmentKey.Find(HPS.Search.Type.Shell, HPS.Search.Space.Subsegments, out var searchResults);
            var iterator = searchResults.GetIterator();

            // this list holds the collected result of the iterator
            var shellKeyBuffer = new List<ShellKey>();

            while (iterator.IsValid())
            {
                shellKeyBuffer.Add(new ShellKey(iterator.GetItem()));
                iterator.Next();
            }
            iterator.Dispose();

            // Numbering runs over the reversed search order and starts at 1. If the search yields
            // A, B, C, then C gets "1", B gets "2" and A gets "3".
            shellKeyBuffer.Reverse();

            int index = 0;
            foreach (var shellKey in shellKeyBuffer)
            {
                index++;

                // Providing the appropriate InvariantCulture
                shellsByIDDictionary.Add(shellKey, index.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return shellsByIDDictionary;
        }

        /// <summary>
        /// Commits each non-null view first, then every top-level assembly item in the scene. The
        /// scene step is skipped when Scene or its Children is null.
        /// </summary>
        public override void CommitChanges()
        {
            foreach (var graphics3DView in Graphics3DViews)
            {
                if (graphics3DView != null)
                {
                    graphics3DView.CommitChanges();
                }
            }

            if (Scene != null && Scene.Children != null)
            {
                foreach (var assemblyItem in Scene.Children)
                {
                    assemblyItem.CommitChanges();
                }
            }
        }

        /// <summary>
        /// The chained constructor receives CreateViewRepresentation from the import settings. The
        /// body then reads feature-tree, construction and PMI flags from ImportModel and sets the
        /// path and load flags. AttachCADModelToScene runs last, after all of these have been
        /// assigned.
        /// </summary>
        public Graphics3DModel(IEventAggregator events, CADModel cadModel, string itemName, string fileName, string folder, ImportModel importModel, IO.Options.Visualization.Visualization3DOptions visualization3DOptions, bool isLoadedPartially = false, bool isPellenixLegacyFile = false, Dictionary<string, ExternalMetadataAssemblyData> externalMetadataAssemblyDataByID = null) : this(events, itemName, importModel, visualization3DOptions, externalMetadataAssemblyDataByID, importModel.Settings.CreateViewRepresentation, isPellenixLegacyFile)
        {
            if (ImportModel is IImportFeatureTrees importWithFeatureTrees)
            {
                _isFeatureTreesEnabled = importWithFeatureTrees.ImportFeatureTrees;
            }

            ConstructionAndReferences = ImportModel.ImportConstructionAndReferences;
            // This is true only for an ExchangeImportWithBRepAndPMIModel whose HidePMIOnLoad is
            // true. Every other import type gives false.
            PMIHiddenOnLoad = (ImportModel as ExchangeImportWithBRepAndPMIModel)?.HidePMIOnLoad == true;

            FilePath = ZlpPathHelper.Combine(folder, fileName);
            _modelFolder = folder;
            IsLoadedPartially = isLoadedPartially;
            IsPellenix3DModel = ImportModel is PellenixImportModel;
            AttachCADModelToScene(cadModel, itemName);
        }

        /// <summary>
        /// The handler is subscribed before State is set to New, so it is already attached when
        /// that assignment happens.
        /// </summary>
        public void AddCADModelItemModelToCADModelsList(CADModelItemModel cadModelItemModel)
        {
            CADModelItemModels.Add(cadModelItemModel);
            cadModelItemModel.StateChanged += CADModelItemModel_StateChanged;
            cadModelItemModel.State = RegisterChangesUtilities.State.New;
        }

        /// <summary>
        /// Deleted is assigned while the handler is still subscribed, and the handler is removed
        /// only afterwards.
        /// </summary>
        public void RemoveCADModelItemModelFromCADModelsList(CADModelItemModel cadModelItemModel)
        {
            CADModelItemModels.Remove(cadModelItemModel);
            cadModelItemModel.State = RegisterChangesUtilities.State.Deleted;
            cadModelItemModel.StateChanged -= CADModelItemModel_StateChanged;
        }

        /// <summary>
        /// Every material path is tried against each parent, and a null parent falls back to the
        /// scene root. Material names must be unique and every MaterialKey must match a name, or
        /// ToDictionary or the indexer throws.
        /// </summary>
        public void ApplyItemMaterialsData(CADSubAssemblyRootItemModel cadAssemblyItemModel, List<AssemblyItemModel> parentAssemblyItemModels, ModelItemMaterialData[] modelItemMaterials)
        {
            var materialByName = this.Materials.ToDictionary(m => m.Name);

            foreach (var modelItemMaterialData in modelItemMaterials)
            {
                foreach (var parentAssemblyItemModel in parentAssemblyItemModels)
                {
                    if (TryGetAssemblyItemModel(modelItemMaterialData.AssemblyItemPath, parentAssemblyItemModel ?? cadAssemblyItemModel.Graphics3DModel.Scene, out var assemblyItemModel))
                    {
                        assemblyItemModel.SelectedMaterial = materialByName[modelItemMaterialData.MaterialKey];
                    }
                }
            }
        }

        /// <summary>
        /// Zip pairs saved entries with 3D views by position and stops at the shorter sequence.
        /// Views run in descending rank order, so ranks 1, 3, 2 apply in the order 3, 2, 1. Each
        /// view receives the whole data object, and all changes run inside one StyleChanged
        /// transaction.
        /// </summary>
        public void ApplyGraphics3DViewsData(Graphics3DViewsData graphics3DViewsData)
        {
            SegmentStateStyle.StyleChanged.Transaction(() =>
            {
                foreach (var rankAndGraphicsView in graphics3DViewsData.Graphics3DViews.Zip(GraphicsViews.OfType<Graphics3DView>(), (Graphics3DViewData GraphicsViewData, Graphics3DView Graphics3DView) => (GraphicsViewData.GraphicsViewKitRank, Graphics3DView)).OrderByDescending(p => p.GraphicsViewKitRank))
                {
                    rankAndGraphicsView.Graphics3DView.ApplyData(graphics3DViewsData);
                }
            });
        }

        public void EnableHighlighting()
        {
            // _highlightingDisabledCount counts nested DisableHighlighting calls. The condition is only unset when the
            // count returns to zero, so every disable must be paired with exactly one enable.
            _highlightingDisabledCount--;

            if (_highlightingDisabledCount == 0)
            {
                // this Is to ensure we only do one highlight unset
                foreach (var item in Scene.Children)
                {
                    // This must match the condition name added in DisableHighlighting.
                    item.SegmentKey.GetConditionControl().UnsetCondition("Unhighlight");
                }
            }
        }

        public void DisableHighlighting()
        {
            // With no scene children the counter is not incremented, so a matching
            // EnableHighlighting would drive _highlightingDisabledCount below zero.
            if (Scene.Children.Count == 0)
            {
                return;
            }

            // The condition is added only on the step from 0 to 1. Two disables add it once and
            // leave the count at 2. The first enable then only lowers the count, and the second
            // removes the condition.
            if (_highlightingDisabledCount == 0)
            {
                // this Is to ensure we only do one highlight
                foreach (var item in Scene.Children)
                {
                    item.SegmentKey.GetConditionControl().AddCondition("Unhighlight");
                }
            }

            _highlightingDisabledCount++;
        }

        /// <summary>
        /// Succeeds only when the key carries a model-compare ID and that ID is registered in
        /// ModelCompareModelsByGuid.
        /// </summary>
        public bool TryGetModelCompareModelByKey(HPS.Key key, out ModelCompareModel modelCompareModel)
        {
            if (ModelCompareModel.TryGetModelCompareID(key, out var modelCompareID) && ModelCompareModelsByGuid.TryGetValue(modelCompareID, out modelCompareModel))
            {
                return true;
            }

            modelCompareModel = null;
            return false;
        }

        /// <summary>
        /// Resolves the owning compare model first, then asks that model for the surface behind the
        /// same key.
        /// </summary>
        public bool TryGetModelCompareSurfaceByKey(HPS.Key key, out ISurface surface)
        {
            if (TryGetModelCompareModelByKey(key, out var modelCompareModel) && modelCompareModel.TryGetSurfaceByKey(key, out var modelCompareSurface))
            {
                surface = modelCompareSurface;
                return true;
            }

            surface = null;
            return false;
        }

        /// <summary>
        /// Stores the handler and sets updateGraphicsViewEnabled. RemoveUpdateGraphicsViewHandler
        /// clears both.
        /// </summary>
        public void SetUpdateGraphicsViewHandler(HandledEventHandler updateGraphicsViewHandler)
        {
            this.UpdateGraphicsViewHandler = updateGraphicsViewHandler;
            updateGraphicsViewEnabled = true;
        }

        /// <summary>
        /// Detaches all update handlers from every 3D view. When updateViews is true, it also
        /// redraws the scene in each view, or only in SelectedGraphics3DView if
        /// updateOnlySelectedView is set. updateOnlySelectedView has no effect when updateViews is
        /// false.
        /// </summary>
        public void RemoveUpdateGraphicsViewHandler(bool updateViews = false, bool updateOnlySelectedView = false)
        {
            updateGraphicsViewEnabled = false;
            foreach (Graphics3DView graphicsView in GraphicsViews.OfType<Graphics3DView>().OfType<Graphics3DView>())
            {
                graphicsView.WindowKey.GetViewControl().DetachAllUpdateHandlers();
                if (updateViews && (!updateOnlySelectedView || graphicsView == this.SelectedGraphics3DView))
                {
                    graphicsView.Update(UpdateType.Scene);
                }
            }
            UpdateGraphicsViewHandler = null;
        }

        public void UpdateSectionCutGraphics()
        {
            // Section-cut graphics are refreshed only while the section cut is enabled.
            if (this.SectionCutModel.IsEnabled)
            {
                this.SectionCutModel.UpdateSectionCutGraphics(true, true);
            }
        }

        public void ResetWorldWidth()
        {
            _worldWidth = default;
        }

        /// <summary>
        /// Draws a cursor 12 pixels out from the given point, or from _mouseViewPoint when none is
        /// given, converted to world points in the selected view. For a center at (100,50), the
        /// cross runs from (88,50) to (112,50) and from (100,38) to (100,62). The diagonals run
        /// from (88,38) to (112,62) and from (88,62) to (112,38).
        /// </summary>
        internal void GetCursorCrossLines(Point? viewCoordinates = null)
        {
            var centeredViewCoordinates = viewCoordinates != null ? viewCoordinates.Value : _mouseViewPoint;
            const float zDepth = -1.0f;
            // -------Draw Cursor Cross----------
            PixelPoint HLeft = new PixelPoint(centeredViewCoordinates.x - 12f, centeredViewCoordinates.y, zDepth);
            PixelPoint HRight = new PixelPoint(centeredViewCoordinates.x + 12f, centeredViewCoordinates.y, zDepth);
            PixelPoint VTop = new PixelPoint(centeredViewCoordinates.x, centeredViewCoordinates.y - 12f, zDepth);
            PixelPoint VBottom = new PixelPoint(centeredViewCoordinates.x, centeredViewCoordinates.y + 12f, zDepth);

            var pHLeft = SelectedGraphics3DView.GetWorldPointFromPixelPoint(HLeft);
            var pHRight = SelectedGraphics3DView.GetWorldPointFromPixelPoint(HRight);
            var pVTop = SelectedGraphics3DView.GetWorldPointFromPixelPoint(VTop);
            var pVBottom = SelectedGraphics3DView.GetWorldPointFromPixelPoint(VBottom);

            Point[] HPoints = new Point[] { pHLeft, pHRight };
            Point[] VPoints = new Point[] { pVTop, pVBottom };

            // The lines from the previous call are deleted first, so repeated calls do not pile up
            // lines.
            foreach (var lineKey in _axisLineKeys)
            {
                lineKey.Delete();
                lineKey.Dispose();
            }

            LineKey hLineKey = CrossCursorSegmentKey.InsertLine(HPoints);
            LineKey vLineKey = CrossCursorSegmentKey.InsertLine(VPoints);
            // -------Draw Cursor Cross----------
            // -------Draw Cursor Rotating Corners----------
            const float zDepthCorners = -0.99f;

            PixelPoint CornerTopLeft = new PixelPoint(centeredViewCoordinates.x - 12f, centeredViewCoordinates.y - 12f, zDepthCorners);
            PixelPoint CornerBottomRight = new PixelPoint(centeredViewCoordinates.x + 12f, centeredViewCoordinates.y + 12f, zDepthCorners);
            PixelPoint CornerBottomLeft = new PixelPoint(centeredViewCoordinates.x - 12f, centeredViewCoordinates.y + 12f, zDepthCorners);
            PixelPoint CornerTopRight = new PixelPoint(centeredViewCoordinates.x + 12f, centeredViewCoordinates.y - 12f, zDepthCorners);

            var pCTLeft = SelectedGraphics3DView.GetWorldPointFromPixelPoint(CornerTopLeft);
            var pCBRight = SelectedGraphics3DView.GetWorldPointFromPixelPoint(CornerBottomRight);
            var pCBLeft = SelectedGraphics3DView.GetWorldPointFromPixelPoint(CornerBottomLeft);
            var pCTRight = SelectedGraphics3DView.GetWorldPointFromPixelPoint(CornerTopRight);

            Point[] RotatePoints1 = [pCTLeft, pCBRight];
            Point[] RotatePoints2 = [pCBLeft, pCTRight];

            LineKey cornerLineKey1 = DiagonalCursorSegmentKey.InsertLine(RotatePoints1);
            LineKey cornerLineKey2 = DiagonalCursorSegmentKey.InsertLine(RotatePoints2);

            // These four keys are the ones the next call deletes.
            _axisLineKeys = [hLineKey, vLineKey, cornerLineKey1, cornerLineKey2];
        }

        /// <summary>
        /// When value is true, the lines are redrawn on every call so the cursor follows the
        /// position. The early return below skips only the include and highlight work when the
        /// state has not changed.
        /// </summary>
        internal void SetRotationModeCursor(bool value, bool updateCanvas = false)
        {
            if (value)
            {
                GetCursorCrossLines();
            }

            if (_isRotationModeCursorOn == value)
            {
                return;
            }
            if (value)
            {
                // Include Rotation mode cursor in Viewer3D
                _rotationCursorIncludeKey = SelectedGraphics3DView.SegmentKey.IncludeSegment(RotationCursorSegmentKey);
            }
            else
            {
                _rotationCursorIncludeKey?.Delete();
                _rotationCursorIncludeKey = null;
            }

            RotationCursorSegmentKey.GetVisibilityControl().SetLines(value);
            // Highlighting goes through SelectedGraphicsView's window, while the include and the
            // update use SelectedGraphics3DView.
            var highlightControl = SelectedGraphicsView.WindowKey.GetHighlightControl();
            if (value)
            {
                highlightControl.Highlight(RotationCursorSegmentKey, HighlightCursorCrossOptionsKit);
            }
            else
            {
                highlightControl.Unhighlight(RotationCursorSegmentKey, HighlightCursorCrossOptionsKit);
            }

            if (updateCanvas)
            {
                // Only the selected view is redrawn, and only when updateCanvas is requested.
                SelectedGraphics3DView.Update(UpdateType.Scene);
            }

            // The flag is set last, so the early return above compares against the state that was
            // actually applied.
            _isRotationModeCursorOn = value;
        }

        private async Task CloseMeasurementInformationPanelAsync()
        {
            // Publishes the close request on the UI thread and completes when publishing
            // completes.
            await Events.PublishOnUIThreadAsync(new CloseMeasurementInformationPanelMessage());
        }

        private void MarkupModel_MarkupChanged(MarkupModel e)
        {
            // Every markup change triggers a full redraw of that markup.
            DrawMarkup(e);
        }
    }
}
