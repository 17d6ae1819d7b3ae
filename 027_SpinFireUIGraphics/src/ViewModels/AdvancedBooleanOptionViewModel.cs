/*
 * A boolean option view model that also holds child option view models, built from the model's
 * advanced option models when the model implements IAdvancedOptionModel. RefreshValue and
 * ApplyValue run on the base value first and then on each child in list order.
 * ValueHasPendingChanges is true if the base value or any child has pending changes.
 * CheckForPendingChanges and OptionValueChanged pass straight on to AdvancedOptionPanelViewModel,
 * which is only set from outside; while it is null, those calls do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class AdvancedBooleanOptionViewModel :BoolOptionViewModel, IAdvancedOptionViewModel
    {
        private readonly IWindowManager _dialogService;

        private List<OptionViewModel> _advancedOptions;

        private IOptionPanelViewModel _advancedOptionPanelViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedBooleanOptionViewModel"/> class.
        /// </summary>
        /// <param name="optionModel">The optionModel.</param>
        /// <param name="events">The events.</param>
        /// <param name="optionPanelViewModel">The option panel view model.</param>
        /// <param name="windowManager">The dialog service.</param>
        public AdvancedBooleanOptionViewModel(BoolOptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager = null)
            : base(optionModel, events, optionPanelViewModel)
        {
            // May be null, since the parameter defaults to null. It has to be stored before
            // CreateSubOptions runs, because CreateOptionViewModel passes this field to every
            // child it creates.
            _dialogService = windowManager;

            CreateSubOptions();
        }

        /// <summary>
        /// Creates the OptionViewModels for each of the child AdvancedOptionModels attached to this
        /// AdvancedOptionBooleanModel.
        /// </summary>
        private void CreateSubOptions()
        {
            var advancedOptionModel = OptionModel as IAdvancedOptionModel;
            // Builds the children only once; a list that is already assigned is kept. A model that
            // isn't an IAdvancedOptionModel leaves AdvancedOptions null, and every member below
            // allows for that with null-conditional access.
            if (advancedOptionModel != null && AdvancedOptions == null)
                AdvancedOptions = (from optionModel in advancedOptionModel.AdvancedOptionModels select CreateOptionViewModel(optionModel)).ToList();
        }

        private OptionViewModel CreateOptionViewModel(OptionModel optionModel)
        {
            // Passes the shared event aggregator, this view model and the stored dialog service
            // (possibly null) to the factory for each child model.
            return OptionViewModel.CreateOptionViewModel(optionModel, _events, this, _dialogService);
        }

        public void CheckForPendingChanges()
        {
            AdvancedOptionPanelViewModel?.CheckForPendingChanges();
        }

        public void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
            AdvancedOptionPanelViewModel?.OptionValueChanged(optionViewModel, newValue, oldValue);
        }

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

        public override void RefreshValue()
        {
            base.RefreshValue();
            AdvancedOptions?.Apply(m => m.RefreshValue());
        }

        public override void ApplyValue()
        {
            base.ApplyValue();
            AdvancedOptions?.Apply(m => m.ApplyValue());
        }

        public override bool ValueHasPendingChanges =>
            base.ValueHasPendingChanges || AdvancedOptions?.Aggregate(false, (a, b) => a || b.ValueHasPendingChanges) == true;
    }
}
