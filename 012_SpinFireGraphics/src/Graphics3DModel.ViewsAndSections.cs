using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using static SpinFire.Graphics.Utilities.SectionPlanes;
using SpinFire.Visualize.Utilities;
using SpinFire.IO.Data.Analysis.ModelCompare;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options.Import;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Core.Diagnostics;
using Matrix4x4D = SpinFire.LinearAlgebra.Primitives.Matrix4x4D;
using Point3D = SpinFire.LinearAlgebra.Primitives.Point3D;
using Vector3D = SpinFire.LinearAlgebra.Primitives.Vector3D;
using StandardViewItemModel = SpinFire.Graphics.Models.Views.StandardViewItemModel;
using Point = HPS.Point;
using AssemblyBranchItemModel = SpinFire.Graphics.Models.Assembly.AssemblyBranchItemModel;
using AssemblyItemModel = SpinFire.Graphics.Models.Assembly.AssemblyItemModel;
using CADModelItemModel = SpinFire.Graphics.Models.Assembly.CADModelItemModel;
using PMIItemModel = SpinFire.Graphics.Models.Assembly.PMIItemModel;
using ViewItemModel = SpinFire.Graphics.Models.Assembly.ViewItemModel;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Graphics
{
	/// <summary>
	/// Represents the model for the 3D graphics.
	/// </summary>
	public partial class Graphics3DModel : GraphicsModel, 
		IHandle<UpdateLanguageMessage>
	{
		#region METHODS

		/// <summary>
		/// Tries to get the assembly item model.
		/// </summary>
		/// <param name="assemblyPath">The assembly path.</param>
		/// <param name="parentAssemblyItemModel">The parent assembly item model.</param>
		/// <param name="assemblyItemModel">The assembly item model.</param>
		/// <returns></returns>
		public static bool TryGetAssemblyItemModel(
			string[] assemblyPath,
			AssemblyItemModel parentAssemblyItemModel,
			out AssemblyItemModel assemblyItemModel)
		{
			// A null parent fails at once instead of walking from nothing.
			if (parentAssemblyItemModel == null)
			{
				assemblyItemModel = null;
				return false;
			}

			assemblyItemModel = parentAssemblyItemModel;

			foreach (string assemblyItemId in assemblyPath)
			{
				// A segment that matches the current item keeps it in place, so a path may start
				// with the parent's own Id; only a mismatch descends one level into the children.
				if (assemblyItemModel.Id != assemblyItemId && assemblyItemModel.OriginalID != assemblyItemId)
				{
					// Matches either the current Id or the OriginalID, so paths captured before
					// items were copied or renamed still resolve.
					assemblyItemModel =
						assemblyItemModel.AssemblyBranchItemModel?.Children.FirstOrDefault(
							item => item.Id == assemblyItemId || item.OriginalID == assemblyItemId);

					// A missing segment fails the whole lookup and leaves the out value null.
					if (assemblyItemModel == null)
					{
						return false;
					}
				}
			}

			// An empty path succeeds and returns the parent itself.
			return true;
		}

		/// <summary>
		/// Aggregates the models.
		/// </summary>
		/// <param name="newModelsByCADModels">The new models by CAD models.</param>
		/// <param name="combinedModel">The combined model.</param>
		/// <returns></returns>
		public static bool AggregateModels(
			Dictionary<CADModelItemModel, IntPtr> newModelsByCADModels,
			out IntPtr combinedModel)
		{
			string errorMessage = null;

			List<IntPtr> combinedComponentPointers = new List<IntPtr>();

			IntPtr combinedComponentPointer = IntPtr.Zero;

			foreach (CADModelItemModel assemblyItemModel in newModelsByCADModels.Keys)
			{
				// Captured before the new model is imported, so the combined component keeps the
				// placement the first child had in portable handedness; an item with no children
				// falls back to identity.
				var oldMatrix = assemblyItemModel.Children.Count != 0
					? MatrixConversions.ToMatrix4x4D(assemblyItemModel.Children[0].NetModellingMatrix)
					: Matrix4x4D.Identity;

				// The same pointer variable is reused for each key; CreateComponent refills it,
				// and every value is copied into the list before the next pass.
				Interoperability.CreateComponent(assemblyItemModel.Name, ref combinedComponentPointer, ref errorMessage);

				HPS.Exchange.CADModel newCADModel = assemblyItemModel.Graphics3DModel.ImportCADModelFromPointer(newModelsByCADModels[assemblyItemModel]);

				Interoperability.InsertModel(newCADModel.GetExchangeEntity(), combinedComponentPointer, ref errorMessage);

				// The old matrix is applied only when the product occurrence has no matrix of its
				// own, so a placement is never applied twice.
				if (!assemblyItemModel.IsProductOccurrenceMatrixSet)
				{
					Interoperability.ApplyMatrixAndInsertComponent(combinedComponentPointer, oldMatrix, ref errorMessage);
				}

				// Move subcomponents of the new CAD model to combined component, if they exist.
				if (assemblyItemModel.Children.Count != 0)
				{
					IntPtr[] subcomponentPointers = newCADModel.GetSubcomponents().Select(c => c.GetExchangeEntity()).ToArray();

					Interoperability.InsertSubcomponentsIntoComponent(combinedComponentPointer, subcomponentPointers, ref errorMessage);
				}

				// One combined component per CAD model, in dictionary key order, which is the
				// order handed to CreateMergedModel.
				combinedComponentPointers.Add(combinedComponentPointer);
			}

			// This is added to enable section in case of only one combined model result. 
			newModelsByCADModels[newModelsByCADModels.Keys.First()].GetModelKey(out double modelBoundingSize);

			// Reset before the merge so a failed merge returns IntPtr.Zero rather than a stale
			// handle.
			combinedModel = IntPtr.Zero;

			// The return value reports whether the merge succeeded; errorMessage collects text
			// from every step but is not returned.
			return HPS.Database.CreateMergedModel(
				Application.Current.TryFindResource("Scene").ToString(),
				modelBoundingSize,
				combinedComponentPointers.ToArray(),
				ref combinedModel,
				ref errorMessage);
		}

		/// <summary>
		/// Gets the name of the HPS surface for the specified face index.
		/// ie: ""=0 then it should be "-0", used to alter index value.
		/// </summary>
		/// <param name="surfaceCounter">The surface counter.</param>
		/// <returns></returns>
		public static string GetSurfaceName(int surfaceCounter)
		{
			// Surface names have the form prefix-index, so index 0 becomes "...-0".
			return string.Format("{0}-{1}", SurfaceItemType, surfaceCounter);
		}

		/// <summary>
		/// Reloads the view.
		/// This will reload its latest transformation matrix and visibility styles,
		/// including visibility styles of the view's sub items. <para/>
		/// Important! The view model may have other properties set,
		/// this method will not reset them, eg. GeometrySelectionFilterPath.
		/// </summary>
		/// <param name="viewItemModel">The view item model.</param>
		public static void ReloadView(ViewItemModel viewItemModel)
		{
			// The view model is replaced through the out parameter, but the caller's reference is
			// not; only state held by the component is reloaded.
			Reload(viewItemModel.Component, viewItemModel.Parent, out viewItemModel, null);
		}

		/// <summary>
		/// Sets the invisible startup state for assembly item.
		/// </summary>
		/// <param name="assemblyItemModel">The assembly item model.</param>
		/// <param name="startupGeometryData">The startup geometry data.</param>
		/// <param name="isInvisible">if set to <c>true</c> [is invisible].</param>
		public static void SetInvisibleStartupStateForAssemblyItem(AssemblyItemModel assemblyItemModel,
																   GeometryData startupGeometryData,
																   bool isInvisible)
		{
			// The empty callback means SetState does all the work for visibility; no extra field
			// is written on the geometry data.
			SetState(assemblyItemModel, startupGeometryData, ref isInvisible, (itemModel, data, state) =>
			{
			});
		}

		/// <summary>
		/// Sets the transform startup state for assembly item.
		/// </summary>
		/// <param name="assemblyItemModel">The assembly item model.</param>
		/// <param name="startupGeometryData">The startup geometry data.</param>
		/// <param name="matrix">The matrix.</param>
		public static void SetTransformStartupStateForAssemblyItem(AssemblyItemModel assemblyItemModel,
																   GeometryData startupGeometryData,
																   MatrixKit matrix)
		{
			SetState(assemblyItemModel, startupGeometryData, ref matrix, (itemModel, data, state) =>
			{
				// The transform is stored on the geometry data so it can be restored as the
				// startup state.
				data.TransformMatrix = state;
			});
		}

		/// <summary>
		/// Handles the UpdateLanguageMessage.
		/// </summary>
		/// <param name="message">The message.</param>
		public void Handle(UpdateLanguageMessage message)
		{
			this.UpdateGraphicsViewOverlays();
		}

		/// <summary>
		/// Prepares the segment for section cut geometry.
		/// </summary>
		/// <param name="lengthUnit">The lengthUnit.</param>
		/// <returns></returns>
		public SegmentKey PrepareSegmentForSectionCutGeometry(LengthUnit lengthUnit)
		{
			// Works on an inverted copy of the last selected plane's matrix, and the using block
			// disposes it once its elements have been copied into the segment.
			using (MatrixKit matrix = new MatrixKit(SectionCutModel.LastSelectedSectionPlaneGraphicsModel.MatrixKit).Invert())
			{
				SegmentKey segmentKey = HPS.Database.CreateRootSegment();
				segmentKey.GetVisibilityControl().SetLines(true);

				// Default HPS camera starts looking at the back of the XY plane (upside down) which cuts offsets matrices are relative to.
				// This is required to nullify this relative effect when offseting cuts, if they are not true to the XY plane. 
				float flipMatrix = SectionCutModel.LastSelectedPlane == PlaneModel.AxisAlignedPlane.XZ ? -1f : 1f;
				// Only the XY plane needs the extra 90 degree turn; XZ is mirrored in X and Y by
				// the scale below instead.
				float rotationallyCorrect = SectionCutModel.LastSelectedPlane == PlaneModel.AxisAlignedPlane.XY ? 90f : 0f;
				matrix
					.Rotate(0, 0, rotationallyCorrect)
					.Scale(flipMatrix, flipMatrix, 1);

				// Determine cut offset multiplier to meter unit.
				double cutOffsetMultiplier = ConvertLengthFromDefaultToSpecifiedUnit(1, lengthUnit);

				// Scales every element, translation included, so cut offsets come out in the
				// requested unit.
				matrix.MultiplyAndAssign((float)cutOffsetMultiplier);

				matrix.ShowElements(out float[] matrixElements);

				ModellingMatrixControl control = segmentKey.GetModellingMatrixControl();
				control.SetElements(matrixElements);

				// A new root segment is created on every call; the caller owns it and must delete
				// it.
				return segmentKey;
			}
		}

		/// <summary>
		/// Opens section cut in DXF document.
		/// </summary>
		public void CreateSection2DDocument()
		{
			Events.PublishOnUIThread(new SectionAdd2DDocumentMessage());
		}

		/// <summary>
		/// Sets the view direction.
		/// </summary>
		/// <param name="graphics3DView">The graphics 3D view.</param>
		/// <param name="standardViewItemModel">The standard view item model.</param>
		public void SetViewDirection(Graphics3DView graphics3DView, Models.Views.ViewItemModel standardViewItemModel)
		{
			// Secondary views first take the pivot view's camera from the main layout view, so the
			// standard view is applied relative to it rather than to the view's own last camera.
			if (graphics3DView.Index > 0)
			{
				Graphics3DViewData graphics3DViewData = _graphicsLayoutsModel.LayoutMainView.GetGraphics3DViewData();

				Models.Views.ViewItemModel pivotView = Views3DModel.StandardViewGroupModel.GetViewItemModels()
					.Cast<StandardViewItemModel>()
					.FirstOrDefault(viewItemModel => viewItemModel.Direction == Graphics3DView.CameraDirection.PivotView);

				UpdateAssemblyTreeState(graphics3DView);

				graphics3DView.ApplyViewItemModel(pivotView, true, graphics3DViewData, true);
			}

			graphics3DView.ApplyViewItemModel(standardViewItemModel);

			// Keeps the preset cycle index in step with the direction just applied.
			graphics3DView.UpdatePresetViewsIndex();
		}

		/// <summary>
		/// Sets the view direction.
		/// </summary>
		/// <param name="graphicsViewIndex">Index of the graphics view.</param>
		/// <param name="cameraDirection">The camera direction.</param>
		public void SetViewDirection(int graphicsViewIndex, Graphics3DView.CameraDirection cameraDirection)
		{
			SetViewDirection(Graphics3DViews[graphicsViewIndex], Views3DModel.StandardViewGroupModel.GetViewItemModelByDirection(cameraDirection));
		}

		/// <summary>
		/// Updates the axis triad orientation.
		/// </summary>
		/// <param name="matrixElements">The matrix elements.</param>
		public void UpdateAxisTriadAndNavigationCube(float[] matrixElements)
		{
			// Sets the rotation values of the axis triad.
			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				// Array slots can be null before InitializeGraphicsViews has filled them.
				if (graphics3DView != null)
				{
					graphics3DView.AxisTriadModel.UpdateRotation(matrixElements);
					graphics3DView.NavigationCubeModel.UpdateRotation(matrixElements);
				}
			}

			// Redraw projection plane.
			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Toggles the selection mode.
		/// </summary>
		/// <param name="isSurfaceSelection">if set to <c>true</c> [is surface selection].</param>
		public void ToggleSelectionMode(bool isSurfaceSelection)
		{
			CurrentSelectionMode = isSurfaceSelection ? SelectionModeOptionModel.SelectionMode.Surface : SelectionModeOptionModel.SelectionMode.Part;
		}

		/// <summary>
		/// Updates the highlight for measurement.
		/// </summary>
		/// <param name="assemblyItemModels">The assembly item models.</param>
		/// <param name="enable">if set to <c>true</c> [enable].</param>
		public void UpdateHighlightForMeasurement(List<AssemblyItemModel> assemblyItemModels, bool enable)
		{
			if (assemblyItemModels.Count == 0 || ViewControl == null)
			{
				return;
			}

			// Only items that are currently hidden get the measurement highlight style and flag.
			foreach (AssemblyItemModel assemblyItemModel in assemblyItemModels.Where(assemblyItemModel => assemblyItemModel.IsVisible == false))
			{
				assemblyItemModel.SetHighlightForMeasurementStyle(enable);
				assemblyItemModel.IsSelectedForMeasurement = enable;
			}

			UpdateCanvas();
		}

		/// <summary>
		/// Initializes the graphics views.
		/// </summary>
		public void InitializeGraphicsViews()
		{
			// Every slot up to MaxNumberOfGraphicsViews is built now, whether or not the current
			// layout shows it.
			for (int index = 0; index < MaxNumberOfGraphicsViews; index++)
			{
				string viewName = "View" + index;
				ViewConditionalExpressions[index] = new ConditionalExpression(viewName);

				Graphics3DViews[index] = new Graphics3DView(Events, this, index, viewName, _visualization3DOptions);

				foreach (CoordinateSystemModel coordinateSystemsModel in CoordinateSystemModels)
				{
					coordinateSystemsModel.IncludeToView(Graphics3DViews[index]);
				}

				Graphics3DViews[index].UpdateBackgroundColor();
				Graphics3DViews[index].UpdateGridLineColor(GridLineColor);

				// The include link is kept per index so a model can be attached to or detached
				// from each view later.
				IncludeKeys[index] = Graphics3DViews[index].HPSView.GetAttachedModelIncludeLink();

				Graphics3DViews[index].StateChanged += OnGraphics3DViewportStateChanged;
			}

			if (MaxNumberOfGraphicsViews != 0)
			{
				// Scale values are worked out once from view 0 and copied to every view so
				// rendering effects look alike in all views.
				Graphics3DViews[0].RenderingEffectsModel.CalculateScaleValues(out SimpleCuboid extent, out HPS.Vector scale);

				for (int index = 0; index < MaxNumberOfGraphicsViews; index++)
				{
					Graphics3DViews[index].RenderingEffectsModel.SetScaleValues(extent, scale);
				}
			}

			// Hide "aggregating model" components on restoration.
			if (ConstructionAndReferences == ConstructionAndReferences.Aggregate)
			{
				// Aggregate source models stay hidden at startup so their geometry is not drawn
				// twice beside the merged result.
				foreach (AssemblyItemModel aggregateModel in _aggregateModels)
				{
					// Set top level aggregate models invisible.
					SetInvisibleStartupStateForAssemblyItem(aggregateModel, aggregateModel.CADModelItemModel.StartupGeometryData, true);

					// Hide the original models that represent all aggregates.
					foreach (ViewItemModel sourceItemModel in aggregateModel.CADModelItemModel.AssemblyViewItemModels)
					{
						SetInvisibleStartupStateForAssemblyItem(aggregateModel, sourceItemModel.GeometryData, true);
					}
				}
			}

			AssemblyItemState captureConditions = CreateDefaultAssemblyItemState();
			foreach (CADModelItemModel cadModelItemModel in CADModelItemModels)
			{
				// Capture conditions for PMI items.
				foreach (PMIItemModel pmiItemModel in cadModelItemModel.AssemblyPMIItemModels)
				{
					StyleControl control = pmiItemModel.SegmentKey.GetStyleControl();

					control.ShowAllNamed(out string[] styleNames, out ConditionalExpression[] _);

					bool showPmiCondition = styleNames.Contains("sprk_view_attribute_show_pmi");

					// The style is pushed whenever it was missing, but the capture check below
					// only passes if it was present beforehand.
					if (!showPmiCondition)
					{
						control.PushNamed("sprk_view_attribute_show_pmi");
					}

					// A PMI item starts visible only when it already had the show style and
					// matches the model's default capture conditions.
					bool captureCondition = showPmiCondition && pmiItemModel.MatchCaptureConditions(cadModelItemModel.GetDefaultCaptureConditions());

					if (!captureCondition)
					{
						SetInvisibleStartupStateForAssemblyItem(pmiItemModel, pmiItemModel.CADModelItemModel.StartupGeometryData, !captureCondition);
					}

					OnVisibilityChanged(pmiItemModel);
				}

                // The startup state is recorded after the PMI visibility is set, so it includes
                // those hidden items.
                cadModelItemModel.AddStartupAssemblyItemState(cadModelItemModel, captureConditions);

				UpdateGraphicsVisibility(cadModelItemModel);

				// Applied after the startup state is captured, so hiding PMI on load does not
				// change the saved startup state.
				if (PMIHiddenOnLoad)
				{
					foreach (PMIItemModel pmiItem in cadModelItemModel.AssemblyPMIItemModels)
					{
						pmiItem.IsVisible = false;
					}
				}
			}
		}

		/// <summary>
		/// Initializes the layouts.
		/// </summary>
		public void InitializeLayouts()
		{
			if (InitialGraphicsLayoutsData != null)
			{
				// Data without custom layouts only holds the four fixed splitter sets; otherwise
				// the whole layout data is applied at once.
				if (InitialGraphicsLayoutsData.GraphicsLayouts == null)
				{
					_graphicsLayoutsModel.SetSplittersCoordinates(LayoutType.TwoHorizontal, InitialGraphicsLayoutsData.LayoutTwoHorizontalData);
					_graphicsLayoutsModel.SetSplittersCoordinates(LayoutType.TwoVertical, InitialGraphicsLayoutsData.LayoutTwoVerticalData);
					_graphicsLayoutsModel.SetSplittersCoordinates(LayoutType.ThreeOne, InitialGraphicsLayoutsData.LayoutThreeOneData);
					_graphicsLayoutsModel.SetSplittersCoordinates(LayoutType.Four, InitialGraphicsLayoutsData.LayoutFourData);
				}
				else
				{
					_graphicsLayoutsModel.SetSplittersCoordinates(InitialGraphicsLayoutsData);
				}
			}

			foreach (CustomLayout customLayout in _graphicsLayoutsModel.GraphicsLayouts)
			{
				// Custom layouts share the same view instances; they only reference them.
				customLayout.SetViews(Graphics3DViews);
			}
		}

		/// <summary>
		/// Gets the graphics layouts data.
		/// </summary>
		/// <returns></returns>
		public LayoutsData GetGraphicsLayoutsData()
		{
			// Before the layout manager exists, only the active layout type can be reported.
			if (_graphicsLayoutsModel == null)
			{
				return new LayoutsData()
				{
					ActiveLayout = SelectedLayoutType
				};
			}

			return _graphicsLayoutsModel.GetGraphicsLayoutsData();
		}

		/// <summary>
		/// Reverts the apply assembly states to view.
		/// </summary>
		/// <param name="graphics3DView">The graphics 3D view.</param>
		/// <param name="updateAssemblyTreeAccordingToSelectedView">if set to <c>true</c> [update assembly tree according to selected view].</param>
		public void RevertApplyAssemblyStatesToView(Graphics3DView graphics3DView, bool updateAssemblyTreeAccordingToSelectedView)
		{
			// The tree is synced to this view first so the revert works against this view's states
			// and not the selected view's.
			UpdateAssemblyTreeState(graphics3DView);

			// Get assembly items from graphics view before reverting changes.
			var assemblyItemModels = graphics3DView.GeometryData.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();

			// Revert changes.
			graphics3DView.RevertChanges();

			// Apply assembly item states to graphics view with respect to the "previous" states.
			ApplyAssemblyStatesToView(graphics3DView, assemblyItemModels, true);

			// Update assembly tree if neccessary.
			if (updateAssemblyTreeAccordingToSelectedView)
			{
				UpdateAssemblyTreeState(SelectedGraphics3DView);
			}
		}

		/// <summary>
		/// Reverts the apply assembly states to view.
		/// </summary>
		/// <param name="viewIndex">Index of the view.</param>
		/// <param name="updateAssemblyTreeAccordingToSelectedView">if set to <c>true</c> [update assembly tree according to selected view].</param>
		public void RevertApplyAssemblyStatesToView(int viewIndex, bool updateAssemblyTreeAccordingToSelectedView)
		{
			RevertApplyAssemblyStatesToView(Graphics3DViews[viewIndex], updateAssemblyTreeAccordingToSelectedView);
		}

		/// <summary>
		/// Applies the layout view control.
		/// </summary>
		/// <param name="applyDefaultView">if set to <c>true</c> [apply default view].</param>
		public void ApplyLayout(bool applyDefaultView = true)
		{
			// The flag stays set while the layout is detached and rebuilt; an exception before the
			// end leaves it set.
			IsLayoutUpdating = true;
			ViewControl.DetachLayout();

			double unscaledWidth = 1;
			double unscaledHeight = 1;

			// Save magnifying glass scale values.
			bool? mainViewMagnifyingGlassEnabled = SelectedGraphics3DView.Interactive3DView?.GetMagnifyingGlassFactorValues(out unscaledWidth, out unscaledHeight);

			if (SelectedGraphics3DView == _graphicsLayoutsModel.SelectedLayout.MainLayoutView.ViewRectangle.Graphics3DView)
			{
				// A dynamic layout leaves the main view unselected; any other type selects it.
				if (SelectedLayoutType == LayoutType.Dynamic)
				{
					SelectedGraphics3DView.Deselect();
				}
				else
				{
					SelectedGraphics3DView.Select();
				}
			}
			else
			{
				SelectView(_graphicsLayoutsModel.SelectedLayout.MainLayoutView.ViewRectangle.Graphics3DView);
			}

			// Apply the default view.
			if (applyDefaultView)
			{
				_graphicsLayoutsModel.ApplyDefaultViewItemModels();
			}

			// Attaching has to follow the default view step so cameras are in place before the
			// first draw.
			ViewControl.AttachLayout(ActiveLayout);

			// Update model scale factor message for magnifiying glass.
			// Has to be called AFTER layout has been properly attached.
			SelectedGraphics3DView.Interactive3DView?.RefreshMagnifyingGlass(
				unscaledWidth,
				unscaledHeight,
				mainViewMagnifyingGlassEnabled.Value);

			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.UpdateScaleBar();
				graphics3DView.UpdateGrid();
				graphics3DView.UpdateRulers();
			}

			// Restoring section cut on layout change
			if (SectionCutModel.IsEnabled)
			{
				SectionCutModel.ResizePlane();
			}

			// An exhaustive update redraws all views after the new layout is attached.
			ViewControl.WindowKey.Update(HPS.Window.UpdateType.Exhaustive);

			IsLayoutUpdating = false;
		}

		/// <summary>
		/// Sets the color of the background.
		/// </summary>
		/// <param name="color">The color.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public override void SetBackgroundColor(System.Windows.Media.Color color)
		{
			// Before the views exist the window colour is left alone too.
			if (Graphics3DViews.Length > 0)
			{
				SetWindowBackgroundColor(color);

				foreach (Graphics3DView graphics3DView in Graphics3DViews)
				{
					if (graphics3DView != null)
					{
						graphics3DView.UpdateBackgroundColor();
						graphics3DView.Interactive3DView?.UpdateMagnifyingGlassBackgroundColor();
					}
				}
			}
		}

		/// <summary>
		/// Sets the preset view.
		/// </summary>
		/// <param name="cameraDirection">The camera direction.</param>
		public void SetPresetView(Graphics3DView.CameraDirection cameraDirection)
		{
			// For 2D documents apply camera only to the selected view.
			if (SelectedGraphics3DView.Is3DView)
			{
				// 2D documents keep their camera; only a 3D view takes a preset.
				SelectedGraphics3DView.SetPresetView(Views3DModel.StandardViewGroupModel.GetViewItemModelByDirection(cameraDirection));
			}
		}

		/// <summary>
		/// Cycles the preset cameras.
		/// </summary>
		/// <param name="reverse">if set to <c>true</c> [reverse].</param>
		public void CyclePresetCameras(bool reverse)
		{
			if (SelectedGraphics3DView.Is3DView)
			{
				SelectedGraphics3DView.CyclePresetCameras(reverse);
			}
		}

		/// <summary>
		/// Toggles the gradient.
		/// </summary>
		public void ToggleGradient()
		{
			GradientEnabled = !GradientEnabled;

			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.ToggleGradient();
			}
		}

		/// <summary>
		/// Sets the coordinate systems displayed.
		/// </summary>
		/// <param name="coordinateSystemsDisplayed">
		/// if set to <c>true</c> [coordinate system displayed]. 
		/// </param>
		public void SetCoordinateSystemsDisplayed(bool coordinateSystemsDisplayed)
		{
			CoordinateSystemsDisplayed = coordinateSystemsDisplayed;

			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.SetCoordinateSystemsDisplayed(coordinateSystemsDisplayed);
			}
		}

		/// <summary>
		/// Toggles the rulers.
		/// </summary>
		/// <param name="enable">if set to <c>true</c> [enable].</param>
		public void ToggleRulers(bool enable)
		{
			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.UpdateRulers(enable);
			}

			UpdateCanvas();
		}

		/// <summary>
		/// Toggles the grid.
		/// </summary>
		public override void ToggleGrid()
		{
			DisplayGrid = !DisplayGrid;

			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.ToggleGrid();
			}
		}

		/// <summary>
		/// Zooms to fit.
		/// </summary>
		/// <param name="updateView">
		/// if set to <c>true</c> [update view]. 
		/// </param>
		public override void ZoomFit(bool updateView = true)
		{
			// Cancel zoom window if it's not finished if exists
			Interactive3DCanvas?.CancelZoomWindow();

			SelectedGraphics3DView.ZoomFit(updateView);
		}

		/// <summary>
		/// Focuses the on the specified annotation item model.
		/// </summary>
		/// <param name="annotationItemModel">
		/// The annotation item model. 
		/// </param>
		public void Focus(AnnotationItemModel annotationItemModel)
		{
			// Assumes the selected view is 3D; the cast throws for any other view type.
			CameraKit newCamera = ((Graphics3DView)SelectedGraphicsView).GetCameraToPMI(annotationItemModel);
			SelectedGraphics3DView.SetCamera(newCamera, true);
			SelectedGraphicsView.Update();
		}

		/// <summary>
		/// Focuses the on the specified coordinate system model.
		/// </summary>
		/// <param name="coordinateSystemModel">
		/// The coordinate system model. 
		/// </param>
		public void Focus(CoordinateSystemModel coordinateSystemModel)
		{
			SelectedGraphics3DView.DoFocus(coordinateSystemModel.Origin);
		}

		/// <summary>
		/// Focuses the on the plane where the specified annotation item model is placed.
		/// </summary>
		/// <param name="annotationItemModel">
		/// The annotation item model. 
		/// </param>
		public void FocusOnPlane(AnnotationItemModel annotationItemModel)
		{
			HPS.Exchange.Component originalComponent = new HPS.Exchange.Component(annotationItemModel.Component);
			NativeModellingMatrix nativeModellingMatrix = default;
			// The parent product occurrence anchors the PMI plane matrix.
			AssemblyItemModel.GetParentComponent(originalComponent, HPS.Component.ComponentType.ExchangeProductOccurrence, out HPS.Exchange.Component parentComponent);

			// Get calculated matrix instead of product-occurrence matrix.
			string errorMessage = null;
			// The computed matrix includes parent transforms that the occurrence matrix alone
			// lacks.
			Interoperability.GetModellingMatrix(originalComponent.GetExchangeEntity(), parentComponent.GetExchangeEntity(), ref nativeModellingMatrix, ref errorMessage);

			SelectedGraphics3DView.FocusCameraToPMIPlane(nativeModellingMatrix.PointMatrix.ToPoint3D(), nativeModellingMatrix.VectorMatrix.ToVector3D(),
				annotationItemModel.AssemblyItemModel.GetKeyPath(SelectedGraphics3DView), AnnotationsAxisAlignedBoundingBox);
		}

		/// <summary>
		/// Focuses the on 3D box.
		/// </summary>
		/// <param name="min">The minimum.</param>
		/// <param name="max">The maximum.</param>
		public void FocusOn3DBox(in Point3D min, in Point3D max)
		{
			SelectedGraphics3DView.FocusOn3DBox(new[] { min.ToHpsPoint(), max.ToHpsPoint() });
		}

		/// <summary>
		/// Sets a value indicating whether section is enabled.
		/// </summary>
		/// <param name="sectionEnabled">
		/// if set to <c>true</c> [section enabled]. 
		/// </param>
		public void SetSectionEnabled(bool sectionEnabled)
		{
			// Publish processing started message before the toggling the section.
			// Can take some time if there is a lot of geometry.
			_eventAggregator.PublishOnUIThread(new ProcessingStartedMessage(string.Empty, false, null));

			// Progress is shown before toggling because gathering cut geometry on large models can
			// be slow.
			_eventAggregator.PublishOnUIThread(new ProcessingMessageMessage(sectionEnabled ? string.Format("{0}...", Application.Current.TryFindResource("EnablingSectionCut")) : string.Format("{0}...", Application.Current.TryFindResource("DisablingSectionCut"))));

			SectionCutModel.IsEnabled = sectionEnabled;

			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.SetSectionEnabled(sectionEnabled);

				// Automatically toggle cut planes and section cut on every 3D View that's not zoomed in, while enabling section.
				if (sectionEnabled && !graphics3DView.GetSectionCutZoomActiveToggle())
				{
					graphics3DView.Graphics3DModel.SectionCutModel.ToggleSectionCutInView(graphics3DView, false, true);
				}
			}

			Events.PublishOnUIThread(new ProcessingValueMessage(0.95f));

			// Segment reserved for cut geometry.
			if (SectionCutModel.ShowProfileFaces || SectionCutModel.ShowProfileEdges)
			{
				// Recalculate geomtry when on
				if (sectionEnabled)
				{
					SectionCutModel.SectionCutGraphicsModel.GatherCutGeometry(true);
				}
				// Delete geometry off
				else
				{
					// Deletion runs in the background so disabling the section is not held up by
					// it.
					Task.Run(DeleteOldSectionCutGeometry);
				}
			}

			// Forces the update.
			SynchronousRefreshUpdateCanvas();

			// Cuts change visible extents, so cached bounding boxes are dropped.
			AssemblyItemModel.ResetBoundingBoxesCache();

			_eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
		}

		/// <summary>
		/// Refresh the section cuts.
		/// </summary>
		public void RefreshSectionCut()
		{
			if (!SectionCutModel.IsEnabled)
			{
				return;
			}

			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.RefreshSectionIncludeKey();
			}
		}

		/// <summary>
		/// Sets a value indicating whether section projection mode is enabled.
		/// </summary>
		/// <param name="projectionModeEnabled">
		/// if set to <c>true</c> [projection mode enabled]. 
		/// </param>
		public void SetProjectionMode(bool projectionModeEnabled)
		{
			SectionCutModel.ProjectionModeEnabled = projectionModeEnabled;

			UpdateCanvas();
		}

		/// <summary>
		/// Flips the section.
		/// </summary>
		public void FlipSection()
		{
			SectionCutModel.FlipSection();
			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Uses the one section plane.
		/// </summary>
		public void SinglePlane()
		{
			SectionCutModel.SinglePlane();
			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Uses the two section planes.
		/// </summary>
		/// <param name="reverse">
		/// if set to <c>true</c> [reverse]. 
		/// </param>
		public void TwoPlanes(bool reverse)
		{
			async Task SetTwoPlaneSectionCut()
			{
				await SectionCutModel.TwoPlanesAsync(reverse);
			}

			TaskUtilities.RunSync(SetTwoPlaneSectionCut);

			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Uses the three section planes.
		/// </summary>
		/// <param name="reverse">
		/// if set to <c>true</c> [reverse]. 
		/// </param>
		public void ThreePlanes(bool reverse)
		{
			async Task SetThreePlaneSectionCut()
			{
				await SectionCutModel.ThreePlanesAsync(reverse);
			}

			TaskUtilities.RunSync(SetThreePlaneSectionCut);

			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Sets a value indicating whether full coloring of section has set.
		/// </summary>
		public void SetShowProfileFaces(bool showProfileFaces, bool updateCanvas = true)
		{
			if (showProfileFaces)
			{
				SectionCutModel.ResetProfileFacesColor(updateCanvas);
			}
			else
			{
				// A transparent profile colour with -1 hides the cut faces throughout the scene
				// tree.
				SetSectionProfileColorForAssemblyItem(Scene, Colors.Transparent, -1);
			}

			UpdateSectionCutFaces();

			if (updateCanvas)
			{
				RefreshUpdateCanvas();
			}
		}

		/// <summary>
		/// Sets both ProfileFaces and ProfileEdges visibility in UI and geometry sections as required.
		/// </summary>
		public void UpdateSectionCutFacesAndEdges()
		{
			// UI.
			StyleManager.SceneSegmentKey.GetVisibilityControl().SetCutFaces(SectionCutModel.ShowProfileFaces).SetCutEdges(SectionCutModel.ShowProfileEdges);

			// Geometry.
			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.SectionSegmentKey.GetVisibilityControl().SetCutFaces(SectionCutModel.ShowProfileFaces).SetCutEdges(SectionCutModel.ShowProfileEdges);
			}
		}

		/// <summary>
		/// Sets whether ProfileFaces are visible in UI and geometry sections as needed.
		/// </summary>
		public void UpdateSectionCutFaces()
		{
			// UI.
			StyleManager.SceneSegmentKey.GetVisibilityControl().SetCutFaces(SectionCutModel.ShowProfileFaces);

			// Geometry.
			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.SectionSegmentKey.GetVisibilityControl().SetCutFaces(SectionCutModel.ShowProfileFaces);
			}

			// Since this method is only called in cases where cut face visibility is manually toggled, or when switching single plane models,
			// meaning that we need to regather section cut geometry, because by default only 1 plane geometry is gathered.
			if (SectionCutModel.ShowProfileFaces)
			{
				SectionCutModel.SectionCutGraphicsModel.GatherCutGeometry(true);
			}
		}

		/// <summary>
		/// Sets whether ProfileEdges are visible in UI and geometry sections as needed.
		/// </summary>
		public void UpdateSectionCutEdges()
		{
			// UI.
			StyleManager.SceneSegmentKey.GetVisibilityControl().SetCutEdges(SectionCutModel.ShowProfileEdges);

			// Geometry.
			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.SectionSegmentKey.GetVisibilityControl().SetCutEdges(SectionCutModel.ShowProfileEdges);
			}

			// Since this method is only called in cases where cut edge visibility is manually toggled, or when switching single plane models,
			// meaning that we need to regather section cut geometry, because by default only 1 plane geometry is gathered.
			if (SectionCutModel.ShowProfileEdges)
			{
				SectionCutModel.SectionCutGraphicsModel.GatherCutGeometry(true);
			}
		}

		/// <summary>
		/// Sets a value indicating whether a section model plane is visible. 
		/// Applies changes automatically.
		/// </summary>
		public void SetShowSectionPlanes(bool showSectionPlanes)
		{
			SectionCutModel.ShowSectionPlanes = showSectionPlanes;
			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Sets a value indicating whether outlines of geometry cut should be visible.
		/// </summary>
		public void SetShowProfileEdges(bool showProfileEdges)
		{
			// Views with section zoom active keep their own profile edge setting.
			foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(graphics3DView => !graphics3DView.GetSectionCutZoomActiveToggle()))
			{
				graphics3DView.SetShowProfileEdges(showProfileEdges);
			}

			UpdateSectionCutEdges();
			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Sets an RGBA color of profile / contour edges of the section.
		/// Applies changes automatically.
		/// </summary>
		public void SetProfileEdgeColor(Color color)
		{
			ProfileEdgeColor = color;

			StyleManager.SetColor(StyleManager.Style.SectionCutGeometry, color, true);

			// Bypasses contour styling priority queue, when changing color of the profile edges, to give "live" color update of those profile edges while section cut plane is being moved around in the graphics view.
			SetCutEdgeColorForAssemblyItem(Scene, color, -1);

			// Used to save user options.
			StyleManager.PushOption(StyleManager.Style.CutEdgeColor, color);
			RefreshUpdateCanvas();
		}

		/// <summary>
		/// Sets an RGBA color of profile faces of the section.
		/// Applies changes automatically.
		/// </summary>
		public void SetProfileFaceColor(Color color)
		{
			ProfileFaceColor = color;

			// The scene colour is only pushed while faces are shown; otherwise it is just stored
			// for later.
			if (SectionCutModel.ShowProfileFaces)
			{
				Scene.SectionProfileColor = color;
			}
		}

		/// <summary>
		/// Aligns the section to an axis-aligned plane of one of the 3D views.
		/// </summary>
		public void AlignSection(PlaneModel.AxisAlignedPlane axisAlignedPlane)
		{
			SectionCutModel.AlignSection(axisAlignedPlane, ActiveCoordinateSystemMatrix);
		}

		/// <summary>
		/// Places the section by position on model, position on 2D view, alignment to a 3D view plane (of one of the 3D views) or by coordinates.
		/// </summary>
		public void PlaceBy(PlaceBy placeBy)
		{
			SectionCutModel.PlaceBy(placeBy);
		}

		public void ExportSectionCutToDXF(Graphics3DModel graphics3DModel)
		{
			// The default name is the model path without its extension plus "SectionCut.dxf".
			string filePath = ZetaLongPaths.ZlpPathHelper.ChangeExtension(FilePath, null) + "SectionCut.dxf";
				
			SpinFire.Controls.Utilities.IOUtilities.InitialFileData initialValues = SpinFire.Controls.Utilities.IOUtilities.GetInitialValues(filePath);

			filePath = SpinFire.Controls.FileFolderPicker.FileFolderPicker.SaveFile(
				initialValues.FileName,
				initialValues.Directory,
				".dxf",
				SpinFire.Common.Utilities.FileFiltersUtilities.DXFFilter,
				Application.Current.TryFindResource("SaveAsDialog").ToString(), -1);

			// An empty path means the dialog was cancelled.
			if (string.IsNullOrEmpty(filePath))
			{
				return;
			}

			// The export runs off the UI thread; progress messages go back through the UI
			// dispatcher.
			Task.Run(() =>
			{
				ExportOptions exportOptions = ExportOptions.GetOptions(ExportFormat.DXF);

				// Add progress message since export can take some time. 
				// We start it here, since its all asynchronous from this point.
				_eventAggregator.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource("ExportSectionCutToDxf")}...", false, null));
				_eventAggregator.PublishOnUIThread(new ProcessingMessageMessage($"Exporting DXF SectionCut..."));

				string errorMessage = null;
				try
				{
					SectionCutModel.SectionCutGraphicsModel.HPSModelKey
						.CreateModelFile(GetCutGeometryPath(true), DifferenceMode.Exact, out string _)
						.OpenDocumentAsCxl(graphics3DModel.Database, graphics3DModel.DatakitSession, out CxlMetadata _)
						.WriteDocumentAsCxf(filePath, exportOptions, out string _);
				}
				catch (Exception exc)
				{
					errorMessage = exc.Message;
				}

				// Clear Progress messages.
				_eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());

				// A writer that refuses ends the export with its reason.
				if (errorMessage != null)
				{
					Execute.OnUIThread(() => SpinFire.Controls.MessageBox.MessageBox.Show(string.Format(Application.Current.TryFindResource("FailedToExportFile").ToString(), filePath),
						Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, errorMessage, false));
				}
			});
		}

		/// <summary>
		/// Gathers the cut geometry in all graphics views.
		/// </summary>
		public void GatherCutGeometry()
		{
			foreach (Graphics3DView graphics3DView in Graphics3DViews)
			{
				graphics3DView.GatherCutGeometry();
			}
		}

		/// <summary>
		/// Moves the highlighted items.
		/// </summary>
		public void MoveItems(AssemblyBranchItemModel sourceItem, AssemblyBranchItemModel targetItem)
		{
			string processingMessage = $"{Application.Current.TryFindResource("Moving")}...";

			Events.PublishOnUIThreadAsync(new ProcessingStartedMessage(processingMessage, true, null));
			Events.PublishOnUIThreadAsync(new ProcessingMessageMessage($"{Application.Current.TryFindResource("MovingItems")}..."));

			// Items directly under the scene need no corrective styles before they move.
			if (sourceItem.Parent.Type != AssemblyItemModel.AssemblyItemType.Scene)
			{
				sourceItem.ApplyCorrectiveStyles(targetItem);
			}

			// copy
			sourceItem.CopyItem(1, targetItem);

			// delete 
			AssemblyBranchItemModel.DeleteItems(new List<AssemblyBranchItemModel> { sourceItem });

			// update the scene
			Events.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
			SelectedGraphicsView.Update();
		}


        /// <summary>
        /// Runs ModelCompare to compare models in two separate lists of assemblies with object colors.
        /// </summary>
        /// <param name="compareType"> The type of the compare. </param>
        /// <param name="modellingTolerance"> The modelling tolerance. </param>
        /// <param name="firstAssemblyList"> The first assembly list.</param>
        /// <param name="secondAssemblyList"> The second assembly list.</param>
        /// <returns> The model compare file model to export if needed. </returns>
        public ModelCompareModel ModelCompare(ModelCompareType compareType, double modellingTolerance,
            List<AssemblyItemModel> firstAssemblyList, List<AssemblyItemModel> secondAssemblyList)
        {
            // Convert to model unit.
            modellingTolerance = ConvertLengthFromActiveToDefaultUnit(modellingTolerance);

            // The tolerance is converted to the default unit first because the comparison works in
            // model units.
            return ModelCompareModel.ModelCompare(firstAssemblyList.ToArray(), secondAssemblyList.ToArray(),
                modellingTolerance, this, Events, compareType);
        }

		#endregion		
	}
}
