using Caliburn.Micro;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Features;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace SpinFire.Graphics
{
	/// <summary>
	/// This object should be renamed - is really a Model3DObject - has all 3d camera/model related functionality
	/// </summary>
	public partial class Graphics3DModel : GraphicsModel, IHandle<UpdateLanguageMessage>
	{
		#region Private members
		#region Assembly
		/// <summary>
		/// Get the uppermost in hierarchy parent for specified <see cref="AssemblyBranchItemModel"/>
		/// </summary>
		/// <param name="assemblyBranchItemModel"></param>
		/// <returns></returns>
		public AssemblyBranchItemModel GetRootAssemblyBranchItemModel(AssemblyBranchItemModel assemblyBranchItemModel)
		{
			if (assemblyBranchItemModel == null)
				throw new ArgumentNullException(nameof(assemblyBranchItemModel));

			// The main branch is its own root, so it is returned without searching.
			if (ReferenceEquals(assemblyBranchItemModel, MainAssemblyBranchItemModel))
				return assemblyBranchItemModel;

			// Expects an item in MainAssemblyItemModel with the same UniqueAssemblyName; when none
			// matches, FirstOrDefault yields null and reading AssemblyBranchItemModel throws
			// NullReferenceException.
			return MainAssemblyItemModel.AssemblyItemModels.FirstOrDefault(a => a.UniqueAssemblyName.Equals(assemblyBranchItemModel.UniqueAssemblyName)).AssemblyBranchItemModel;
		}

		/// <summary>
		/// Get <see cref="AssemblyItemModel"/> based on its persistent key.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="persistentKey">Persistent key that identifies specific assembly item</param>
		/// <returns>Assembly item with specified persistent key</returns>
		public AssemblyItemModel GetAssemblyItemByPersistentKey<T>(AssemblyItemModel.AssemblyPersistentKey persistentKey) where T : AssemblyItemModel
		{
			return MainAssemblyBranchItemModel.AssemblyItemModels.Find(a => a.PersistentKey.Equals(persistentKey));
		}

		public AssemblyItemModel GetAssemblyItemByAssemblyPersistentKey<T>(AssemblyItemModel.AssemblyPersistentKey persistentKey) where T : AssemblyItemModel
		{
			return MainAssemblyBranchItemModel.AssemblyItemModels.Find(a => a.PersistentKey.Equals(persistentKey));
		}
		#endregion

		#region Startup Geometry
		/// <summary>
		/// This is a hack for creating the startup geometry.  The CADModel 
		/// itself is never used for rendering, only the segments of it.
		/// Normally the CADModels are disposed after segments are inserted.
		/// The startup geometry is then reused in many assembly branches,
		/// which the system must be modified to preserve a non-rendering 
		/// CAD model of this part.  This dispatcher then cleans all that up.
		/// </summary>
		private void UpdateStartupGeometryData(CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel)
		{
			WaitForDispatcherQueue waitForDispatcher = new WaitForDispatcherQueue(Dispatcher.CurrentDispatcher);
			waitForDispatcher.Execute(() =>
			{
				CADViewModelGroupModel viewGroup = Views3DModel.CADViewGroupModel.CADViewModelGroupModels.Find(
					a => a.CADAssemblyItemModel == cadSubAssemblyRootItemModel);
				foreach (Graphics3DView view in Graphics3DViews)
				{
					UpdateAssemblyTreeState(view.Index);
					// The keys are copied before AddGeometryData, so the states reapplied below
					// cover only the items the view held before the startup geometry was added.
					List<AssemblyItemModel> assemblyItemModels = view.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();
					view.AddGeometryData(cadSubAssemblyRootItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel,
						remapIndices: false);

					if (viewGroup != null)
					{
						// Filters are applied only when a view group exists for this subassembly
						// root.
						viewGroup.DefaultCADViewItemModel.FiltersModel.Apply(view);
					}

					ApplyAssemblyStatesToView(view, assemblyItemModels, applyCuttingPlaneIndices: true);
				}

				// After every view is filled, the tree state is refreshed for view 0 again, so the
				// tree ends up showing the first view.
				UpdateAssemblyTreeState(0);
			});
		}

		#endregion
		#endregion

		#region IHandler members
		void IHandle<UpdateLanguageMessage>.Handle(UpdateLanguageMessage message)
		{
			foreach (ModifierModel modifierModel in CuttingPlaneModel.ModifierModelList)
			{
				modifierModel.UpdateClippingPlaneProperties();
			}

			foreach (Graphics3DView view in Graphics3DViews)
			{
				// Views without a ViewRectangle are skipped and keep their old label.
				if (view.ViewRectangle != null)
				{
					view.UpdateViewTypeLabel();
				}
			}
		}
		#endregion

		#region OnAssemblyItemSegmentsInvisibleChanged
		/// <summary>
		/// This method updates models that have invisible segments when something
		/// triggers a change in the invisibility of any segment on them.  This is
		/// used to update the CADViewItemModel, shaded transparent view, and
		/// measurements.
		/// </summary>
		protected async void OnAssemblyItemSegmentsInvisibleChanged(
			List<AssemblyItemModel> assemblyItemModels,
			Graphics3DView graphics3DView,
			bool updateAssemblyTreeState)
		{
			WaitForDispatcherQueue waitForDispatcher = new WaitForDispatcherQueue(Dispatcher.CurrentDispatcher);
			await waitForDispatcher.ExecuteAsync(() =>
			{
				if (graphics3DView == SelectedGraphics3DView)
				{
					OnSelectedViewGeometryDataChanged();
				}

				HashSet<SegmentStateModel> segmentStateModels = new HashSet<SegmentStateModel>();

				if (assemblyItemModels != null)
				{
					foreach (AssemblyItemModel assemblyItemModel in assemblyItemModels)
					{
						// SegmentStateModelExists is checked first so that
						// GetOrCreateSegmentStateModel does not create models for changed items
						// that had none.
						if (this.SegmentStateModelExists(assemblyItemModel) &&
							this.GetOrCreateSegmentStateModel(assemblyItemModel, out SegmentStateModel segmentStateModel))
						{
							segmentStateModels.Add(segmentStateModel);
						}
					}
				}

				HashSet<SegmentStateModel> segmentStateModelsOfResultingAssemblyItemsModels =
					new HashSet<SegmentStateModel>();
				int index = graphics3DView.Index;

				// Every item still in the view gets the Default layer style for this view index,
				// and its segment model is recorded as in use.
				foreach (KeyValuePair<AssemblyItemModel, AssemblyItemState> pair in graphics3DView.AssemblyItemStatesByAssemblyItemModel)
				{
					if (GetOrCreateSegmentStateModel(pair.Key, out SegmentStateModel segmentStateModel))
					{
						segmentStateModel.GetOrCreateSegmentStateStyle(index).ApplyAssemblyItemState(pair.Value,
							SegmentStateStyle.Layer.Default);
						segmentStateModelsOfResultingAssemblyItemsModels.Add(segmentStateModel);
					}
				}

				// Changed items whose segment model is no longer used by any item in the view lose
				// their style for this view index only. Other views keep theirs.
				foreach (SegmentStateModel segmentStateModel in segmentStateModels.Where(
					a => segmentStateModelsOfResultingAssemblyItemsModels.Contains(
						a) == false))
				{
					segmentStateModel.RemoveSegmentStateStyle(index);

				}

				if (updateAssemblyTreeState)
				{
					// assemblyItemModels is passed on as given, including null.
					UpdateAssemblyTreeState(assemblyItemModels, true, graphics3DView);
				}
			});
		}
		#endregion

	}
}
