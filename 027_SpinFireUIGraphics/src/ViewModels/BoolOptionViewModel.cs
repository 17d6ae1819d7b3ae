/*
 * A boolean option view model that reads and writes through AggregateBoolOptionModel's
 * AggregateValue when the model is one, and through the plain Value otherwise. Pending-change
 * checks and refreshes also defer to the aggregate model, but only when the model is both flagged
 * as an aggregate setting and of that type.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class BoolOptionViewModel : OptionViewModel
	{
		public override OptionType OptionViewModelType
		{
			get { return OptionType.Boolean;}
		}

		public bool? BoolValue
		{
			get
			{
				var aggregateModel = OptionModel as AggregateBoolOptionModel;
				if (aggregateModel != null)
				{
					return aggregateModel.AggregateValue;
				}

				return Value as bool?;
			}

			set
			{
				var aggregateModel = OptionModel as AggregateBoolOptionModel;
				if (aggregateModel != null)
				{
					var currentValue = aggregateModel.AggregateValue;
					if (currentValue != value)
					{
						// A null value is stored as false. Value is still set below in both cases,
						// so an aggregate model gets both fields updated.
						aggregateModel.AggregateValue = value ?? default(bool);
					}
				}

				Value = value ?? default(bool);
			}
		}

		public override bool ValueHasPendingChanges 
		{
			get
			{
				if (OptionModel.IsAggregateSetting)
				{
					var boolModel = OptionModel as AggregateBoolOptionModel;
					if (boolModel != null)
					{
						// Any non-blank error hides pending changes, here and in the fallback
						// below.
						return string.IsNullOrWhiteSpace(Error) && boolModel.HasPendingChanges;
					}
				}

				return string.IsNullOrWhiteSpace(Error) && !Equals(OptionModel.NewValue, ConfiguredValue);
			}
		}

		public override void RefreshValue()
		{
			// A model whose type is aggregate but which is not flagged IsAggregateSetting takes
			// the base refresh path.
			var boolModel = OptionModel.IsAggregateSetting ? OptionModel as AggregateBoolOptionModel : null;
			if (boolModel != null)
			{
				boolModel.UpdateAggregateValue();
			}
			else
			{
				base.RefreshValue();
			}

			NotifyOfPropertyChange(() => BoolValue);
			NotifyOfPropertyChange(() => ValueHasPendingChanges);
		}

		public BoolOptionViewModel(BoolOptionModel boolOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel) : base(boolOptionModel, events, optionPanelViewModel) { }
	}
}
