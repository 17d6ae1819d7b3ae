/*
 * Builds a volume markup from selected assembly surfaces and draws it with a note, a leader line
 * and an optional highlighted shell. CreateMarkupFromSurfaces merges the selection's bounding
 * boxes and collects the boxes of other surfaces under the selection's top-level parts. It passes
 * both to BoundingVolumeBuilder.Build and hands the resulting point/face shell to Create. Create
 * stores volume, center and shell lists in one BoundaryVolumeBySurfacesData instance, and
 * HasShell, IsShellVisible and the name all read from it. CreateMarkupGraphicsModel later turns
 * that data into HPS geometry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using HPS;
using SpinFire.Graphics.Controls;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;
using Caliburn.Micro;
using ICommand = System.Windows.Input.ICommand;
using OfType = System.Linq.Enumerable;
using ReactiveExtensions = System.Reactive.Linq.Observable;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// A markup that measures the volume of a shell.
    /// </summary>
    public class BoundaryVolumeBySurfacesModel : LengthDimensionModel
    {
        /// <summary>
        /// The same instance is given to the base constructor, so values set here, such as
        /// IsVolumeVisible, live in the markup's data object.
        /// </summary>
        private readonly BoundaryVolumeBySurfacesData _boundaryVolumeBySurfacesData;
        /// <summary>
        /// Replaced on every CreateMarkupGraphicsModel call, so it holds only the most recently
        /// built graphics model.
        /// </summary>
        private MarkupGraphicsModel _apdModel;

        /// <summary>
        /// Gets a value that determines if the markup has a shell defined.
        /// </summary>
        public bool HasShell => _boundaryVolumeBySurfacesData.VolumeShellFaceList != null && _boundaryVolumeBySurfacesData.VolumeShellPointList != null;

        /// <summary>
        /// Gets or sets whether the <see cref="HighlightedShellModel"/> within this markup is visible. <see cref="BoundaryVolumeBySurfacesData.IsVolumeVisible"/>.
        /// </summary>
        public bool IsShellVisible
        {
            get => _boundaryVolumeBySurfacesData.IsVolumeVisible;
            set
            {
                // The flag must be stored before the loop, because shells built here use
                // UpdateShellVisibility, which reads this property back.
                _boundaryVolumeBySurfacesData.IsVolumeVisible = value;

                foreach (var markupGraphicsModel in MarkupGraphicsModels)
                {
                    foreach (var highlightedShellModel in markupGraphicsModel.Items.OfType<HighlightedShellModel>())
                    {
                        // Each shell combines the markup's own Visible with its delegate; for
                        // shells made by CreateMarkupGraphicsModel the result is true only when
                        // both the markup and the shell flag are on.
                        highlightedShellModel.IsVisible = highlightedShellModel.CalculateVisibility(Visible);
                    }
                }
            }
        }

        /// <summary>
        /// Returns bounding boxes of surfaces that sit under the selection's top-level parts but
        /// are not reached from the selected items themselves; these are the surroundings the
        /// volume builder works against.
        /// </summary>
        private static BoundingBox[] GetRootItems(List<AssemblyItemModel> assemblyItemModels)
        {
            var parts = new List<AssemblyItemModel>();

            // get all top level assemblies
            var uniqueAssemblyModels =
                assemblyItemModels.Select(model => model.TryGetParentPart() ?? model)
                    .Distinct()
                    .ToList();

            for (var i = 0; i < uniqueAssemblyModels.Count; i++)
            {
                var assemblyInstanceModel = uniqueAssemblyModels[i];
                var isAssemblyAdded = false;
                // Each entry is compared only with entries after it. For [A/B, A], A/B is
                // this-or-descendant of A, so A/B is skipped and only A is kept.
                for (var j = i + 1; j < uniqueAssemblyModels.Count; j++)
                {
                    if (assemblyInstanceModel.IsThisOrDescendantOf(uniqueAssemblyModels[j]))
                    {
                        isAssemblyAdded = true;
                        break;
                    }
                }

                if (!isAssemblyAdded)
                {
                    parts.Add(assemblyInstanceModel);
                }
            }

            // Every surface reached from the selected items; these are excluded from the result
            // below.
            var outerShells = assemblyItemModels.SelectMany(
                model => model.GetAllAssemblyItemsByBaseType<AssemblyItemModel>(
                    AssemblyItemModel.AssemblyItemType.Surface, null));

            var volumeShells = parts.SelectMany(
                    model => model.GetAllAssemblyItemsByBaseType<AssemblyItemModel>(
                        AssemblyItemModel.AssemblyItemType.Surface, null))
                .Except(outerShells);

            // An empty selection gives an empty array.
            return volumeShells.Distinct().Select(model => model.GetBoundingBox()).ToArray();
        }

        /// <inheritdoc />
        protected override void UpdateName()
        {
            // The `as` cast passes null when the graphics model is not a Graphics3DModel.
            Name = MarkupUtilities.FormatVolume(MarkupGroupModel.GraphicsModel as Graphics3DModel, LengthUnit,
                DisplayUnits, _boundaryVolumeBySurfacesData.Volume, DecimalPlaces);
        }

        /// <summary>
        /// Creates a <see cref="MarkupGraphicsModel"/> from data based on the specified <see cref="GraphicsView"/>.
        /// </summary>
        /// <param name="graphicsView"><see cref="GraphicsView"/> containing the <see cref="SurfaceModel"/>.</param>
        /// <reutrns><see cref="MarkupGraphicsModel"/>.</reutrns>
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            _apdModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

            CreateMarkupNoteText(_apdModel, graphicsView);

            var leaderLineModel = new LeaderLineModel(graphicsView.GraphicsModel, _apdModel.MarkupSegment, LineColor,
                false,
                true, ArrowColor, false, true, false);

            var insertPoint = InsertPoint.ToHpsPoint();
            // The leader runs from the insert point to the stored volume center; markups made
            // through Create(Graphics3DModel, BoundingVolume) use the origin as the insert point.
            leaderLineModel.DrawLeader(insertPoint, _boundaryVolumeBySurfacesData.VolumeCenter.ToHpsPoint());
            _apdModel.Items.Add(leaderLineModel);

            // The shell is drawn only when both point and face lists exist; otherwise the markup
            // has just the note and leader.
            if (HasShell)
            {
                var shellKit = new ShellKit();
                shellKit.SetPoints(_boundaryVolumeBySurfacesData.VolumeShellPointList.ToHpsPoints());
                // The face list is passed unchanged, so it must already use the layout ShellKit
                // expects for indices into the point list.
                shellKit.SetFacelist(_boundaryVolumeBySurfacesData.VolumeShellFaceList);
                var rootModel =
                    new HighlightedShellModel(MarkupGroupModel.GraphicsModel, _apdModel.MarkupSegment);
                rootModel.CreateHighlightedShellModel(shellKit, new MatrixKit(), insertPoint);
                // Ties the shell's visibility to the markup's IsShellVisible flag rather than to
                // the markup's visibility alone.
                rootModel.CalculateVisibility = UpdateShellVisibility;
                _apdModel.Items.Add(rootModel);

                // Re-assigning the stored flag runs the setter, which recomputes visibility for
                // the shells found in MarkupGraphicsModels.
                IsShellVisible = _boundaryVolumeBySurfacesData.IsVolumeVisible;
            }

            return _apdModel;
        }

        /// <inheritdoc />
        public override void HighlightShells(bool enable)
        {
            // Applies the highlight state to every highlighted shell in every graphics model of
            // this markup.
            foreach (var highlightedShellModel in MarkupGraphicsModels.SelectMany(model =>
                         model.Items.OfType<HighlightedShellModel>()))
            {
                highlightedShellModel.SetHighlight(enable);
            }
        }

        /// <summary>
        /// Creates a <see cref="BoundaryVolumeBySurfacesModel"/>.
        /// </summary>
        /// <param name="graphics3DModel"><see cref="Graphics3DModel"/> containing the markup.</param>
        /// <param name="insertPoint">The insert point.</param>
        /// <param name="volume">Initial volume of the shell.</param>
        /// <param name="volumeCenter">Volume center.</param>
        /// <param name="shellPointList">Shell point list if created as a 3D surface.</param>
        /// <param name="shellFaceList">Shell face list if created as a 3D surface.</param>
        /// <returns>Initialized <see cref="BoundaryVolumeBySurfacesModel"/> if successful, <c>null</c> otherwise.</returns>
        public static BoundaryVolumeBySurfacesModel Create(Graphics3DModel graphics3DModel, in Point3D insertPoint, double volume,
            in Point3D volumeCenter, Point3D[] shellPointList = null,
            int[] shellFaceList = null)
        {
            // A new markup starts with its shell visible.
            var boundaryVolumeBySurfacesData = new BoundaryVolumeBySurfacesData
            {
                Volume = volume,
                VolumeCenter = volumeCenter,
                InsertPoint = insertPoint, IsVolumeVisible = true,
                VolumeShellPointList = shellPointList,
                VolumeShellFaceList = shellFaceList
            };

            var boundaryVolumeBySurfacesModel =
                new BoundaryVolumeBySurfacesModel(graphics3DModel, boundaryVolumeBySurfacesData);
            // The name is set here so it shows the formatted volume right after creation.
            boundaryVolumeBySurfacesModel.UpdateName();
            // The markup's translation is placed at the volume center.
            boundaryVolumeBySurfacesModel.MarkupData.Translation = new Vector3D(volumeCenter);
            return boundaryVolumeBySurfacesModel;
        }

        /// <summary>
        /// Creates a <see cref="BoundaryVolumeBySurfacesModel"/> using all selected surfaces in the provided <see cref="Graphics3DModel"/>.
        /// </summary>
        /// <param name="selectedAssemblies"><see cref="AssemblyItemModel"/>.</param>
        /// <param name="graphics3DModel"><see cref="Graphics3DModel"/> to create the markup in.</param>
        /// <returns><see cref="MarkupModel"/>.</returns>
        public static MarkupModel CreateMarkupFromSurfaces(List<AssemblyItemModel> selectedAssemblies,
            Graphics3DModel graphics3DModel)
        {
            // One box enclosing all selected items; it is the region whose enclosed volume is
            // built.
            var selectedBounds = new BoundingBox(selectedAssemblies.Select(model => model.GetBoundingBox()).ToArray());
            var volumeBoundingBoxes = GetRootItems(selectedAssemblies);
            var boundingVolume = BoundingVolumeBuilder.Build(selectedBounds, volumeBoundingBoxes);

            return Create(graphics3DModel, boundingVolume);
        }

        internal static MarkupModel Create(Graphics3DModel graphics3DModel, BoundingVolume bounds)
        {
            // Returns null when no point volume can be taken from the bounds, so
            // CreateMarkupFromSurfaces can return null too.
            if (!bounds.TryGetPointVolume(out var center, out var volume)) return null;
            return Create(graphics3DModel, Point3D.Origin, volume, center, bounds.Points, bounds.Faces);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BoundaryVolumeBySurfacesModel"/> class.
        /// </summary>
        /// <param name="graphics3DModel"><see cref="Graphics3DModel"/> containing the markup.</param>
        /// <param name="boundaryVolumeBySurfacesData"><see cref="BoundaryVolumeBySurfacesData"/> containing the markup's information.</param>
        public BoundaryVolumeBySurfacesModel(Graphics3DModel graphics3DModel,
            BoundaryVolumeBySurfacesData boundaryVolumeBySurfacesData)
            : base(MarkupType.BoundaryVolumeBySurfaces, graphics3DModel, boundaryVolumeBySurfacesData, true, null)
        {
            _boundaryVolumeBySurfacesData = boundaryVolumeBySurfacesData;
        }

        private bool UpdateShellVisibility(bool isVisible)
        {
            // Example: markup visible (true) but shell flag off (false) gives false, hiding the
            // shell.
            return isVisible && IsShellVisible;
        }
    }
}
