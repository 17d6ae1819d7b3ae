/*
 * Wraps a layer filter model so a WPF view can show its layers as checkable items.
 * LayerFilterItemViewModel fills its collection once, in its constructor, with one LayerViewModel
 * per layer model. Each LayerViewModel reads and writes IsChecked straight on its model and raises
 * change notification under a property name cached in a static field shared by all instances.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Views.Filters;
using System.Globalization;
using System.Linq;
using System.Windows;
using LayerModel = SpinFire.Graphics.Models.Views.Filters.LayerModel;

namespace SpinFire.Viewer.ViewModels.ViewFilters
{
	public class LayerFilterItemViewModel : FilterItemViewModel
	{
		#region Private fields

		private readonly LayerFilterItemModel layerFilterItemModel;
		private readonly BindableCollection<LayerViewModel> layerViewModelsBackingStore;

		#endregion

		#region Public properties

		public BindableCollection<LayerViewModel> LayerViewModels => this.layerViewModelsBackingStore;

		#endregion

		public LayerFilterItemViewModel(LayerFilterItemModel layerFilterItemModel)
		{
			this.layerFilterItemModel = layerFilterItemModel;

			this.layerViewModelsBackingStore = new BindableCollection<LayerViewModel>(this.layerFilterItemModel.LayerModels.Select(a => new LayerViewModel(a)));
		}
	}

	public class LayerViewModel : PropertyChangedBase
	{
		#region Private fields

		private static string propIsCheckedPropertyName;

		private readonly LayerModel layerModel;

		#endregion

		#region Public properties

		/// <summary>
		/// An index of -1 shows the text of the application's "NoLayer" resource; any other index
		/// is shown in invariant culture, so 3 gives "3".
		/// </summary>
		public string Name => this.layerModel.LayerIndex != -1 ? this.layerModel.LayerIndex.ToString(CultureInfo.InvariantCulture) : Application.Current.TryFindResource("NoLayer").ToString();

		public bool IsChecked
		{
			get => this.layerModel.IsChecked;
			set
			{
				// The model is written before notifying, so bound listeners that read IsChecked
				// see the new value.
				this.layerModel.IsChecked = value;
				this.NotifyPropertyChanged();
			}
		}

		#endregion

		#region Private methods

		private void NotifyPropertyChanged() => this.NotifyOfPropertyChange(LayerViewModel.propIsCheckedPropertyName);

		#endregion

		#region Constructors

		public LayerViewModel(LayerModel layerModel)
		{
			this.layerModel = layerModel;

			// Only the first instance constructed works out the name; later instances reuse the
			// cached string.
			if (LayerViewModel.propIsCheckedPropertyName == null)
			{
				LayerViewModel.propIsCheckedPropertyName = Common.Utilities.ExpressionUtilities.GetPropertyName(() => this.IsChecked);
			}
		}

		#endregion
	}
}
