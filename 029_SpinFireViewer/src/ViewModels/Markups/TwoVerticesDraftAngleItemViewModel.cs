/*
 * Browser-tree item for a draft angle measured from two vertices; it adds nothing to
 * DraftAngleItemViewModel and only narrows the constructor to TwoVerticesDraftAngleModel.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class TwoVerticesDraftAngleItemViewModel : DraftAngleItemViewModel
	{
		public TwoVerticesDraftAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, TwoVerticesDraftAngleModel twoVerticesDraftAngleModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, twoVerticesDraftAngleModel, markupGroupItemViewModel)
		{
		}
	}
}
