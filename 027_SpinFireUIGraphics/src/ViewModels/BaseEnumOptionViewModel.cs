/*
 * Base for enum option view models: on construction it asks the model to rebuild its display
 * values, then copies the model's converted value into ConfiguredValue.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class BaseEnumOptionViewModel : OptionViewModel
	{
		protected static void UpdateEnumDictionaryDisplayValues(BaseEnumOptionViewModel baseEnumOptionViewModel)
		{
			// The cast throws when this view model's model is not a BaseEnumOptionModel.
			var baseEnumOptionModel = (BaseEnumOptionModel)baseEnumOptionViewModel.OptionModel;
			baseEnumOptionModel.UpdateDisplayValues();
			baseEnumOptionViewModel.ConfiguredValue = baseEnumOptionViewModel.OptionModel.ConvertedValue;
		}

		public BaseEnumOptionViewModel(BaseEnumOptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel) : base(optionModel, events, optionPanelViewModel)
		{
			UpdateEnumDictionaryDisplayValues(this);
		}
	}
}
