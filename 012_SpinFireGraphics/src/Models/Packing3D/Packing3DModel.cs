using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Geometry.Algorithms.Packing3D.BinPacking;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Assembly;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Packing3D
{
    /// <summary>
    /// Packs the selected parts into the inner packing container with 011's packing algorithms and
    /// shows the packed copies, the first SliderValue of them, in a segment of its own.
    /// </summary>
    public class Packing3DModel
    {
        public enum Packing3DAlgorithmType
        {
            RightRectangularPrism,
            Box3D,
            Pyramid
        }

        /// <summary>
        /// One assembly item in one orientation, with the margins kept around it.
        /// </summary>
        public class SelectedPart
        {
            public SelectedPart(AssemblyItemModel assemblyItemModel, double weight, double volume, double marginLeftRight,
                double marginFrontBack, double marginTopBottom, int orientationIndex)
            {
                AssemblyItemModel = assemblyItemModel;
                Weight = weight;
                Volume = volume;
                MarginLeftRight = marginLeftRight;
                MarginFrontBack = marginFrontBack;
                MarginTopBottom = marginTopBottom;
                OrientationIndex = orientationIndex;
            }

            public AssemblyItemModel AssemblyItemModel { get; }
            public double Weight { get; }
            public double Volume { get; }
            public double MarginLeftRight { get; }
            public double MarginFrontBack { get; }
            public double MarginTopBottom { get; }
            public int OrientationIndex { get; }
        }

        /// <summary>
        /// A selected part turned by OrientationMatrix and moved so that its box starts at the
        /// origin; MathematicalReferencePart holds that box for the packing algorithms.
        /// </summary>
        public class ReferencePart
        {
            public SelectedPart SelectedPart { get; set; }
            public MathematicalReferencePart MathematicalReferencePart { get; set; }
            public Matrix4x4D OrientationMatrix { get; set; }
            public double ShellVolume { get; set; }
        }

        private readonly Graphics3DModel _graphics3DModel;
        private HPS.SegmentKey _packingSegmentKey;
        private HPS.SegmentKey[] _packedPartKeys = new HPS.SegmentKey[0];
        private readonly Dictionary<int, HPS.IncludeKey> _includeKeysByView = new Dictionary<int, HPS.IncludeKey>();

        public Packing3DModel(Graphics3DModel graphics3DModel)
        {
            _graphics3DModel = graphics3DModel;
        }

        public SelectedPart[] SelectedParts { get; set; }

        public ReferencePart[] SelectedReferenceParts { get; set; }

        public Packing3DContainerModel Packing3DContainerModel { get; set; }

        public Packing3DGeometryData Packing3DGeometryData { get; private set; }

        public ResultsDataModel PackingResultsData { get; private set; }

        public CancellationTokenSource PackingCancellationTokenSource { get; private set; } = new CancellationTokenSource();

        public bool IsPackingEnabled => SelectedParts != null && SelectedParts.Length > 0 && Packing3DContainerModel != null;

        // The container is built with X along its length, Y along its height and Z along its width.
        public double ComputeContainerWidth => Math.Round(Packing3DContainerModel.OuterPackingContainer.Depth, 2);

        public double ComputeContainerHeight => Math.Round(Packing3DContainerModel.OuterPackingContainer.Height, 2);

        public double ComputeContainerLength => Math.Round(Packing3DContainerModel.OuterPackingContainer.Width, 2);

        public static double ComputeAccurateVolumeFromAssemblyItem(AssemblyItemModel assemblyItemModel) => assemblyItemModel.Volume;

        /// <summary>
        /// The container shrunk by each padding on both of its sides, keeping its weights.
        /// </summary>
        public static Container ComputeContainerWithMarginsApplied(Container container, double marginLeftRight,
            double marginTopBottom, double marginFrontBack)
        {
            var margins = new Vector3D(marginLeftRight, marginTopBottom, marginFrontBack);
            return new Container(new[] { container.Max3DCoordinate.Min + margins, container.Max3DCoordinate.Max - margins },
                container.Weight, container.WeightCapacity, true);
        }

        /// <summary>
        /// Orientations 0-2 (and 3-5) stand the part on each of its three axes: as it is, turned
        /// 90 degrees about X, and turned 90 degrees about Z.
        /// </summary>
        internal static Matrix4x4D GetOrientationRotation(int orientationIndex)
        {
            switch (orientationIndex % 3)
            {
                case 1:
                    return new Matrix4x4D(1, 0, 0, 0, 0, 0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1);
                case 2:
                    return new Matrix4x4D(0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
                default:
                    return Matrix4x4D.Identity;
            }
        }

        private ReferencePart CreateReferencePart(SelectedPart selectedPart, Matrix4x4D? orientationMatrix = null)
        {
            HPS.Point[] bounds = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            selectedPart.AssemblyItemModel.AccumulateAxisAlignedBoundingBox(ref bounds, _graphics3DModel.SelectedGraphics3DView);
            var corners = new Box3D(bounds.ToPoint3Ds()).Corners;

            var rotation = GetOrientationRotation(selectedPart.OrientationIndex);
            var turned = new Box3D(rotation.Transform(corners));
            var orientation = orientationMatrix ?? rotation.Translate(-turned.Min.X, -turned.Min.Y, -turned.Min.Z);

            return new ReferencePart
            {
                SelectedPart = selectedPart,
                OrientationMatrix = orientation,
                ShellVolume = selectedPart.Volume,
                MathematicalReferencePart = new MathematicalReferencePart(new Box3D(orientation.Transform(corners)),
                    selectedPart.MarginLeftRight, selectedPart.MarginTopBottom, selectedPart.MarginFrontBack)
            };
        }

        /// <summary>
        /// Rebuilds the reference parts of a saved packing view from its items and stored
        /// orientations; the parts are taken as they are when no orientation was stored.
        /// </summary>
        public void ComputeReferencePartsFromAssemblyItems(Packing3DGeometryData packing3DGeometryData)
        {
            var orientations = (packing3DGeometryData.ReferenceOrientationMatrices ?? new KeyValuePair<int, Matrix4x4D>[0])
                .ToDictionary(pair => pair.Key, pair => pair.Value);
            var items = packing3DGeometryData.AssemblyItems ?? new AssemblyPathData[0];

            SelectedReferenceParts = items.Select((path, index) =>
            {
                var item = _graphics3DModel.GetAssemblyItemModel(path.AssemblyPath);
                var part = new SelectedPart(item, 0, ComputeAccurateVolumeFromAssemblyItem(item), 0, 0, 0, 0);
                return CreateReferencePart(part, orientations.TryGetValue(index, out var matrix) ? matrix : null);
            }).ToArray();
        }

        public bool Pack(Packing3DAlgorithmType packing3DAlgorithmType, bool useWeights, StackPacking.StackingDirection stackingDirection,
            bool dropFromCenter, bool render, CancellationTokenSource cancellationTokenSource, out PackingResult.Code errorCode)
        {
            if (!IsPackingEnabled)
            {
                errorCode = PackingResult.Code.SelectedPartsNotValid;
                return false;
            }

            PackingCancellationTokenSource = cancellationTokenSource;
            var cancellationToken = cancellationTokenSource.Token;
            SelectedReferenceParts = SelectedParts.Select(part => CreateReferencePart(part)).ToArray();
            var mathematicalParts = SelectedReferenceParts.Select(part => part.MathematicalReferencePart).ToList();
            var container = Packing3DContainerModel.InnerPackingContainer;

            Configuration[] configurations;
            switch (packing3DAlgorithmType)
            {
                case Packing3DAlgorithmType.Box3D:
                    errorCode = BinPacking3D.BinPack3D(mathematicalParts, container, null, cancellationToken, out configurations);
                    break;
                case Packing3DAlgorithmType.Pyramid:
                    errorCode = StackPacking.StackPack(mathematicalParts, null, container, stackingDirection, cancellationToken, out configurations);
                    break;
                default:
                    errorCode = ModelHelper.PackInLayers(SelectedReferenceParts, container, cancellationToken, out configurations);
                    break;
            }

            if (errorCode != PackingResult.Code.Successful)
                return false;

            if (useWeights)
            {
                // Parts are kept in packing order while the load stays within the capacity.
                double load = 0;
                configurations = configurations.TakeWhile(configuration =>
                    (load += SelectedReferenceParts[configuration.IndexOfReferencePart].SelectedPart.Weight) <= container.WeightCapacity).ToArray();
            }

            if (configurations.Length == 0)
            {
                errorCode = PackingResult.Code.FailedToPackAnyParts;
                return false;
            }

            var packing3DGeometryData = Packing3DGeometryData ?? new Packing3DGeometryData();
            packing3DGeometryData.PackedPartTransformations = configurations
                .Select(configuration => new KeyValuePair<int, Matrix4x4D>(configuration.IndexOfReferencePart, configuration.Transformation)).ToArray();
            packing3DGeometryData.ReferenceOrientationMatrices = SelectedReferenceParts
                .Select((part, index) => new KeyValuePair<int, Matrix4x4D>(index, part.OrientationMatrix)).ToArray();
            packing3DGeometryData.AssemblyItems = SelectedParts.Select(part => new AssemblyPathData(GetAssemblyPath(part.AssemblyItemModel))).ToArray();
            packing3DGeometryData.PackingContainerTareWeight = container.Weight;
            packing3DGeometryData.PackingContainerWeightCapacity = container.WeightCapacity;
            packing3DGeometryData.SliderValue = configurations.Length;

            if (render)
                CreatePackingGeometryForRendering(packing3DGeometryData);
            else
                Packing3DGeometryData = packing3DGeometryData;

            return true;
        }

        /// <summary>
        /// The Ids from below the scene root down to the item, as GetAssemblyItemModel walks them.
        /// </summary>
        private static string[] GetAssemblyPath(AssemblyItemModel item)
        {
            var path = new List<string>();
            for (AssemblyItemModel current = item; current?.Parent != null; current = current.Parent)
                path.Insert(0, current.Id);

            return path.ToArray();
        }

        /// <summary>
        /// Counts, for every slider step, the parts shown per reference part and their weights.
        /// </summary>
        private ResultsDataModel ComputeResultsData(KeyValuePair<int, Matrix4x4D>[] packedParts)
        {
            var results = new ResultsDataModel();
            var counts = new int[SelectedReferenceParts.Length];
            double weight = 0;

            for (var step = 0; step <= packedParts.Length; step++)
            {
                if (step > 0)
                {
                    var index = packedParts[step - 1].Key;
                    counts[index]++;
                    weight += SelectedReferenceParts[index].SelectedPart.Weight;
                }

                results.TotalNumberPackedByPart.Add(counts.ToArray());
                results.TotalNumberPacked.Add(step);
                results.TotalFilledWeight.Add(weight);
                results.TotalWeightIncludingContainer.Add(weight + Packing3DGeometryData.PackingContainerTareWeight);
            }

            return results;
        }

        /// <summary>
        /// Builds one segment per packed part, including the part's own segment under the matrix
        /// that carries it from the model into its packed place.
        /// </summary>
        public void CreatePackingGeometryForRendering(Packing3DGeometryData packing3DGeometryData)
        {
            RemovePackingGeometry();
            Packing3DGeometryData = packing3DGeometryData;
            packing3DGeometryData.Packing3DModel = this;
            var packedParts = packing3DGeometryData.PackedPartTransformations ?? new KeyValuePair<int, Matrix4x4D>[0];
            PackingResultsData = ComputeResultsData(packedParts);

            _packingSegmentKey = HPS.Database.CreateRootSegment();
            var viewIndex = _graphics3DModel.SelectedGraphics3DView.Index;
            _packedPartKeys = packedParts.Select(packedPart =>
            {
                var referencePart = SelectedReferenceParts[packedPart.Key];
                var item = referencePart.SelectedPart.AssemblyItemModel;
                var parentMatrix = item.Parent == null ? Matrix4x4D.Identity : MatrixConversions.ToMatrix4x4D(item.Parent.GetNetModellingMatrixKit(viewIndex));

                var partKey = _packingSegmentKey.Subsegment();
                partKey.GetModellingMatrixControl().Concatenate(MatrixConversions.ToMatrixKit(parentMatrix * referencePart.OrientationMatrix * packedPart.Value));
                partKey.IncludeSegment(item.SegmentKey);
                return partKey;
            }).ToArray();

            UpdateSliderValueWithoutRender();
        }

        public int GetSliderValue() => Packing3DGeometryData?.SliderValue ?? 0;

        public void SetSliderValue(int sliderValue)
        {
            if (Packing3DGeometryData == null)
                return;

            Packing3DGeometryData.SliderValue = Math.Max(0, Math.Min(sliderValue, _packedPartKeys.Length));
            RenderGeometryToSliderPosition();
        }

        /// <summary>
        /// Shows the first SliderValue packed parts and hides the rest, without redrawing.
        /// </summary>
        public void UpdateSliderValueWithoutRender()
        {
            var sliderValue = GetSliderValue();
            for (var i = 0; i < _packedPartKeys.Length; i++)
                _packedPartKeys[i].GetVisibilityControl().SetEverything(i < sliderValue);
        }

        public void RenderGeometryToSliderPosition()
        {
            UpdateSliderValueWithoutRender();
            ShowInView(_graphics3DModel.SelectedGraphics3DView, true);
            Packing3DContainerModel?.UpdateAndShowPackingContainer();
            RefreshUpdateCanvas();
        }

        public void RefreshUpdateCanvas() => _graphics3DModel.UpdateCanvas();

        public void ShowInView(Graphics3DView graphics3DView, bool visibilityState)
        {
            if (_packingSegmentKey == null)
                return;

            var viewIndex = graphics3DView.Index;
            if (_includeKeysByView.TryGetValue(viewIndex, out var includeKey))
            {
                if (visibilityState)
                    return;

                includeKey.Delete();
                _includeKeysByView.Remove(viewIndex);
            }
            else if (visibilityState)
            {
                _includeKeysByView[viewIndex] = _graphics3DModel.ModelSegmentKey.IncludeSegment(_packingSegmentKey,
                    _graphics3DModel.ViewConditionalExpressions[viewIndex]);
            }
        }

        public void RemovePackingGeometry()
        {
            foreach (var includeKey in _includeKeysByView.Values)
                includeKey.Delete();

            _includeKeysByView.Clear();
            _packingSegmentKey?.Delete();
            _packingSegmentKey = null;
            _packedPartKeys = new HPS.SegmentKey[0];
            Packing3DContainerModel?.HidePackingContainer();
        }
    }
}
