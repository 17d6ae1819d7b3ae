/*
 * Lists the re-tessellation options for the assembly items selected in the 3D assembly browser,
 * lets the user filter them by text, and applies them through a ReTessellateModel. The constructor
 * builds that model from the top selected items and wraps each of its tessellation options, except
 * the one named TessellationMaximumStitchLength, in an option view model created with this dialog
 * passed in. OptionValueChanged reacts to a new level chosen in the advanced option by copying
 * that level's preset onto the other options. Apply runs the model first, then commits each
 * option's value, then re-raises the pending-change and validation flags. While active, the dialog
 * is subscribed to the event aggregator and the toolbar's graphics buttons are disabled;
 * deactivation re-enables the buttons and unsubscribes.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.UI.Graphics.Selectors;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace SpinFire.Viewer.ViewModels
{
    public class ReTessellateDialogViewModel : Screen, IOptionPanelViewModel, IHandle<UpdateLanguageMessage>, IHandle<UpdateThemeMessage>
    {
        #region Fields

        private readonly IEventAggregator _events;
        /// <summary>
        /// Built once in the constructor from the items selected at that moment; it supplies the
        /// option models and performs the re-tessellation in Apply.
        /// </summary>
        private readonly ReTessellateModel _reTessellateModel;

        private Browser3DAssemblyViewModel _browser3DAssemblyViewModel;

        private string _searchText;

        /// <summary>
        /// One entry per tessellation option model in the model's order, minus the skipped
        /// stitch-length option, so indexes here need not match GetTessellationOptions indexes.
        /// </summary>
        private readonly List<OptionViewModel> _optionViewModels;

        #endregion

        #region Properties

        /// <summary>
        /// Mirrors HasPendingChanges; CheckForPendingChanges raises notifications for both so their
        /// bindings stay in step.
        /// </summary>
        public bool IsCancel => HasPendingChanges;

        public List<OptionViewModel> OptionViewModels => _optionViewModels;

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                NotifyOfPropertyChange(() => SearchText);
                // The filter is recomputed on every assignment, so each change of the search box
                // re-filters the list.
                UpdateVisibility();
            }
        }

        /// <summary>
        /// True when at least one option holds an edited value that has not been committed by
        /// ApplyValue.
        /// </summary>
        public bool HasPendingChanges => OptionViewModels.Any(a => a.ValueHasPendingChanges);

        /// <summary>
        /// An option counts as valid when its Error text is null, empty or whitespace; an empty
        /// option list is valid.
        /// </summary>
        public bool NoValidationErrors => OptionViewModels.All(a => string.IsNullOrWhiteSpace(a.Error));

        #endregion

        #region Static methods

        public static void OpenDialog(IWindowManager windowManager, ReTessellateDialogViewModel reTessellateDialogViewModel)
        {
            // The title comes from the "ReTessellate" application resource, so it follows the
            // current language; the language handler refreshes it the same way.
            reTessellateDialogViewModel.DisplayName = System.Windows.Application.Current.TryFindResource("ReTessellate").ToString();

            windowManager.ShowWindow(reTessellateDialogViewModel, null);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Case-insensitive substring filter on the trimmed search text. Font-and-color options
        /// match on their group name and all others on their own display name; group headers are
        /// hidden while filtering. For example, " Chord " becomes "chord" and keeps any option
        /// whose name contains "Chord", "CHORD" and so on. Empty or whitespace-only text shows
        /// every option and restores the headers.
        /// </summary>
        private void UpdateVisibility()
        {
            if (!string.IsNullOrEmpty(_searchText.Trim()))
            {
                foreach (OptionViewModel viewModel in OptionViewModels)
                {
                    viewModel.HideGroupHeader = true;
                    viewModel.IsVisible = viewModel is TextFontAndColorOptionViewModel ? viewModel.GroupDisplayName.ToLower().Contains(_searchText.Trim().ToLower())
                                                                                       : viewModel.DisplayName.ToLower().Contains(_searchText.Trim().ToLower());
                }
            }
            else
            {
                foreach (OptionViewModel viewModel in OptionViewModels)
                {
                    viewModel.HideGroupHeader = false;
                    viewModel.IsVisible = true;
                }
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Subscribing here rather than in the constructor means language and theme messages
            // are handled only while the dialog is active.
            _events.Subscribe(this);
            // Disables the toolbar's graphics buttons for as long as the dialog is active;
            // OnDeactivate publishes the matching false message.
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(true));
        }

        protected override void OnDeactivate(bool close)
        {
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(false));
            // Publishes a selection message with no assembly item as the dialog goes away.
            _events.PublishOnUIThread(new AssemblyItemSelectedMessage(null, false));

            _events.Unsubscribe(this);

            base.OnDeactivate(close);
        }

        /// <summary>
        /// Order matters: the model re-tessellates first, then each option commits its value, and
        /// only then are HasPendingChanges, IsCancel and NoValidationErrors re-evaluated for the
        /// bindings.
        /// </summary>
        public void Apply()
        {
            _reTessellateModel.Apply();

            foreach (OptionViewModel optionViewModel in OptionViewModels)
                optionViewModel.ApplyValue();

            CheckForPendingChanges();
        }

        public void CloseWindow(bool close)
        {
            // Asks Caliburn to close this screen with no dialog result.
            TryClose(null);
        }

        public void CheckForPendingChanges()
        {
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => NoValidationErrors);
        }

        /// <summary>
        /// Does nothing unless the changed option is the advanced tessellation option and its new
        /// value is a KeyValuePair whose key is an enum. That enum's integer value is read as a
        /// TessellationLevel and used to look up a preset list of values.
        /// </summary>
        public virtual void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
            // need to be in the advanced options tab to update the advanced options
            if (!(optionViewModel is TessellationAdvancedOptionViewModel))
                return;

            // do any advanced setting with the initialised preset for the selected settings value
            if (!((KeyValuePair<object, string>)newValue).Key.GetType().IsEnum)
                return;

            TessellationLevel tessellationLevel = (TessellationLevel)Convert.ToInt32(((KeyValuePair<object, string>)newValue).Key);

            // Read fresh from the model, so this list includes options the dialog does not show.
            List<OptionModel> tessellationOptions = _reTessellateModel.GetTessellationOptions();

            // The preset must exist and hold exactly one value per option after the first. For
            // example, 6 option models need a 5-value preset; any other count leaves all options
            // unchanged.
            if (!TessellationPresetsSettingsValues.AdvancedTessellationSettingsByLevel.TryGetValue(tessellationLevel, out var currentPreset) ||
                    tessellationOptions.Count - 1 != currentPreset.Count)
                return;

            // Entry 0 is not touched; option i takes preset value i-1. Option types other than the
            // three below keep their value but still use up their preset slot.
            for (int i = 1; i < tessellationOptions.Count; i++)
            {
                if (tessellationOptions[i].OptionViewModel is EnumOptionViewModel enumOptionViewModel)
                {
                    // Picks the enum entry whose Value equals the preset value; if none matches,
                    // the current selection stays.
                    EnumViewModel enumViewModel = enumOptionViewModel.EnumViewModels.Find(a => Equals(a.Value, currentPreset[i - 1]));

                    if (enumViewModel != null)
                        enumOptionViewModel.SelectedEnumViewModel = enumViewModel;
                }
                else if (tessellationOptions[i].OptionViewModel is BoolOptionViewModel booleanOptionViewModel)
                {
                    booleanOptionViewModel.Value = Convert.ToBoolean(currentPreset[i - 1]);
                }
                else if (tessellationOptions[i].OptionViewModel is DoubleOptionViewModel doubleOptionViewModel)
                {
                    doubleOptionViewModel.Value = Convert.ToDouble(currentPreset[i - 1]);
                }
            }
        }

        public void Handle(UpdateLanguageMessage message)
        {
            DisplayName = System.Windows.Application.Current.TryFindResource("ReTessellate").ToString();
        }

        public void Handle(UpdateThemeMessage message)
        {
            // Assumes the attached view is a ReTessellateDialogView. Its item template selector
            // reloads its templates so they pick up the new theme's resources.
            ReTessellateDialogView reTessellateDialogView = GetView() as ReTessellateDialogView;

            ((ImporterOptionDataTemplateSelector)reTessellateDialogView.ReTessellationOptions.ItemTemplateSelector).ReloadTemplates();

            // Refreshing the default collection view makes the list re-create its items with the
            // reloaded templates; there may be no view, hence the null check.
            ICollectionView view = CollectionViewSource.GetDefaultView(reTessellateDialogView.ReTessellationOptions.ItemsSource);

            view?.Refresh();
        }

        #endregion

        #region Constructors

        public ReTessellateDialogViewModel(IEventAggregator events, IWindowManager windowManager, Graphics3DModel graphics3DModel,
                                           Browser3DAssemblyViewModel browser3DAssemblyViewModel)
        {
            _events = events;

            _browser3DAssemblyViewModel = browser3DAssemblyViewModel;

            // Uses the assembly browser's top selected items at construction time as the items to
            // re-tessellate.
            _reTessellateModel = new ReTessellateModel(graphics3DModel,
                                                        _browser3DAssemblyViewModel.GetTopSelectedAssemblyItemModels());


            _optionViewModels = new List<OptionViewModel>();

            foreach (OptionModel optionModel in _reTessellateModel.GetTessellationOptions())
            {
                // only keep needed advanced options
                if (optionModel.OptionName == "TessellationMaximumStitchLength")
                    continue;

                // The factory picks the concrete option view model type for each option model and
                // receives this dialog along with the events and window manager.
                OptionViewModels.Add(OptionViewModel.CreateOptionViewModel(optionModel, events, this, windowManager));
            }
        }

        #endregion
    }
}
