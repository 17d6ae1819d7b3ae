/*
 * Browser-tree item for a distance markup; it exposes the model's DistanceType and the localized
 * hide/show menu text.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class DistanceItemViewModel : LengthDimensionItemViewModel
	{
		protected DistanceModel DistanceModel => (DistanceModel) MarkupModel;

		/// <summary>
		/// Changing the type redraws the markup's views and raises Name as well, so the tree label
		/// is refreshed.
		/// </summary>
		public DistanceType DistanceType
		{
			get => DistanceModel.DistanceType;
			set
			{
				DistanceModel.DistanceType = value;
				MarkupModel.UpdateViews();
				NotifyOfPropertyChange(() => DistanceType);
				NotifyOfPropertyChange(() => Name);
			}
		}

		#region BrowserMarkupsTreeViewItemViewModel

		/// <summary>
		/// Uses ShowPrefix only when IsChecked is false; any other value gives HidePrefix.
		/// </summary>
		public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked == false ? ShowPrefix : HidePrefix, Application.Current.TryFindResource("Distance"));

		#endregion

		protected DistanceItemViewModel(IEventAggregator events, IWindowManager windowManager, DistanceModel distanceModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, distanceModel, markupGroupItemViewModel)
		{
		}
	}
}
