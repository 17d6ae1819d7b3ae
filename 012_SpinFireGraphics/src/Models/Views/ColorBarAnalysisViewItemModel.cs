/*
 * Handles a second selection of a view item that is already applied. If the 3D model has no
 * analysis results view, the item is applied again. If a results view exists but is inactive, it
 * is shown without reapplying the item.
 */
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views
{
	public class ColorBarAnalysisViewItemModel : UserViewItemModel
	{
		public override void ProcessDuplicateSelection(Graphics3DModel graphics3DModel)
		{
			if (graphics3DModel.AnalysisResultsViewModel == null)
			{
				graphics3DModel.ApplyViewItemModel(this);
				return;
			}
			if (!graphics3DModel.AnalysisResultsViewModel.IsActive)
			{
				graphics3DModel.ShowAnalysisResultsView(false);
			}
		}

		public ColorBarAnalysisViewItemModel(UserViewFactory userViewFactory) : base(userViewFactory)
		{
		}
	}
}
