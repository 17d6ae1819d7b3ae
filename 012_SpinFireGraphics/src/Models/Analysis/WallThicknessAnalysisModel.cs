/*
 * Runs a wall-thickness analysis on the selected surfaces and colours them by the result.
 * CreateBVH turns each surface shell into a world-space triangle set and builds one spatial tree
 * over all of them. Ray then casts through that tree in parallel and stores a per-triangle result
 * set for each surface. Analyze and Recolor write those results back into replacement shell keys
 * as vertex colours. The marker values and colours that GetColor interpolates between come from
 * MinValue, MaxValue and the settings colours. The original geometry of each view is kept so that
 * ResetGeometry and Reset can restore it.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Common;
using SpinFire.Common.Utilities;
using SpinFire.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Analysis
{
	public class WallThicknessAnalysisModel : ColorBarAnalysisModel
	{
		/// <summary>
		/// Fixed tolerance passed to TrianglesSetUtilities.Ray next to the per-run offset taken
		/// from the average edge length.
		/// </summary>
		private const double OFFSET = 0.00001;

		private const float DefaultMinValue = 0.005f;

		private const int DefaultRefinementLevel = 1;

		/// <summary>
		/// Replacement shells made by Analyze, in the same order as SelectedSurfaceModelItems. The
		/// in-place branch of Recolor pairs them by index with BVHs.
		/// </summary>
		private readonly List<ShellKey> _shellKeys = new List<ShellKey>();

		private SurfaceItemModel[] SelectedSurfaceModelItems;

		private TreeSpatialPartition<ISpatialItem> _bvh;

		/// <summary>
		/// World-space triangles, one set per selected surface. The array index equals the set's
		/// SetIndex.
		/// </summary>
		private TrianglesSet[] _triangles;

		/// <summary>
		/// Ray results indexed by SetIndex. Entries are disposed and nulled once they have been
		/// applied to a shell.
		/// </summary>
		private TrianglesSet[] BVHs;

		private float _defaultMinValue;

		private float _defaultMaxValue;

		private int _refinementLevel;

		public IWallThicknessAnalysisViewModel WallThicknessAnalysisViewModel { get; set; }

		public float MinResult { get; set; }

		public float MaxResult { get; set; }

		public Point MinResultPoint { get; set; }

		public Point MaxResultPoint { get; set; }

		private Point[] _modelBoundingBox;

		public float MinValue
		{
			get
			{
				return _defaultMinValue;
			}
			set
			{
				// Setting the minimum always re-derives the five markers, even when the value is
				// unchanged.
				_defaultMinValue = value;
				AssignMarkers();
			}
		}

		public float MaxValue
		{
			get
			{
				return _defaultMaxValue;
			}
			set
			{
				if (!Math3DUtilities.Equal(_defaultMaxValue, value))
				{
					// A maximum below the minimum is raised to the minimum. For example, with min
					// 0.005, setting 0.001 stores 0.005.
					_defaultMaxValue = Math3DUtilities.LessOrEqual(_defaultMinValue, value) ? value : _defaultMinValue;
					AssignMarkers();
				}
			}
		}

		public override Color LowerOutOfRangeMarkerColor
		{
			get
			{
				return Common.Properties.Viewer3DSettings.Default.WallThicknessLowerOutOfRangeColor;
			}

			// Each colour setter persists the colour to settings and refreshes the cached RGB
			// value that GetColor reads.
			set
			{
				Common.Properties.Viewer3DSettings.Default.WallThicknessLowerOutOfRangeColor = value;
				LowerOutOfRangeMarkerRGBColor = value.ToRGBColor();
			}
		}

		public override Color LowerMarkerColor
		{
			get
			{
				return Common.Properties.Viewer3DSettings.Default.WallThicknessLowerColor;
			}

			set
			{
				Common.Properties.Viewer3DSettings.Default.WallThicknessLowerColor = value;
				LowerMarkerRGBColor = value.ToRGBColor();
			}
		}

		public override Color LowerMiddleMarkerColor
		{
			get
			{
				return Common.Properties.Viewer3DSettings.Default.WallThicknessLowerMiddleColor;
			}

			set
			{
				Common.Properties.Viewer3DSettings.Default.WallThicknessLowerMiddleColor = value;
				LowerMiddleMarkerRGBColor = value.ToRGBColor();
			}
		}

		public override Color MiddleMarkerColor
		{
			get
			{
				return Common.Properties.Viewer3DSettings.Default.WallThicknessMiddleColor;
			}

			set
			{
				Common.Properties.Viewer3DSettings.Default.WallThicknessMiddleColor = value;
				MiddleMarkerRGBColor = value.ToRGBColor();
			}
		}

		public override Color UpperMiddleMarkerColor
		{
			get
			{
				return Common.Properties.Viewer3DSettings.Default.WallThicknessUpperMiddleColor;
			}

			set
			{
				Common.Properties.Viewer3DSettings.Default.WallThicknessUpperMiddleColor = value;
				UpperMiddleMarkerRGBColor = value.ToRGBColor();
			}
		}

		public override Color UpperMarkerColor
		{
			get
			{
				return Common.Properties.Viewer3DSettings.Default.WallThicknessUpperColor;
			}

			set
			{
				Common.Properties.Viewer3DSettings.Default.WallThicknessUpperColor = value;
				UpperMarkerRGBColor = value.ToRGBColor();
			}
		}

		public override Color UpperOutOfRangeMarkerColor
		{
			get
			{
				return Common.Properties.Viewer3DSettings.Default.WallThicknessUpperOutOfRangeColor;
			}

			set
			{
				Common.Properties.Viewer3DSettings.Default.WallThicknessUpperOutOfRangeColor = value;
				UpperOutOfRangeMarkerRGBColor = value.ToRGBColor();
			}
		}

		public int RefinementLevel
		{
			get
			{
				return _refinementLevel;
			}

			set
			{
				_refinementLevel = value;
				// Tells the view model, if one is attached, so the UI can follow the level.
				this.Call(wty => wty.NotifyOfRefinementLevelChanged());
			}
		}

		/// <summary>
		/// Reading this goes through ModelBoundingBox, so the first read also runs
		/// InitializeBoundingBox, which sets MaxValue to the box diagonal.
		/// </summary>
		public sealed override bool ResetEnabled => !Math3DUtilities.Equal(DefaultMinValue, MinValue) || !Math3DUtilities.Equal(ModelBoundingBoxFirstDiagonalPoints, MaxValue)
						|| RefinementLevel != DefaultRefinementLevel || base.ResetEnabled;

		/// <summary>
		/// Runs the action only when a view model is attached, so the constructor can set
		/// RefinementLevel before one exists.
		/// </summary>
		private void Call(Action<IWallThicknessAnalysisViewModel> action)
		{
			if (WallThicknessAnalysisViewModel != null)
			{
				action(WallThicknessAnalysisViewModel);
			}
		}

		/// <summary>
		/// Splits the range evenly. With min 0.005 and max 10, Middle is 5.0025, LowerMiddle is
		/// 2.50375 and UpperMiddle is 7.50125.
		/// </summary>
		private void AssignMarkers()
		{
			LowerMarker = MinValue;
			UpperMarker = MaxValue;
			MiddleMarker = (MinValue + MaxValue) / 2;
			LowerMiddleMarker = (LowerMarker + MiddleMarker) / 2;
			UpperMiddleMarker = (UpperMarker + MiddleMarker) / 2;
		}

		public WallThicknessAnalysisModel(Graphics3DModel graphics3DModel) : base(graphics3DModel)
		{
			Graphics3DModel = graphics3DModel;
			MinValue = DefaultMinValue;
			// MinResult starts at the largest float and MaxResult at zero, so the first Min and
			// Max comparisons replace them.
			MinResult = float.MaxValue;
			MaxResult = 0;
			RefinementLevel = DefaultRefinementLevel;

			AssignMarkers();

			LowerOutOfRangeMarkerRGBColor = Common.Properties.Viewer3DSettings.Default.WallThicknessLowerOutOfRangeColor.ToRGBColor();
			LowerMarkerRGBColor = Common.Properties.Viewer3DSettings.Default.WallThicknessLowerColor.ToRGBColor();
			LowerMiddleMarkerRGBColor = Common.Properties.Viewer3DSettings.Default.WallThicknessLowerMiddleColor.ToRGBColor();
			MiddleMarkerRGBColor = Common.Properties.Viewer3DSettings.Default.WallThicknessMiddleColor.ToRGBColor();
			UpperMiddleMarkerRGBColor = Common.Properties.Viewer3DSettings.Default.WallThicknessUpperMiddleColor.ToRGBColor();
			UpperMarkerRGBColor = Common.Properties.Viewer3DSettings.Default.WallThicknessUpperColor.ToRGBColor();
			UpperOutOfRangeMarkerRGBColor = Common.Properties.Viewer3DSettings.Default.WallThicknessUpperOutOfRangeColor.ToRGBColor();
		}

		/// <summary>
		/// Returns false for an empty list or on cancellation, and true only if the tree was built
		/// without cancellation. BVHs is sized here but filled later by Ray.
		/// </summary>
		public bool CreateBVH(IList<SurfaceItemModel> surfaceItemModels, CancellationToken cancellationToken = new CancellationToken())
		{
			int count = surfaceItemModels.Count;
			if (count == 0)
			{
				return false;
			}

			_triangles = new TrianglesSet[count];
			BVHs = new TrianglesSet[count];
			int setIndex = 0;
			foreach (SurfaceItemModel surfaceItemModel in surfaceItemModels)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return false;
				}

				// The face list and points are read from the shell and optimized before being
				// moved into world space. Distances are therefore measured across all surfaces in
				// one frame.
				surfaceItemModel.SurfaceShellModel.ShellKey.ShowFacelist(out int[] faceList);
				surfaceItemModel.SurfaceShellModel.ShellKey.ShowPoints(out Point[] points);
				ShellUtilities.OptimizeShell(faceList, points, out faceList, out points);

				LinearAlgebra.Primitives.Point3D[] vertices = surfaceItemModel.NetModellingMatrix.Transform(points).ToPoint3Ds();
				// setIndex matches the position in surfaceItemModels. Ray uses it to place each
				// result in BVHs, and Analyze relies on that order.
				_triangles[setIndex] = TrianglesSetUtilities.Create(vertices, faceList, setIndex);

				setIndex++;
			}

			// One tree holds the triangles of every surface, so rays from one surface can hit any
			// other.
			_bvh = TreeSpatialPartition.Create(_triangles.SelectMany(t => t.Triangles), -1, 15);
			return !cancellationToken.IsCancellationRequested;
		}

		private void DisposeData()
		{
			// Both arrays and the tree are dropped together. Any later call needs CreateBVH to run
			// again.
			_triangles?.Apply(t => t?.Dispose());
			_triangles = null;
			BVHs?.Apply(t => t?.Dispose());
			BVHs = null;
			_bvh = null;

			GC.Collect();
		}

		/// <summary>
		/// Writes min and max as zero when trianglesSets is null or empty. Only the null case also
		/// clears progress and the increment. Otherwise min and max are the smallest and largest
		/// values gathered over the given sets, and progress grows by one increment per set.
		/// </summary>
		private static void Ray(int refinementLevel, TreeSpatialPartition<ISpatialItem> bvh, TrianglesSet[] trianglesSets, TrianglesSet[] acsses, double offset, out double min, out double max,
			ref float progress, ref float progressIncrement, IWallThicknessAnalysisViewModel viewModel, CancellationToken cancellationToken, bool isReportProgress = true)
		{
			max = 0.0;
			min = 0.0;
			if (trianglesSets == null)
			{
				progress = 0;
				progressIncrement = 0;
				return;
			}

			if (trianglesSets.Length == 0)
			{
				return;
			}

			double left = double.MaxValue;
			double right = 0.0;

			if (cancellationToken.IsCancellationRequested)
			{
				return;
			}

			double nearest = double.MaxValue;
			double farthest = 0.0;
			float currentProgress = progress;
			float currentProgressIncrement = progressIncrement;

			// Leaves two cores free but always uses at least one. With 8 cores this gives 6
			// workers, and with 2 cores it gives 1.
			var c = Math.Max(1, Environment.ProcessorCount - 2);

			object lockObject = new object();
			Parallel.ForEach(trianglesSets, new ParallelOptions { MaxDegreeOfParallelism = c }, acs =>
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}

				int setIndex = acs.SetIndex;
				// The result set goes into acsses at the source set's index, so different batches
				// fill different slots of the same array.
				TrianglesSet trianglesSet = TrianglesSetUtilities.Ray(acs, bvh, offset, refinementLevel, OFFSET, ref nearest, ref farthest, cancellationToken);
				acsses[setIndex] = trianglesSet;
				List<Triangle> triangles = trianglesSet.Triangles
					.Where(t => t.Distance >= 0)
					.ToList();
				// Negative distances are left out of the average. A set with no non-negative
				// distance gets null, which the overall average later skips.
				trianglesSet.AverageThickness = acs.AverageThickness = triangles.Count > 0 ? triangles.Average(t => t.Distance) : null;

				// The lock serialises the shared range and progress updates so that parallel
				// workers do not interleave them.
				lock (lockObject)
				{
					left = Math.Min(left, nearest);
					right = Math.Max(right, farthest);

					currentProgress += currentProgressIncrement;
					if (isReportProgress)
					{
						viewModel.NotifyOfProcessingValueChanged(currentProgress);
					}
				}
			});

			min = left;
			max = right;
			progress = currentProgress;
		}

		/// <summary>
		/// Mean of each triangle's mean edge length, divided by the square of the refinement level.
		/// A mean edge of 2 with level 2 gives 0.5, and level 1 leaves it as is. This needs
		/// _triangles to be built first.
		/// </summary>
		private double GetAverageSegmentLength()
		{
			return _triangles.SelectMany(t => t.Triangles).Select(t => t.CalculateEdges().Average()).Average() / Math.Pow(RefinementLevel, 2);
		}

		/// <summary>
		/// Loads surfaces for each given item whose branch still has unloaded ones, so the surface
		/// search that follows can find them.
		/// </summary>
		private static void SubscribeToAllDescendentsAssemblyItems(IEnumerable<AssemblyItemModel> assemblyItemModels)
		{
			foreach (AssemblyItemModel assemblyItemModel in assemblyItemModels)
			{
				if (assemblyItemModel.AssemblyBranchItemModel?.HasUnloadedSurfaces ?? false)
				{
					assemblyItemModel.AssemblyBranchItemModel.LoadSurfaces();
				}
			}
		}

		/// <summary>
		/// Needs CreateBVH to have run. It reports no progress and only widens MinResult and
		/// MaxResult.
		/// </summary>
		public void CalculateWallThickness(CancellationToken cancellationToken)
		{
			double offset = GetAverageSegmentLength();
			float progress = 0;
			float progressIncrement = 0;

			Ray(RefinementLevel, _bvh, _triangles, BVHs, offset, out double min, out double max, ref progress, ref progressIncrement, WallThicknessAnalysisViewModel, cancellationToken, false);

			MaxResult = (float)Math.Max(max, MaxResult);
			MinResult = (float)Math.Min(min, MinResult);
		}

		public void Analyze(CancellationToken cancellationToken)
		{
			Analyze(Graphics3DModel.Scene.Children, cancellationToken);
		}

		public void Analyze(IEnumerable<AssemblyItemModel> selectedAssemblyItemModels, CancellationToken cancellationToken)
		{
			if (Graphics3DModel.IsSurfacesOnDemandEnabled)
			{
				SubscribeToAllDescendentsAssemblyItems(selectedAssemblyItemModels);
			}

			// Collects every surface item under the chosen assembly items.
			IEnumerable<SurfaceItemModel> selectedSurfaceItemModels = selectedAssemblyItemModels.SelectMany(assemblyItem =>
				assemblyItem.GetAllAssemblyItemsByBaseType<SurfaceItemModel>(AssemblyItemModel.AssemblyItemType.Surface));

			this.Analyze(selectedSurfaceItemModels, cancellationToken);
		}

		public void Analyze(IEnumerable<SurfaceItemModel> selectedSurfaceItemModels, CancellationToken cancellationToken)
		{
			// Restores any earlier geometry and drops the shells from the previous run before the
			// new ones are built.
			this.ResetGeometry();

			// Do not delete the shellKeys as they are stored as replacement entities.
			this._shellKeys.Apply(t => t.Dispose());
			this._shellKeys.Clear();
			this.SelectedSurfaceModelItems = selectedSurfaceItemModels as SurfaceItemModel[] ?? selectedSurfaceItemModels.ToArray();
			// True when at least one selected surface is visible. When none is, a warning is shown
			// after the run.
			bool isPreviewMode = SelectedSurfaceModelItems.FirstOrDefault(t => t.IsVisible == true) != null;

			GeometryData geometry = Graphics3DModel.SelectedGraphics3DView.GeometryData;
			// Only the first geometry seen for a view is recorded, so repeated runs still restore
			// the pre-analysis state.
			if (!_previousGeometryDataByGraphicsView.ContainsKey(Graphics3DModel.SelectedGraphics3DView))
			{
				_previousGeometryDataByGraphicsView.Add(Graphics3DModel.SelectedGraphics3DView, geometry);
			}

			this.SetViewItemModel();
			WallThicknessAnalysisGeometryData geometryData = geometry as WallThicknessAnalysisGeometryData;
			// Reuses the existing analysis geometry when the view already shows one.
			WallThicknessAnalysisGraphicsModel wallThicknessGraphicsModel = geometryData == null
				? new WallThicknessAnalysisGraphicsModel(Graphics3DModel) : new WallThicknessAnalysisGraphicsModel(geometryData);

			Graphics3DModel.SelectedGraphics3DView.ChangeGeometryData(new WallThicknessAnalysisGeometryData(Graphics3DModel.SelectedGraphics3DView.GeometryData)
			{
				WallThicknessAnalysisGraphicsModel = wallThicknessGraphicsModel
			});

			float progress = 0;
			// Splits progress into n + 3 steps: two before the tree, one per surface inside Ray
			// and one at the end. With 2 surfaces each step is 0.2, which totals 1.0.
			float progressIncrement = 1.0f / (SelectedSurfaceModelItems.Length + 3);

			progress += progressIncrement;
			WallThicknessAnalysisViewModel.NotifyOfProcessingValueChanged(progress);

			if (cancellationToken.IsCancellationRequested)
			{
				this.ResetGeometry();
				return;
			}

			progress += progressIncrement;
			WallThicknessAnalysisViewModel.NotifyOfProcessingValueChanged(progress);

			MinResult = float.MaxValue;
			MaxResult = 0;

			this.DisposeData();

			if (!this.CreateBVH(this.SelectedSurfaceModelItems, cancellationToken))
			{
				this.DisposeData();
				this.ResetGeometry();
				return;
			}

			double offset = this.GetAverageSegmentLength();
			int start = 0;
			// Fewer than five surfaces run in one batch. Otherwise a fifth of them run per batch:
			// 12 surfaces give a batch of 2, so six batches.
			int batch = (SelectedSurfaceModelItems.Length < 5) ? SelectedSurfaceModelItems.Length : SelectedSurfaceModelItems.Length / 5;
			while (start < SelectedSurfaceModelItems.Length)
			{
				TrianglesSet[] trianglesSets =
					new TrianglesSet[(start + batch) < _triangles.Length ? batch : (_triangles.Length - start)];
				Array.Copy(_triangles, start, trianglesSets, 0, trianglesSets.Length);
				// Every batch casts against the full tree, so thickness across surfaces is still
				// found. Only the ray origins are split up.
				Ray(this.RefinementLevel, this._bvh, trianglesSets, this.BVHs, offset, out double min, out double max, ref progress, ref progressIncrement, this.WallThicknessAnalysisViewModel, cancellationToken);
				this.MaxResult = (float)Math.Max(max, this.MaxResult);
				this.MinResult = (float)Math.Min(min, this.MinResult);

				if (cancellationToken.IsCancellationRequested)
				{
					this.DisposeData();
					this.ResetGeometry();
					return;
				}

				for (int i = 0; i < trianglesSets.Length; i++)
				{
					// start advances with i, so it indexes both the surface and its result set in
					// BVHs.
					SurfaceItemModel assemblyItemModel = this.SelectedSurfaceModelItems[start];
					ShellKey replacementShellKey =
						wallThicknessGraphicsModel.GetShellKey(assemblyItemModel);
					this.ApplyWallThicknessAnalysisToShellKey(assemblyItemModel, this.BVHs[start],
						ref replacementShellKey);
					this._shellKeys.Add(replacementShellKey);
					Graphics3DModel.SetReplacementEntityForAssemblyItem(assemblyItemModel, replacementShellKey);

					// Each result is freed as soon as its shell is written, which limits memory
					// held between batches.
					this.BVHs[start].Dispose();
					this.BVHs[start] = null;

					start++;
				}

				GC.Collect();
			}

			progress += progressIncrement;
			WallThicknessAnalysisViewModel.NotifyOfProcessingValueChanged(progress);

			// Mean of the per-surface averages, skipping nulls and negatives, rounded to 2 places.
			// With no valid surface the average is null and becomes 0.
			wallThicknessGraphicsModel.AverageThickness = Math.Round(this._triangles.Where(b => b?.AverageThickness is not null and >= 0).Average(b => b.AverageThickness).GetValueOrDefault(), 2);
			wallThicknessGraphicsModel.UpdateUsedCADModelItemModels();
			wallThicknessGraphicsModel.AddToSelectedView();
			Graphics3DModel.SelectedGraphics3DView.Update();
			DisposeData();

			if (!isPreviewMode && !ApplicationProperties.IsAct3DTest)
			{
				Execute.OnUIThread(() =>
				{
					MessageBox.Show(Application.Current.TryFindResource("NoVisiblePartsFoundForAnalysis").ToString(), Application.Current.TryFindResource("Analysis").ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
				});
			}
		}

		/// <summary>
		/// Puts back every stored pre-analysis geometry but keeps the record, so the analysis can
		/// be reapplied.
		/// </summary>
		public void ResetGeometry()
		{
			foreach (KeyValuePair<Graphics3DView, GeometryData> keyValuePair in _previousGeometryDataByGraphicsView)
			{
				keyValuePair.Key.ChangeGeometryData(keyValuePair.Value);
			}
		}

		private void ApplyWallThicknessAnalysisToShellKey(SurfaceItemModel surfaceItemModel, TrianglesSet trianglesSet, ref ShellKey replacementShellKey)
		{
			// Clears the shell and rebuilds it from the refined triangles. Points go back through
			// the inverse matrix because CreateBVH moved them into world space.
			replacementShellKey.EditPointsByDeletion(0, replacementShellKey.GetPointCount());
			replacementShellKey.EditFacelistByDeletion(0, replacementShellKey.GetFaceCount());
			replacementShellKey.SetPoints(
				surfaceItemModel.NetModellingMatrix.Invert().Transform(trianglesSet.Vertices.ToHpsPoints()));
			List<int> faceList = new List<int>();
			foreach (Triangle triangle in trianglesSet.Triangles)
			{
				// Uses the shell face-list format of a count followed by indices. Triangle [4, 7,
				// 9] becomes 3, 4, 7, 9.
				faceList.Add(triangle.Faces.Length);
				faceList.AddRange(triangle.Faces);
			}

			replacementShellKey.SetFacelist(faceList.ToArray());

			ApplyAnalysisToShellKey(trianglesSet, replacementShellKey);
		}

		/// <summary>
		/// Each vertex takes the mean distance of every triangle that uses it, negatives included.
		/// A vertex shared by triangles at 1.0 and 2.0 gets the colour for 1.5.
		/// </summary>
		private void ApplyAnalysisToShellKey(TrianglesSet trianglesSet, ShellKey replacementShellKey)
		{
			int verticesCount = trianglesSet.Vertices.Count;
			List<float>[] averageThicknessList = new List<float>[verticesCount];

			for (int i = 0; i < verticesCount; i++)
			{
				averageThicknessList[i] = new List<float>();
			}

			foreach (Triangle triangle in trianglesSet.Triangles)
			{
				foreach (int faceIndex in triangle.Faces)
				{
					averageThicknessList[faceIndex].Add((float)triangle.Distance);
				}
			}

			RGBColor[] vertices = averageThicknessList.Select(ConvertToColor).ToArray();
			replacementShellKey.SetVertexRGBColorsByRange(0, vertices);
		}

		private RGBColor ConvertToColor(List<float> list)
		{
			if (list.Count == 0)
			{
				// A vertex used by no triangle is coloured black.
				return new RGBColor(0.0f, 0.0f, 0.0f);
			}
			return GetColor(list.Average());
		}

		/// <summary>
		/// Runs once. It sets MaxValue to the distance between the two stored box corners, which
		/// becomes the default upper bound.
		/// </summary>
		public void InitializeBoundingBox()
		{
			if (_modelBoundingBox == null)
			{
				_modelBoundingBox = Graphics3DModel.ModelAxisAlignedBoundingBox;
				MaxValue = (float)(_modelBoundingBox[0] - _modelBoundingBox[1]).Length();
			}
		}

		private Point[] ModelBoundingBox
		{
			get
			{
				InitializeBoundingBox();
				return _modelBoundingBox;
			}
		}

		private float ModelBoundingBoxFirstDiagonalPoints => (float)(ModelBoundingBox[0] - ModelBoundingBox[1]).Length();

		/// <summary>
		/// Values outside the markers get the out-of-range colours, and values between markers are
		/// interpolated between the two neighbouring colours. With markers 0.005 to 10, a value of
		/// 3 lies between LowerMiddle 2.50375 and Middle 5.0025. A value of 12 gets the upper
		/// out-of-range colour.
		/// </summary>
		private RGBColor GetColor(float value)
		{
			if (value < LowerMarker)
			{
				return LowerOutOfRangeMarkerRGBColor;
			}
			if (value > UpperMarker)
			{
				return UpperOutOfRangeMarkerRGBColor;
			}
			// The middle and upper markers are compared with the tolerance of Math3DUtilities, so
			// values near them snap to the exact colour.
			if (Math3DUtilities.Equal(value, MiddleMarker))
			{
				return MiddleMarkerRGBColor;
			}
			if (Math3DUtilities.LessOrEqual(value, LowerMiddleMarker))
			{
				return ProportionalColor(LowerMarkerRGBColor, LowerMarker, LowerMiddleMarkerRGBColor, LowerMiddleMarker, value);
			}
			if (value < MiddleMarker)
			{
				return ProportionalColor(LowerMiddleMarkerRGBColor, LowerMiddleMarker, MiddleMarkerRGBColor, MiddleMarker, value);
			}
			if (Math3DUtilities.Equal(value, UpperMarker))
			{
				return UpperMarkerRGBColor;
			}
			if (Math3DUtilities.GreaterOrEqual(value, UpperMiddleMarker))
			{
				return ProportionalColor(UpperMarkerRGBColor, UpperMarker, UpperMiddleMarkerRGBColor, UpperMiddleMarker, value);
			}
			return ProportionalColor(MiddleMarkerRGBColor, MiddleMarker, UpperMiddleMarkerRGBColor, UpperMiddleMarker, value);
		}

		/// <summary>
		/// Holds data only between a Ray call and the next dispose or apply step. Otherwise the
		/// array or the entry may be null.
		/// </summary>
		internal TrianglesSet GetTrianglesSet(int index)
		{
			return BVHs[index];
		}

		/// <summary>
		/// Recomputes the analysis for the stored selection with the current settings. With a new
		/// user view it rebuilds and attaches fresh replacement shells. Otherwise it only recolours
		/// the shells kept from Analyze.
		/// </summary>
		public void Recolor(bool isUserViewCreated, CancellationToken cancellationToken)
		{
			WallThicknessAnalysisGraphicsModel wallThicknessAnalysisGraphicsModel = null;
			if (isUserViewCreated)
			{
				int index = 0;
				if (!this.CreateBVH(this.SelectedSurfaceModelItems, cancellationToken))
				{
					this.DisposeData();
					return;
				}

				float progress = 0;
				// Uses half the range per step: one step up front, one per set inside Ray and one
				// per surface below.
				float progressIncrement = 0.5f / (SelectedSurfaceModelItems.Length + 1);

				progress += progressIncrement;
				WallThicknessAnalysisViewModel.NotifyOfProcessingValueChanged(progress);

				GeometryData geometry = Graphics3DModel.SelectedGraphics3DView.GeometryData;
				if (!_previousGeometryDataByGraphicsView.ContainsKey(Graphics3DModel.SelectedGraphics3DView))
				{
					_previousGeometryDataByGraphicsView.Add(Graphics3DModel.SelectedGraphics3DView, geometry);
				}

				WallThicknessAnalysisGeometryData geometryData = geometry as WallThicknessAnalysisGeometryData;
				wallThicknessAnalysisGraphicsModel = geometryData == null
					? new WallThicknessAnalysisGraphicsModel(Graphics3DModel) : new WallThicknessAnalysisGraphicsModel(geometryData);
				Graphics3DModel.SelectedGraphics3DView.ChangeGeometryData(new WallThicknessAnalysisGeometryData(Graphics3DModel.SelectedGraphics3DView.GeometryData)
				{
					WallThicknessAnalysisGraphicsModel = wallThicknessAnalysisGraphicsModel
				});

				Ray(this.RefinementLevel, this._bvh, this._triangles, this.BVHs, this.GetAverageSegmentLength(), out double min, out double max, ref progress, ref progressIncrement, this.WallThicknessAnalysisViewModel, cancellationToken);
				if (cancellationToken.IsCancellationRequested)
				{
					this.DisposeData();
					return;
				}

				// index follows the selection order, which matches the SetIndex given to each set
				// by CreateBVH.
				foreach (SurfaceItemModel selectedSurfaceModelItem in this.SelectedSurfaceModelItems)
				{
					if (cancellationToken.IsCancellationRequested)
					{
						this.DisposeData();
						return;
					}
					// Surface Key
					ShellKey replacementShellKey = wallThicknessAnalysisGraphicsModel.GetShellKey(selectedSurfaceModelItem);
					this.ApplyWallThicknessAnalysisToShellKey(selectedSurfaceModelItem, this.BVHs[index], ref replacementShellKey);
					this.Graphics3DModel.SetReplacementEntityForAssemblyItem(selectedSurfaceModelItem, replacementShellKey);
					index++;
					progress += progressIncrement;
					WallThicknessAnalysisViewModel.NotifyOfProcessingValueChanged(progress);
				}

				wallThicknessAnalysisGraphicsModel.UpdateUsedCADModelItemModels();
				wallThicknessAnalysisGraphicsModel.AddToSelectedView();
			}
			else
			{
				if (this.Graphics3DModel.SelectedGraphics3DView.GeometryData is WallThicknessAnalysisGeometryData geometry)
				{
					wallThicknessAnalysisGraphicsModel = geometry.WallThicknessAnalysisGraphicsModel;
				}

				if (!this.CreateBVH(this.SelectedSurfaceModelItems, cancellationToken))
				{
					this.DisposeData();
					return;
				}

				float progress = 0;
				// n + 1 steps: one up front and one per set inside Ray, which totals 1.0.
				float progressIncrement = 1.0f / (SelectedSurfaceModelItems.Length + 1);

				progress += progressIncrement;
				WallThicknessAnalysisViewModel.NotifyOfProcessingValueChanged(progress);

				Ray(this.RefinementLevel, this._bvh, this._triangles, this.BVHs, this.GetAverageSegmentLength(), out double min, out double max, ref progress, ref progressIncrement, this.WallThicknessAnalysisViewModel, cancellationToken);
				if (cancellationToken.IsCancellationRequested)
				{
					this.DisposeData();
					return;
				}

				// Assumes _shellKeys holds one shell per selected surface in selection order, as
				// Analyze stores them.
				for (int index = 0; index < this._shellKeys.Count; index++)
				{
					if (cancellationToken.IsCancellationRequested)
					{
						this.DisposeData();
						return;
					}
					this.ApplyAnalysisToShellKey(this.BVHs[index], this._shellKeys[index]);
				}
			}

			if (wallThicknessAnalysisGraphicsModel != null)
			{
				wallThicknessAnalysisGraphicsModel.AverageThickness = Math.Round(this._triangles.Where(b => b?.AverageThickness is not null and >= 0).Average(b => b.AverageThickness).GetValueOrDefault(), 2);
			}
			this.DisposeData();

			this.Graphics3DModel.SelectedGraphics3DView.Update();
		}

		/// <summary>
		/// Restores every stored view and returns the settings to their defaults, with MaxValue set
		/// to the box diagonal. It then forgets the stored geometry and disposes the replacement
		/// shells.
		/// </summary>
		public void Reset()
		{
			HashSet<Graphics3DView> initialViews = new HashSet<Graphics3DView>();
			foreach (KeyValuePair<Graphics3DView, GeometryData> keyValuePair in _previousGeometryDataByGraphicsView)
			{
				keyValuePair.Key.ChangeGeometryData(keyValuePair.Value);
				initialViews.Add(keyValuePair.Key);
			}

			MinValue = DefaultMinValue;
			MaxValue = ModelBoundingBoxFirstDiagonalPoints;
			MaxResult = 0;
			MinResult = 0;
			RefinementLevel = DefaultRefinementLevel;

			_previousGeometryDataByGraphicsView.Clear();
			// Runs after the record is cleared, using the set of views gathered above.
			ResetViews(initialViews);
			// Do not delete the shellKeys as they are stored as replacement entities.
			this._shellKeys.Apply(t => t.Dispose());
			this._shellKeys.Clear();
		}
	}
}
