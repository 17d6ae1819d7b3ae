/*
 * Backs the stamp option, whose string value is the selected stamp's name. The list of stamps
 * comes from the shared settings directory when shared settings are available and FindLoadStamps
 * succeeds there; otherwise it comes from StampUtilities.Load. The constructor and each
 * SharedSettingsChangedMessage reload the list and reselect the stamp named in Viewer2DSettings,
 * falling back to the last stamp. The Stamps setter saves a list and reloads it, and SetStamps
 * routes the stamps dialog's result through it. Each stamp's key is remembered alongside its name
 * so that, after a language update reloads the list, the same stamp can be found again by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class StampsOptionViewModel :
        OptionViewModel,
        IHandle<SharedSettingsChangedMessage>
    {
        private readonly IWindowManager _windowManager;
        private BindableCollection<StampViewModel> _stamps;

        // Indicates whether the stamps is defined in the shared settings path
        private bool _stampSharedPathDefined;

        // Key of the selected stamp, kept to reselect the stamp when the language is updated
        private string _preferencesStripShortcutKey;

        /// <summary>
        /// While the stamps come from the shared path, defining them also needs shared settings to
        /// be available and the process to be elevated. Otherwise the option model's own enabled
        /// state decides.
        /// </summary>
        public bool IsDefineEnabled => _stampSharedPathDefined
            ? ApplicationProperties.IsSharedSettingsAvailable && UACUtilities.IsProcessElevated
            : OptionModel.IsEnabled;

        public override OptionType OptionViewModelType => OptionType.Stamps;

        /// <summary>
        /// The value last applied, compared with the current selection to detect pending changes.
        /// </summary>
        protected string ConfiguredStampName => (string) ConfiguredValue;

        public override object Value
        {
            get => (string) base.Value;

            set
            {
                base.Value = value;
                // Only a name present in the current list updates the remembered key. An unknown
                // name keeps the previous key, and a null list skips the lookup.
                if (_stamps?.Any(x => x.Name == (string) value) == true)
                {
                    _preferencesStripShortcutKey = _stamps.FirstOrDefault(x => x.Name == (string) value)?.Key;
                }

                NotifyOfPropertyChange(() => StampsListHasPendingChanges);
            }
        }

        public StampViewModel SelectedStamp
        {
            get
            {
                // Falls back to the last stamp when no stamp carries the selected name, so a stale
                // name still shows a selection. It returns null only for an empty list.
                if (_stamps.Any(s => s.Name == SelectedStampName))
                {
                    return _stamps.FirstOrDefault(s => s.Name == SelectedStampName);
                }

                return _stamps.LastOrDefault();
            }

            set
            {
                // A null value means no explicit choice. The stamp named in Viewer2DSettings is
                // chosen if it is present; otherwise the last stamp is chosen, after an empty list
                // is replaced by the default stamps.
                if (value != null)
                {
                    SelectedStampName = value.Name;
                    _preferencesStripShortcutKey = value.Key;
                }
                else if (_stamps.Select(x => x.Name).Contains(Viewer2DSettings.Default.SelectedStamp))
                {
                    // Re-enters this setter with a non-null stamp, which sets the name and key and
                    // raises the notifications. The outer call then repeats the Select and the
                    // notifications below.
                    SelectedStamp =
                        _stamps.FirstOrDefault(s => s.Name == Viewer2DSettings.Default.SelectedStamp);
                }
                else
                {
                    if (!_stamps.Any())
                    {
                        _stamps = new BindableCollection<StampViewModel>(StampUtilities.GetDefaultStamps());
                    }

                    SelectedStampName = _stamps.Last().Name;
                    _preferencesStripShortcutKey = _stamps.Last().Key;
                }

                // Runs through the getter, so it acts on the stamp resolved from the name just
                // set, or on the last stamp if that name is absent.
                SelectedStamp?.Select(_stamps);

                NotifyOfPropertyChange(() => SelectedStamp);
                NotifyOfPropertyChange(() => SelectedStampName);
            }
        }

        public string SelectedStampName
        {
            // Reads through Value, so the name and the option value are the same string. Setting
            // it goes through the Value setter, which also updates the remembered key.
            get => (string) Value;

            set
            {
                Value = value;
                NotifyOfPropertyChange(() => SelectedStampName);
            }
        }

        /// <summary>
        /// True while the selection differs from the configured value, that is, until the selection
        /// is applied.
        /// </summary>
        public bool StampsListHasPendingChanges => SelectedStampName != ConfiguredStampName;

        public BindableCollection<StampViewModel> Stamps
        {
            get => _stamps;
            set
            {
                // The incoming list is written out and then read back, so _stamps holds what Load
                // returns rather than the passed instance. Errors from both calls are discarded.
                StampUtilities.Save(value, out _);
                _stamps = new BindableCollection<StampViewModel>(StampUtilities.Load(out _));

                NotifyOfPropertyChange(() => SelectedStamp);
                NotifyOfPropertyChange(() => Stamps);
            }
        }

        /// <summary>
        /// Used right after _stamps has been reloaded. When the saved selection is missing and the
        /// list is not empty, the last stamp is chosen and written back to Viewer2DSettings so the
        /// setting matches the selection.
        /// </summary>
        private static void SetStampsFromLoadedSetting(StampsOptionViewModel stampsOptionViewModel)
        {
            if (stampsOptionViewModel._stamps.Select(x => x.Name).Contains(Viewer2DSettings.Default.SelectedStamp))
            {
                stampsOptionViewModel.SelectedStamp =
                    stampsOptionViewModel._stamps.FirstOrDefault(s =>
                        s.Name == Viewer2DSettings.Default.SelectedStamp);
            }
            else if (stampsOptionViewModel._stamps.Count > 0)
            {
                stampsOptionViewModel.SelectedStamp = stampsOptionViewModel._stamps.LastOrDefault();
                Viewer2DSettings.Default.SelectedStamp = stampsOptionViewModel.SelectedStampName;
            }

            stampsOptionViewModel.RefreshValue();
        }

        public void Handle(SharedSettingsChangedMessage message) => SetStampsFromFile();

        /// <summary>
        /// Reloads the list without reselecting from the saved setting, then finds the previously
        /// chosen stamp by its key. If no stamp has that key, SelectedStamp receives null and falls
        /// back to the setting or the last stamp, and ConvertedValue becomes null before the base
        /// refresh.
        /// </summary>
        public override void Handle(UpdateLanguageMessage message)
        {
            LoadStampsRawFromFile();
            NotifyOfPropertyChange(() => Stamps);

            var stamp = _stamps.FirstOrDefault(x => x.Key == _preferencesStripShortcutKey);
            SelectedStamp = stamp;
            OptionModel.ConvertedValue = stamp?.Name;
            base.RefreshValue();

            NotifyOfPropertyChange(() => SelectedStampName);
            NotifyOfPropertyChange(() => StampsListHasPendingChanges);
            NotifyOfPropertyChange(() => SelectedStamp);
            base.Handle(message);
        }

        /// <summary>
        /// Saves and reloads the dialog's list through the Stamps setter; an empty result is
        /// replaced with the default stamps, which are saved the same way. If the current selection
        /// name survived, that stamp is reselected. Otherwise the last stamp is chosen, the value
        /// is refreshed and a RefreshSettingsMessage is published.
        /// </summary>
        private void SetAndUpdateLists(BindableCollection<StampViewModel> stampViewModels)
        {
            Stamps = stampViewModels;

            if (!_stamps.Any())
            {
                Stamps = new BindableCollection<StampViewModel>(StampUtilities.GetDefaultStamps());
            }

            if (_stamps.Select(s => s.Name).Contains(SelectedStampName))
            {
                SelectedStamp = _stamps.FirstOrDefault(s => s.Name == SelectedStampName);
            }
            else
            {
                SelectedStamp = _stamps.LastOrDefault();
                RefreshValue();
                _events.PublishOnUIThread(new RefreshSettingsMessage(this, Viewer2DSettings.Default));
            }

            NotifyOfPropertyChange(() => SelectedStamp);
            NotifyOfPropertyChange(() => SelectedStampName);
        }

        /// <summary>
        /// Loads the stamps and selects the stamp stored in the settings
        /// </summary>
        private void SetStampsFromFile()
        {
            List<StampViewModel> stampViewModels = null;

            // Reset first, so a skipped or failed shared lookup leaves the local list in use.
            _stampSharedPathDefined = false;
            if (ApplicationProperties.IsSharedSettingsAvailable)
            {
                _stampSharedPathDefined = StampUtilities.FindLoadStamps(
                    SharedSettings.Default.SharedSettingsDirectoryPath,
                    out stampViewModels);
            }

            // The shared list is used only when FindLoadStamps reported success. Otherwise the
            // local stamps are loaded and any load error is ignored.
            _stamps = _stampSharedPathDefined
                ? new BindableCollection<StampViewModel>(stampViewModels)
                : new BindableCollection<StampViewModel>(StampUtilities.Load(out _));

            SetStampsFromLoadedSetting(this);
        }

        /// <summary>
        /// Loads the stamps without performing any other actions
        /// </summary>
        private void LoadStampsRawFromFile()
        {
            List<StampViewModel> stampViewModels = null;

            _stampSharedPathDefined = false;
            if (ApplicationProperties.IsSharedSettingsAvailable)
            {
                _stampSharedPathDefined = StampUtilities.FindLoadStamps(
                    SharedSettings.Default.SharedSettingsDirectoryPath,
                    out stampViewModels);
            }

            _stamps = _stampSharedPathDefined
                ? new BindableCollection<StampViewModel>(stampViewModels)
                : new BindableCollection<StampViewModel>(StampUtilities.Load(out _));
        }

        /// <summary>
        /// If the configured value names no stamp in the list, the value is moved to the last
        /// stamp's name (null for an empty list) before the base refresh. With no list loaded yet,
        /// the base refresh runs unchanged.
        /// </summary>
        public override void RefreshValue()
        {
            if (_stamps == null || _stamps.Any(x => x.Name.Equals(OptionModel.ConvertedValue)))
            {
                base.RefreshValue();
                return;
            }

            OptionModel.ConvertedValue = _stamps.LastOrDefault()?.Name;
            base.RefreshValue();
        }

        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();
            NotifyOfPropertyChange(() => SelectedStamp);
        }

        public void SetStamps()
        {
            // The dialog gets a separate List, so adding or removing entries there leaves _stamps
            // untouched until SetAndUpdateLists applies the result. The stamp objects themselves
            // are shared.
            var stampsDialogViewModel =
                new StampsDialogViewModel(_windowManager, _stamps.ToList());

            if (_windowManager.ShowDialog(stampsDialogViewModel).GetValueOrDefault() ||
                !stampsDialogViewModel.IsCancel)
            {
                SetAndUpdateLists(stampsDialogViewModel.StampViewModels);
            }
        }

        public StampsOptionViewModel(StampsOptionModel stampsOptionModel,
            IEventAggregator events,
            IWindowManager windowManager,
            IOptionPanelViewModel optionPanelViewModel)
            : base(stampsOptionModel, events, optionPanelViewModel)
        {
            _windowManager = windowManager;
            // Loads the stamps and selects one during construction, so _stamps is set before any
            // binding reads SelectedStamp.
            SetStampsFromFile();
        }
    }
}
