/*
 * Backs a dialog that shows importer options inside a property-grid container and tracks whether
 * any option differs from the value it held when the dialog was built. The constructor snapshots
 * each option's Value by OptionName. CheckForPendingChanges compares current values against that
 * snapshot and then forwards to the owning panel, RevertOptionValues writes the snapshot back, and
 * value-change notifications go straight to the owning panel. Ok closes the dialog with a true
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Options.ViewModels
{
    public sealed class AdvancedImporterOptionsDialogViewModel : ValidatingScreen<AdvancedImporterOptionsDialogViewModel>,
                                                                 IOptionPanelViewModel
    {
        #region Properties

        public bool HasPendingChanges
        {
            get => _hasPendingChanges;
            set
            {
                if (_hasPendingChanges != value)
                {
                    _hasPendingChanges = value;
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }

        public PropertiesContainerViewModel PropertiesContainer { get; }

        public bool NoValidationErrors => !HasErrorsByGroup();

        #endregion

        #region Methods

        public void CheckForPendingChanges()
        {
            // Folds over all options with ||: with three options where only the second differs,
            // the running result goes false, true, true. Once it is true, || skips the remaining
            // Equals checks, though every option is still visited. An option whose OptionName is
            // not in the snapshot makes the indexer throw.
            HasPendingChanges = PropertiesContainer.Options.Aggregate(
                false,
                (current, optionViewModel) => current || !Equals(_latestValues[optionViewModel.OptionModel.OptionName], optionViewModel.Value));

            // Raised on every call because NoValidationErrors is computed on each read and has no
            // setter to raise its own change.
            NotifyOfPropertyChange(() => NoValidationErrors);
            _optionPanelViewModel?.CheckForPendingChanges();
        }
        public void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
            _optionPanelViewModel?.OptionValueChanged(optionViewModel, newValue, oldValue);
        }
        public void RevertOptionValues()
        {
            // Assigning Value on each option restores the construction-time snapshot; the
            // dictionary itself is not updated, so repeated reverts keep returning to the same
            // values.
            PropertiesContainer.Options.Apply(o => { o.Value = _latestValues[o.OptionModel.OptionName]; });
        }
        public void Ok()
        {
            TryClose(true);
        }

        #endregion

        #region Constructors

        public AdvancedImporterOptionsDialogViewModel(IEventAggregator events,
                                                      IWindowManager windowManager,
                                                      ImportExportModel importExportModel,
                                                      IOptionPanelViewModel optionPanelViewModel,
                                                      List<OptionViewModel> optionViewModels = null)
        {
            _optionPanelViewModel = optionPanelViewModel;

            // Every passed view model is notified before being wrapped; a null list skips this and
            // is handed to the container as null.
            optionViewModels?.Apply(o => o.NotifyOfValueChanged());
            PropertiesContainer = new PropertiesImporterContainerViewModel(events,
                                                                           windowManager,
                                                                           importExportModel,
                                                                           this,
                                                                           optionViewModels);

            // ToDictionary throws if two options share an OptionName.
            _latestValues = PropertiesContainer.Options.ToDictionary(o => o.OptionModel.OptionName, o => o.Value);
        }

        #endregion

        #region Fields

        private bool _hasPendingChanges;

        private readonly IOptionPanelViewModel _optionPanelViewModel;
        private readonly Dictionary<string, object> _latestValues;

        #endregion
    }
}
