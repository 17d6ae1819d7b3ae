/*
 * Derives boundary surfaces from the user's seed and blocking surfaces over the scene's visible
 * geometry, then shows them in the 3D view. The model holds one snapshot of state: the surface
 * list, a topology table built from it, the seed, blocking and boundary sets, and a force-expand
 * flag. Update merges partial changes into a new snapshot, rebuilding the topology only when the
 * surface list changes and recomputing the boundary when any input changes. It then restyles the
 * scene, redraws a two-pass outline in the highlighting segment, refreshes the canvas and raises
 * StateChanged. Visibility changes in the canvas replace the surface list through Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Common.EventArguments;
using SpinFire.Controls.TreeListView;
using SpinFire.Core.Linq;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Models.Markups.Surfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Model for selecting seed and blocking surfaces and displaying the boundary surfaces derived from them.
    /// </summary>
    public partial class SelectedBoundarySurfacesModel : SelectedSequenceOfAssemblyModel
    {
        /// <summary>
        /// Ordered pair of vertex indices: equality and hashing use both fields in order, so (1,2)
        /// and (2,1) are different edges.
        /// </summary>
        private readonly struct DirectedEdge : IEquatable<DirectedEdge>
        {
            public readonly int StartingVertex;
            public readonly int EndingVertex;

            /// <summary>
            /// The operators take their operands as `in` (read-only by reference) and defer to
            /// Equals, so they always agree with it.
            /// </summary>
            public static bool operator ==(in DirectedEdge first, in DirectedEdge second)
            {
                return first.Equals(second);
            }
    
            public static bool operator !=(in DirectedEdge first, in DirectedEdge second)
            {
                return !(first.Equals(second));
            }

            public override int GetHashCode()
            {
                // Combines both vertices in order from a fixed start of 31, so equal edges hash
                // alike, as Equals requires.
                return 31.CombineHashCode(StartingVertex).CombineHashCode(EndingVertex);
            }

            public bool Equals(DirectedEdge other)
            {
                return StartingVertex == other.StartingVertex && EndingVertex == other.EndingVertex;
            }

            public override bool Equals(object obj)
            {
                return obj is DirectedEdge directedEdge && Equals(directedEdge);
            }

            public DirectedEdge(int startingVertex, int endingVertex)
            {
                StartingVertex = startingVertex;
                EndingVertex = endingVertex;
            }
        }

        /// <summary>
        /// Snapshot replaced as a whole on each Update. The fields are readonly, but the
        /// collections are references: a new snapshot reuses the previous one's objects for any
        /// part not updated, and stores caller-passed sets directly.
        /// </summary>
        private readonly struct BoundarySurfacesState
        {
            internal readonly TopologyTable TopologyTable;
            public readonly bool ForceExpandFromSeed;
            public readonly List<AssemblyItemModel> Surfaces;
            public readonly HashSet<AssemblyItemModel> BlockingSurfaces;
            public readonly HashSet<AssemblyItemModel> SeedSurfaces;
            public readonly HashSet<AssemblyItemModel> BoundarySurfaces;
            /// <summary>
            /// Keyed first by face index, then by an int key, mapping to runs of points. It is
            /// produced together with the topology table and carried over unchanged unless the
            /// surface list is replaced.
            /// </summary>
            public readonly Dictionary<int, Dictionary<int, List<List<Point>>>> FaceToPreviousVertexToEdgeRunsCCW;

            public BoundarySurfacesState(
                bool forceExpandFromSeed,
                List<AssemblyItemModel> surfaces,
                HashSet<AssemblyItemModel> seedSurfaces,
                HashSet<AssemblyItemModel> blockingSurfaces,
                HashSet<AssemblyItemModel> boundarySurfaces,
                TopologyTable topologyTable,
                Dictionary<int, Dictionary<int, List<List<Point>>>> faceToPreviousVertexToEdgeRunsCCW
            )
            {
                ForceExpandFromSeed = forceExpandFromSeed;
                Surfaces = surfaces;
                BlockingSurfaces = blockingSurfaces;
                SeedSurfaces = seedSurfaces;
                BoundarySurfaces = boundarySurfaces;
                TopologyTable = topologyTable;
                FaceToPreviousVertexToEdgeRunsCCW = faceToPreviousVertexToEdgeRunsCCW;
            }
        }

        /// <summary>
        /// Only Update assigns this after construction; the previous value is kept briefly so its
        /// styled surfaces can be flushed.
        /// </summary>
        private BoundarySurfacesState _state;

        private bool _disposed;

        /// <summary>
        /// Actions to take whenever the state changes.
        /// </summary>
        public event EventHandler<EventArgs> StateChanged;

        /// <summary>
        /// Whether this model can expand from seed surfaces even if only one surface was chosen.
        /// </summary>
        public bool ForceExpandFromSeed => _state.ForceExpandFromSeed;

        /// <summary>
        /// Retrieves the surface model for the surface that has been selected.
        /// </summary>
        public SelectedSurfaceModel SelectedSurfaceModel => SelectedSingleItemModel as SelectedSurfaceModel;

        /// <summary>
        /// Retrieves corresponding AssemblyItemModel objects for all the boundary surfaces that have been selected.
        /// </summary>
        public List<AssemblyItemModel> BoundarySurfaces => _state.BoundarySurfaces.ToList();

        /// <summary>
        /// Retrieves corresponding AssemblyItemModel objects for all the blocking surfaces that have been selected.
        /// </summary>
        public List<AssemblyItemModel> BlockingSurfaces => _state.BlockingSurfaces.ToList();

        /// <summary>
        /// Retrieves corresponding AssemblyItemModel objects for all the seed surfaces that have been selected.
        /// </summary>
        public List<AssemblyItemModel> SeedSurfaces => _state.SeedSurfaces.ToList();

        /// <summary>
        /// Message to display in the information dialog box as the user wait for the redisplay.
        /// </summary>
        public override string InformationMessageResourceKey => SelectedSurfaceModel.InformationMessageResourceKey;

        /// <summary>
        /// A null argument, or a null flag, means "keep the previous value". Example: passing only
        /// new seeds keeps the surfaces and topology, and recomputes just the boundary set.
        /// </summary>
        private static BoundarySurfacesState UpdateStateImpl(
            BoundarySurfacesState updateFrom,
            bool? forceExpandFromSeedUpdate,
            List<AssemblyItemModel> surfacesUpdate,
            HashSet<AssemblyItemModel> seedSurfacesUpdate,
            HashSet<AssemblyItemModel> blockingSurfacesUpdate
        )
        {
            bool surfacesUpdateIsNotNull = surfacesUpdate != null;
            bool seedSurfacesUpdateIsNotNull = seedSurfacesUpdate != null;
            bool blockingSurfacesUpdateIsNotNull = blockingSurfacesUpdate != null;
            bool forceExpandFromSeedUpdateHasValue = forceExpandFromSeedUpdate.HasValue;
            
            List<AssemblyItemModel> newSurfaces = surfacesUpdateIsNotNull
                ? surfacesUpdate
                : updateFrom.Surfaces;
            HashSet<AssemblyItemModel> newSeedSurfaces = seedSurfacesUpdateIsNotNull
                ? seedSurfacesUpdate
                : updateFrom.SeedSurfaces;
            HashSet<AssemblyItemModel> newBlockingSurfaces = blockingSurfacesUpdateIsNotNull
                ? blockingSurfacesUpdate
                : updateFrom.BlockingSurfaces;
            bool newForceExpandFromSeed = forceExpandFromSeedUpdateHasValue
                ? forceExpandFromSeedUpdate.Value
                : updateFrom.ForceExpandFromSeed;
            // Topology and edge-run data default to the old values and are replaced only by the
            // part-1 computation below.
            TopologyTable newTopologyTable = updateFrom.TopologyTable;
            Dictionary<int, Dictionary<int, List<List<Point>>>> newFaceToPreviousVertexToEdgeRunsCCW =
                updateFrom.FaceToPreviousVertexToEdgeRunsCCW;
            bool invalidateBoundaryComputation = false;

            // Face indices are positions in the surface list, so a new list needs a new topology,
            // and any boundary computed against the old indices is stale.
            if (surfacesUpdateIsNotNull)
            {
                SelectedBoundarySurfacesModel.ComputePart1FromContiguousListOfSurfaces(
                    newSurfaces,
                    out newTopologyTable,
                    out newFaceToPreviousVertexToEdgeRunsCCW
                );
                invalidateBoundaryComputation = true;
            }

            HashSet<AssemblyItemModel> newBoundarySurfaces = updateFrom.BoundarySurfaces;
            // The boundary is left as is only when nothing at all was updated.
            if (invalidateBoundaryComputation || seedSurfacesUpdateIsNotNull || blockingSurfacesUpdateIsNotNull || forceExpandFromSeedUpdateHasValue)
            {
                // Seeds and blockers are turned into face indices with IndexOf on the new list.
                // Surfaces no longer in the list (-1) are dropped here but stay in the stored seed
                // and blocking sets. Resulting face indices are mapped back to models by position.
                newBoundarySurfaces = new HashSet<AssemblyItemModel>(
                    SelectedBoundarySurfacesModel.ComputePart2BoundaryFromSelectedAndBlockedSurfaces(
                        newTopologyTable,
                        newSeedSurfaces
                            .Select((AssemblyItemModel surfaceModel) => newSurfaces.IndexOf(surfaceModel))
                            .Where((int faceIndex) => faceIndex != -1)
                            .ToHashSet(),
                        newBlockingSurfaces
                            .Select((AssemblyItemModel surfaceModel) => newSurfaces.IndexOf(surfaceModel))
                            .Where((int faceIndex) => faceIndex != -1)
                            .ToHashSet(),
                        newForceExpandFromSeed
                    ).Select((int faceIndex) => newSurfaces[faceIndex])
                );
            }

            return new BoundarySurfacesState(
                newForceExpandFromSeed,
                newSurfaces,
                newSeedSurfaces,
                newBlockingSurfaces,
                newBoundarySurfaces,
                newTopologyTable,
                newFaceToPreviousVertexToEdgeRunsCCW
            );
        }

        /// <summary>
        /// Three cases. With no seeds, the result is empty. Without the force flag and with no
        /// blockers, the seeds themselves are the boundary. Otherwise the topology table computes
        /// the boundary subset from seeds and blockers. blockingFaces must be non-null once seeds
        /// exist and the flag is false.
        /// </summary>
        private static HashSet<int> ComputePart2BoundaryFromSelectedAndBlockedSurfaces(
            TopologyTable topologyTable,
            HashSet<int> seedFaces,
            HashSet<int> blockingFaces,
            bool expandFromSingleSeedFace
        )
        {
            if (seedFaces == null || seedFaces.Count == 0)
            {
                return new HashSet<int>();
            }
            else if (!expandFromSingleSeedFace && blockingFaces.Count == 0)
            {
                return new HashSet<int>(seedFaces);
            }

            return topologyTable.GetBoundarySubsetOfSeedFaces(
                seedFaces,
                blockingFaces
            );
        }

        /// <summary>
        /// Undoes the temporary styling of the previous blocking and boundary surfaces, then
        /// applies styles for the new state.
        /// </summary>
        private static void UpdateGraphics3DModelWithNewVisuals(
            Graphics3DModel graphics3DModel,
            BoundarySurfacesState previousState,
            BoundarySurfacesState newState
        )
        {
            // No need to check the 3D Highlighted state since flushing a non-existing highlight causes no issues.
            IEnumerable<AssemblyItemModel> lastFinalBoundaryAssemblyItems = previousState.BlockingSurfaces
                .Concat(previousState.BoundarySurfaces);
            foreach (AssemblyItemModel assemblyItemModel in lastFinalBoundaryAssemblyItems)
            {
                graphics3DModel.FlushTemporaryStyleForAssemblyItem(assemblyItemModel);
            }

            // With no blockers and no seeds, the whole scene's temporary style is flushed, which
            // also removes the dimming.
            if (newState.BlockingSurfaces == null || (newState.BlockingSurfaces.Count == 0
                                                      && newState.SeedSurfaces.Count == 0))
            {
                graphics3DModel.FlushTemporaryStyleForAssemblyItem(graphics3DModel.Scene);
            }
            else
            {
                // Dims the whole scene first so that only the surfaces restyled below stand out.
                const float dimAlpha = 0.3f;
                graphics3DModel.SetAlphaForAssemblyItem(
                    graphics3DModel.Scene,
                    dimAlpha
                );

                // Order matters: blocking (red, dim), then boundary (green, opaque), then seeds
                // (dark green, opaque). A surface in several sets ends with the last style
                // applied, so a seed that is also a boundary shows dark green.
                foreach (AssemblyItemModel assemblyItemModel in newState.BlockingSurfaces)
                {
                    SetSurfaceVisual(
                        graphics3DModel,
                        assemblyItemModel,
                        dimAlpha,
                        System.Windows.Media.Color.FromRgb(200, 0, 0)
                    );
                }

                foreach (AssemblyItemModel assemblyItemModel in newState.BoundarySurfaces)
                {
                    SetSurfaceVisual(
                        graphics3DModel,
                        assemblyItemModel,
                        1.0f,
                        System.Windows.Media.Color.FromRgb(0, 150, 0)
                    );
                }

                foreach (AssemblyItemModel assemblyItemModel in newState.SeedSurfaces)
                {
                    SetSurfaceVisual(
                        graphics3DModel,
                        assemblyItemModel,
                        1.0f,
                        System.Windows.Media.Color.FromRgb(0, 75, 0)
                    );
                }
            }
        }

        /// <summary>
        /// Sets alpha, then the same color on front and back, so the surface looks alike from
        /// either side.
        /// </summary>
        private static void SetSurfaceVisual(
            Graphics3DModel graphics3DModel,
            AssemblyItemModel assemblyItemModel,
            float alpha,
            System.Windows.Media.Color? color
        )
        {
            graphics3DModel.SetAlphaForAssemblyItem(
                assemblyItemModel,
                alpha
            );
            graphics3DModel.SetFrontColorForAssemblyItem(
                assemblyItemModel,
                color
            );
            graphics3DModel.SetBackColorForAssemblyItem(
                assemblyItemModel,
                color
            );
        }

        /// <summary>
        /// Walks the CCW chain from seedFace, merges the walked surfaces into one optimized shell,
        /// and returns an ordered point path around it. The path starts near the centroid of the
        /// first surface after reversal and ends at the vertex with the largest orientation value.
        /// </summary>
        private static Point[] ComputeSiTimesFunctionalOutlinePointsForSeed(
            int seedFace,
            AssemblyItemModel[] surfaces,
            Dictionary<int, int?> faceToPreviousVertexCCW
        )
        {
            // Reversed to render from the last to the first
            List<AssemblyItemModel> lastToFirstAssemblyItemModels = TopologyTable
                .TravelCCW(seedFace, faceToPreviousVertexCCW)
                .Select((int faceIndex) => surfaces[faceIndex])
                .ToList();
            // Reversed in place, so index 0 is the last surface the walk reached.
            lastToFirstAssemblyItemModels.Reverse();
            
            int[][] facesInLast2FirstAggregates = new int[lastToFirstAssemblyItemModels.Count][];
            Point[][] pointsInLast2FirstAggregates = new Point[lastToFirstAssemblyItemModels.Count][];
            // Index 0 is handled outside the loop to keep its points as the anchor; the walk must
            // yield at least one surface, since element 0 is read here.
            lastToFirstAssemblyItemModels[0].CreateAggregateShell(
                out Point[] tempCreateAggregateShellPoints,
                out int[] tempCreateAggregateShellFaces
            );
            facesInLast2FirstAggregates[0] = tempCreateAggregateShellFaces;
            pointsInLast2FirstAggregates[0] = tempCreateAggregateShellPoints;
            Point[] seedPoints = tempCreateAggregateShellPoints;
            for (int assemblyItemModelIndex = 1; assemblyItemModelIndex < lastToFirstAssemblyItemModels.Count; assemblyItemModelIndex++)
            {
                lastToFirstAssemblyItemModels[assemblyItemModelIndex].CreateAggregateShell(
                    out Point[] points,
                    out int[] faces
                );
                facesInLast2FirstAggregates[assemblyItemModelIndex] = faces;
                pointsInLast2FirstAggregates[assemblyItemModelIndex] = points;
            }
            
            // Concatenates all shells into one point list and one face list before optimizing.
            ShellUtilities.AggregateFaceAndPointLists(
                facesInLast2FirstAggregates,
                pointsInLast2FirstAggregates,
                out Point[] aggregatedPoints,
                out int[] aggregatedFacesInLast2First
            );
            // Optimizing replaces both arrays, so all later indices refer to the optimized
            // aggregatedPoints.
            ShellUtilities.OptimizeShell(
                aggregatedFacesInLast2First,
                aggregatedPoints,
                out aggregatedFacesInLast2First,
                out aggregatedPoints
            );

            // A new topology over the merged shell, separate from the surface-level table in the
            // state.
            TopologyTable topologyTable = ShellUtilities.BuildTopologyTable(
                aggregatedFacesInLast2First
            );
            // Centroid of the anchor points. Example: (0,0,0), (2,0,0), (0,2,0) give
            // (0.67,0.67,0). The nearest anchor point is (0,0,0), at about 0.94 versus 1.49 for
            // the others. That point is then matched to its closest index in the optimized list.
            Point centerPoint = seedPoints.Sum() / (float)seedPoints.Length;
            int seedCenteredPointIndex = Math3DUtilities.ClosestPoint(
                seedPoints[Math3DUtilities.ClosestPoint(centerPoint, seedPoints)],
                aggregatedPoints
            );
            // Starts the walk from that single vertex; the cost of stepping between two vertices
            // is their straight-line distance.
            Dictionary<int, int?> initialVertexToPreviousVertexCCW = topologyTable.ComputeTravelCCW(
                seedCenteredPointIndex.Singleton(),
                out Dictionary<int, double?> vertexToOrientation,
                null,
                (int oldVertex, int newVertex) => (aggregatedPoints[oldVertex] - aggregatedPoints[newVertex]).Length()
            );
            // Unreached vertices (null orientation) count as -1, so any reached vertex beats them.
            // The chain is followed back from the best vertex and turned into coordinates.
            return TopologyTable
                .TravelCCW(
                    vertexToOrientation.ArgMax(pair => pair.Value ?? -1d).Key,
                    initialVertexToPreviousVertexCCW
                )
                .Select((int pointIndex) => aggregatedPoints[pointIndex])
                .ToArray();
        }

        /// <summary>
        /// Each call adds its own subsegment under segment, so the two passes keep separate
        /// displacement, color and weight.
        /// </summary>
        private static void DrawOutline(
            SegmentKey segment,
            int displacementIndex,
            float strength,
            System.Windows.Media.Color color,
            Point[] points
        )
        {
            SegmentKey subsegment = segment.Subsegment();
            
            // Enables general displacement with the given index so coincident lines can be
            // separated in depth.
            subsegment.GetDrawingAttributeControl().SetGeneralDisplacement(true, displacementIndex);
            subsegment.GetVisibilityControl().SetLines(true);
            subsegment.GetMaterialMappingControl().SetLineColor(color.GetMaterialColor());
            subsegment.GetLineAttributeControl().SetWeight(strength);
            subsegment.InsertLine(points);
        }

        /// <summary>
        /// Redraws the outline in the highlighting segment from the current state.
        /// </summary>
        private void ComputeHighlightingOutline(
            BoundarySurfacesState newState
        )
        {
            // Flushed first so the old outline disappears even when one of the early returns below
            // is taken.
            HighlightingSegmentKey.Flush();

            if (newState.SeedSurfaces is null || newState.SeedSurfaces.Count <= 0)
            {
                return;
            }
            
            // Without the force flag and with no blockers, the boundary equals the seeds, and no
            // outline is drawn.
            if (!newState.ForceExpandFromSeed && (newState.BlockingSurfaces is null || newState.BlockingSurfaces.Count <= 0))
            {
                return;
            }
            
            if (newState.Surfaces.Count <= 0)
            {
                return;
            }

            // Walks the surface topology from the seed faces, with the blocking face indices as
            // the third argument, and reports a size for each face reached.
            Dictionary<int, int?> surfaceIndexToPreviousVertexCCW = newState.TopologyTable.ComputeTravelCCW(
                newState.SeedSurfaces.Select((AssemblyItemModel surfaceModel) => newState.Surfaces.IndexOf(surfaceModel)).Where((int faceIndex) => faceIndex != -1),
                out Dictionary<int, double?> surfaceIndexToSize,
                newState.BlockingSurfaces.Select((AssemblyItemModel surfaceModel) => newState.Surfaces.IndexOf(surfaceModel)).ToHashSet(),
                null
            );

            // Keeps only faces that got a size; if none did, nothing is drawn.
            KeyValuePair<int, double?>[] pairToSizes = surfaceIndexToSize.Where((pair) => pair.Value.HasValue).ToArray();
            if (pairToSizes.Length <= 0)
            {
                return;
            }
            
            // The face with the largest size is used as the start of the outline walk.
            Point[] seedAndNeighborPoints = ComputeSiTimesFunctionalOutlinePointsForSeed(
                pairToSizes.ArgMax(pair => pair.Value).Key,
                newState.Surfaces.ToArray(),
                surfaceIndexToPreviousVertexCCW
            );

            if (seedAndNeighborPoints == null)
            {
                return;
            }
            
            // Thick black pass (weight 6) and thin cyan pass (weight 3) over the same points give
            // a bordered line. Their displacement indices differ (-1 and -2).
            DrawOutline(
                HighlightingSegmentKey,
                -1,
                6.0f,
                System.Windows.Media.Color.FromRgb(0, 0, 0),
                seedAndNeighborPoints
            );
            DrawOutline(
                HighlightingSegmentKey,
                -2,
                3.0f,
                System.Windows.Media.Color.FromRgb(102, 255, 242),
                seedAndNeighborPoints
            );
        }

        /// <summary>
        /// Any visibility change re-derives the surface list, which rebuilds the topology and
        /// recomputes the boundary.
        /// </summary>
        private void OnVisibilityChanged(object sender, ListOfEventArgs<ChildEventArgs<AssemblyItemModel>> e)
        {
            UpdateRequiredListsBasedOnVisibility();
        }

        private void UpdateRequiredListsBasedOnVisibility()
        {
            // Collects every geometry item in the scene except those whose IsVisible is false.
            List<AssemblyItemModel> assemblyItemModels = InteractiveCanvas.Graphics3DModel.Scene
                .GetAllAssemblyItemsByBaseType<AssemblyItemModel>(AssemblyItemModel.AssemblyItemType.ASSEMBLY_ITEM_GEOMETRY)
                .Where((AssemblyItemModel assemblyItemModel) => assemblyItemModel.IsVisible != false)
                .ToList();
            // Passes no flag and only a new surface list, so the seeds, blockers and flag are kept
            // and the topology is rebuilt.
            Update(null, assemblyItemModels);
        }

        /// <inheritdoc/>
        protected override SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView> CreateNextItem()
        {
            // The next selection step shares this model's highlighting segment. It turns off its
            // own highlight on select, since this model applies the styling. It excludes the keys
            // of assembly models already selected.
            return new SelectedSurfaceModel(InteractiveCanvas, HighlightingSegmentKey)
            {
                EnableHighlightingOnSelect = false,
                ExcludeFromSelectionKeyList = SelectedAssemblyModels.Select((SelectedAssemblyModel model) => model.SelectedKey).ToArray()
            };
        }

        /// <summary>
        /// Updates the model with all the new information it needs to re-compute the outline.
        /// <br/><br/>
        /// Passing null as the value for a parameter will keep the value same as before.
        /// </summary>
        /// <param name="forceExpandFromSeedUpdate">Will the algorithm to find boundaries force expansion from a single seed.</param>
        /// <param name="surfacesUpdate">The list of surfaces a user wishes to run the algorithm on.</param>
        /// <param name="seedSurfacesUpdate">The list of seed surfaces a user wishes to run the algorithm around.</param>
        /// <param name="blockingSurfacesUpdate">The list of surfaces a user wishes to block the expansion around.</param>
        public void Update(
            bool? forceExpandFromSeedUpdate,
            List<AssemblyItemModel> surfacesUpdate,
            HashSet<AssemblyItemModel> seedSurfacesUpdate = null,
            HashSet<AssemblyItemModel> blockingSurfacesUpdate = null
        )
        {
            // The old state is captured before replacement because the visual update needs its
            // sets to flush their styles.
            BoundarySurfacesState previousState = _state;
            _state = UpdateStateImpl(_state, forceExpandFromSeedUpdate, surfacesUpdate, seedSurfacesUpdate, blockingSurfacesUpdate);
            UpdateGraphics3DModelWithNewVisuals(InteractiveCanvas.Graphics3DModel, previousState, _state);
            this.ComputeHighlightingOutline(_state);

            // The canvas is refreshed once, after the styles and the outline have both changed,
            // and before StateChanged is raised.
            InteractiveCanvas.Graphics3DModel.RefreshUpdateCanvas();
            this.StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">whether the method should actually dispose, or merely declare the intent to dispose.</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once, so the handler is removed and the segment deleted
            // only once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Detaching the handler stops visibility changes from calling Update after
                // disposal. The highlighting segment is the root segment created for this model in
                // the constructor.
                InteractiveCanvas.Graphics3DModel.VisibilityChanged.Event -= this.OnVisibilityChanged;
                HighlightingSegmentKey.Delete();
            }

            _disposed = true;
            // The base class is disposed whether or not managed resources were released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedBoundarySurfacesModel"/> class.
        /// </summary>
        public SelectedBoundarySurfacesModel(
            Caliburn.Micro.IEventAggregator events,
            Interactive3DCanvas interactive3DCanvas
        ) : base(
            events,
            interactive3DCanvas,
            Database.CreateRootSegment()
        )
        {
            // Only views present at construction get the highlighting segment included in their
            // markups segment.
            interactive3DCanvas.Graphics3DModel.VisibilityChanged.Event += this.OnVisibilityChanged;
            foreach (Graphics3DView graphics3DView in interactive3DCanvas.Graphics3DModel.Graphics3DViews)
            {
                graphics3DView.MarkupsSegmentKey.IncludeSegment(HighlightingSegmentKey);
            }
            
            // The initial state has empty, non-null collections, so UpdateStateImpl can read every
            // field. It must be set before the call below, which goes through Update.
            _state = new BoundarySurfacesState(
                false,
                new List<AssemblyItemModel>(),
                new HashSet<AssemblyItemModel>(),
                new HashSet<AssemblyItemModel>(),
                new HashSet<AssemblyItemModel>(),
                new TopologyTable(),
                new Dictionary<int, Dictionary<int, List<List<Point>>>>()
            );

            // Fills the surface list from the currently visible geometry, building the first
            // topology.
            this.UpdateRequiredListsBasedOnVisibility();
        }
    }
}
