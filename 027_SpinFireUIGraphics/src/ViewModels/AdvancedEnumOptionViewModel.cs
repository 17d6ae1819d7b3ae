/*
 * An enum option view model that also holds child option view models built from the model's
 * advanced option models, when the model implements IAdvancedOptionModel. Refresh and apply run on
 * the enum value first and then on each child. Pending changes are reported when either the enum
 * value or any child has them. Child change notifications go on to AdvancedOptionPanelViewModel,
 * which stays null until something assigns it.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class AdvancedEnumOptionViewModel : EnumOptionViewModel, IAdvancedOptionViewModel
	{
		private readonly IWindowManager _windowManager;
		private List<OptionViewModel> _advancedOptions;
		private IOptionPanelViewModel _advancedOptionPanelViewModel;

		public List<OptionViewModel> AdvancedOptions
		{
			get { return _advancedOptions; }
			set { _advancedOptions = value; }
		}

		public IOptionPanelViewModel AdvancedOptionPanelViewModel
		{
			get { return _advancedOptionPanelViewModel; }
			set { _advancedOptionPanelViewModel = value; }
		}

		private void InitializeAdvancedOptions()
		{
			// The children are built only once. If AdvancedOptions is already set, or the model is
			// not an advanced model, the list stays as it is, which may be null.
			var model = OptionModel as IAdvancedOptionModel;
			if (model != null && AdvancedOptions == null)
			{
				AdvancedOptions = model.AdvancedOptionModels.Select(CreateAdvancedOption).ToList();
			}
		}

		private OptionViewModel CreateAdvancedOption(OptionModel model)
		{
			// Each child gets the shared event aggregator and this instance in the panel argument;
			// _windowManager may be null when the constructor received none.
			return CreateOptionViewModel(model, _events, this, _windowManager);
		}

		public override void RefreshValue()
		{
			base.RefreshValue();

			AdvancedOptions?.Apply(option => { option.RefreshValue(); });
		}

		public override void ApplyValue()
		{
			base.ApplyValue();

			AdvancedOptions?.Apply(option => option.ApplyValue());
		}

		public override bool ValueHasPendingChanges
		{
			get
			{
				if (base.ValueHasPendingChanges)
				{
					return true;
				}

				// Aggregate visits every child, even after one reports true; a null list counts as
				// no pending changes.
				return AdvancedOptions?.Aggregate(false, (a, b) => a || b.ValueHasPendingChanges)  ?? false;
			}
		}

        public void CheckForPendingChanges()
        {
	        AdvancedOptionPanelViewModel?.CheckForPendingChanges();
        }

        public void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
	        AdvancedOptionPanelViewModel?.OptionValueChanged(optionViewModel, newValue, oldValue);
        }

        public object GetValueByName(string name)
		{
			// Returns null when the list is null or no child has this option name; otherwise the
			// first match's new value.
			return AdvancedOptions?.Where(a => a.OptionModel.OptionName == name).FirstOrDefault()?.OptionModel.ObjectNewValue;
		}

		public AdvancedEnumOptionViewModel(BaseEnumOptionModel optionModel, IEventAggregator events,
			IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager = null) :
			base(optionModel, events, optionPanelViewModel)
		{
			_windowManager = windowManager;

			// Runs after _windowManager is assigned so the child view models can receive it.
			InitializeAdvancedOptions();
		}
	}
}
