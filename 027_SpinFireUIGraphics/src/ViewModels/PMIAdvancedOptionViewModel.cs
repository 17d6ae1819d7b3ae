/*
 * Boolean option view model whose child options can be aggregate booleans that have to be kept in
 * step. Before any refresh, each AggregateBoolOptionModel among the parent model's advanced option
 * models recomputes its aggregate value, so refreshed values read current state.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class PMIAdvancedOptionViewModel : AdvancedBooleanOptionViewModel
    {
        public override OptionType OptionViewModelType
        {
            get { return OptionType.PMIAdvanced; }
        }

        public PMIAdvancedOptionViewModel(BoolOptionModel optionModel, IEventAggregator events,
                                          IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager = null)
            : base(optionModel, events, optionPanelViewModel, windowManager)
        {
            // Turns off the group header on every child option view model at construction.
            AdvancedOptions.Apply(a => a.HideGroupHeader = true);
        }

        private void SyncPMIAdvancedOptions()
        {
            // Only models that expose advanced option models have aggregates to sync; any other
            // model leaves this a no-op.
            if (OptionModel is IAdvancedOptionModel parentModel)
            {
                foreach (var advOptionModel in parentModel.AdvancedOptionModels)
                {
                    if (advOptionModel is AggregateBoolOptionModel boolModel)
                    {
                        boolModel.UpdateAggregateValue();
                    }
                }
            }
        }

        public override void RefreshValue()
        {
            // Aggregates are recomputed first so the base refresh reads up-to-date values.
            SyncPMIAdvancedOptions();
            base.RefreshValue();
        }

        public void UpdateAdvancedOptions()
        {
            SyncPMIAdvancedOptions();

            var advancedOptions = AdvancedOptions;
            // The null-conditional call skips a missing child collection; otherwise each child
            // re-reads its model after the sync.
            advancedOptions?.Apply(a => a.RefreshValue());
        }
    }
}
