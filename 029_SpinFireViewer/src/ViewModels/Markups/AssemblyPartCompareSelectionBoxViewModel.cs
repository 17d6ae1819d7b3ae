/*
 * Runs the base selection-box operations inside the model-compare view's update lock. For Clear
 * and Remove, it then refreshes the compare view's selected graphics once the lock has been
 * released.
 */
using Caliburn.Micro;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.ViewModels.Analysis;
using System;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class AssemblyPartCompareSelectionBoxViewModel : AssemblyPartSelectionBoxViewModel
	{
		readonly ModelCompareViewModel _compareViewModel;

		/// <summary>
		/// The using block ends the lock even if the action throws. UpdateSelectedGraphicsView then
		/// runs only after a normal return, outside the lock.
		/// </summary>
		private void UpdateSelectionByLock(Action updateLayer)
		{
			using (new ModelCompareViewModel.ViewUpdateLock(_compareViewModel))
			{
				updateLayer?.Invoke();
			}

			_compareViewModel.UpdateSelectedGraphicsView();
		}

		/// <summary>
		/// Enabling or disabling selection is locked like the other operations but triggers no
		/// refresh of the selected graphics view.
		/// </summary>
		protected override void SetSelectionEnabled(bool selectionEnabled)
		{
			using (new ModelCompareViewModel.ViewUpdateLock(_compareViewModel))
			{
				base.SetSelectionEnabled(selectionEnabled);
			}
		}

		public override void Clear()
		{
			UpdateSelectionByLock(base.Clear);
		}

		public override void Remove()
		{
			UpdateSelectionByLock(base.Remove);
		}

		public AssemblyPartCompareSelectionBoxViewModel(ModelCompareViewModel compareViewModel, IsAssemblyItemValidDelegate isAssemblyItemValid, IEventAggregator events, Interactive3DCanvas interactive3DCanvas, string name, bool hideSelected = false) : base(compareViewModel, isAssemblyItemValid, events, interactive3DCanvas, name, hideSelected)
		{
			_compareViewModel = compareViewModel;
		}
	}
}
