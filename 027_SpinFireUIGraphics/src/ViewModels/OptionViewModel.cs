using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Interfaces;
using SpinFire.Controls.Interfaces;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.Graphics.Models.Options;
using System.Windows.Threading;
using SpinFire.IO.Utilities;
using ZetaLongPaths;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class OptionViewModel : PropertyChangedBase, IHandle<DependentOptionValueHasPendingChangesMessage>, IDataErrorInfo,
        IOptionViewModel, IHandle<UpdateLanguageMessage>
    {
        public enum OptionType
        {
            None,
            Uri,
            ColorPalettes,
            Materials,
            StandardViews,
            Stamps,
            Boolean,
            Enum,
            EnumRadioButtons,
            Double,
            Int,
            Color,
            TextFontAndColor,
            Font,
            Path,
            List,
            ShortcutToolBar,
            Packing3DContainer,
            SizeF,
            CheckboxList,
            String,
            PerformanceMode,
            TessellationAdvanced,
            PMIAdvanced
        }

        /// <summary>
        /// The event aggregator for sending options changed events
        /// </summary>
        protected readonly IEventAggregator _events;

        /// <summary>
        /// The underlying option that which this is a view model for
        /// </summary>
        private readonly OptionModel _optionModel;

        /// <summary>
        /// The value to stored in Error in valueEdit
        /// </summary>
        private string _errors;

        /// <summary>
        /// The name of the group the item is in
        /// </summary>
        private string _groupName;

        /// <summary>
        /// True if the Option should be hidden visually, False otherwise
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// hideGroupHeader is only used in Search so that the parent viewmodel shows header. 
        /// </summary>
        private bool _hideGroupHeader;

        protected bool _isInitialized;

        protected IOptionPanelViewModel _optionPanelViewModel;

        private object _configuredValue;

        /// <summary>
        /// True if the Option is the first in its group.
        /// </summary>
        private bool _isFirstInGroup = false;

        /// <summary>
        /// The configured value of the option.
        /// </summary>
        protected object ConfiguredValue
        {
            get { return _configuredValue; }
            set { _configuredValue = value; }
        }

        /// <summary>
        /// The underlying option model
        /// </summary>
        public virtual OptionModel OptionModel
        {
            get { return _optionModel; }
        }

        /// <summary>
        /// Display name for the option
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return OptionModel.DisplayName;
            }
        }

        /// <summary>
        /// The group header.
        /// </summary>
        public string GroupDisplayName
        {
            get
            {
                if (_groupName != null)
                {
                    // Group names are resource keys looked up in application resources at read
                    // time, so the header follows language changes.
                    return Application.Current.TryFindResource(_groupName).ToString();
                }

                return null;
            }
        }

        /// <summary>
        /// True if the option is the first in its group.
        /// </summary>
        public bool IsFirstInGroup
        {
            get { return _isFirstInGroup; }
            set { _isFirstInGroup = value; }
        }

        /// <summary>
        /// True if the Option's group header should not be shown.
        /// </summary>
        public bool HideGroupHeader
        {
            get
            {
                return _hideGroupHeader;
            }

            set
            {
                _hideGroupHeader = value;
                NotifyOfPropertyChange(() => HideGroupHeader);
            }
        }

        /// <summary>
        /// Gets the current value of the option. The Setter is UI ONLY
        /// </summary>
        public virtual object Value
        {
            get { return _optionModel.NewValue; }
            set
            {
                SetValueInternal(value);
            }
        }

        /// <summary>
        /// A value that fails validation never counts as a pending change. Otherwise, a change
        /// means NewValue differs from the value captured at the last refresh or apply, compared
        /// with object.Equals, so reference types need a value-based Equals.
        /// </summary>
        public virtual bool ValueHasPendingChanges
        {
            get
            {
                return string.IsNullOrWhiteSpace(Error) &&
                    !Equals(OptionModel.NewValue, ConfiguredValue);
            }
        }

        /// <summary>
        /// Returns a detailed description of the option for the UI
        /// </summary>
        public string Description
        {
            get
            {
                return OptionModel.Description;
            }
        }

        /// <summary>
        /// The value to display for the option in the UI
        /// </summary>
        private string _supplementalInformation;

        /// <summary>
        /// Returns the string of supplimental information.
        /// </summary>
        public string SupplementalInformation
        {
            get { return _supplementalInformation; }
            set { _supplementalInformation = value; }
        }

        /// <summary>
        /// Returns true if the option has a separator.
        /// </summary>
        private bool _hasSeparator;
        public bool HasSeparator
        {
            get { return _hasSeparator; }
            set { _hasSeparator = value; }
        }

        /// <summary>
        /// The type of the option
        /// </summary>
        public virtual OptionType OptionViewModelType
        {
            get { return OptionType.None; }
        }

        /// <summary>
        /// The type of the value
        /// </summary>
        public Type Type
        {
            get { return OptionModel.OptionType; }
        }

        private CultureInfo _cultureInfo;

        public CultureInfo CultureInfo
        {
            get
            {
                return _cultureInfo;
            }

            private set
            {
                _cultureInfo = value;
            }
        }

        /// <summary>
        /// The error/message to display
        /// </summary>
        public virtual string Error
        {
            get
            {
                return _errors;
            }

            set
            {
                _errors = value;
                NotifyOfPropertyChange(() => Error);
            }
        }

        /// <summary>
        /// returns true is the error text is filled in
        /// </summary>
        public bool HasError
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Error);
            }
        }

        /// <summary>
        /// Returns true if the lock icon should be visible.
        /// </summary>
        public bool IsLockVisible
        {
            get
            {
                // The lock icon needs both import/export and the option to allow unlocking. It
                // then shows either when the option is locked and shared settings exist, or
                // whenever the process is elevated.
                return OptionModel.ImportExportModel.CanOptionsBeUnlocked &&
                       OptionModel.CanBeUnlocked && 
                       ((OptionModel.IsLocked && ApplicationProperties.IsSharedSettingsAvailable) ||
                       SpinFire.Common.Utilities.UACUtilities.IsProcessElevated);
            }
        }

        /// <summary>
        /// Returns the locked state of the option.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return OptionModel.IsLocked;
            }

            set
            {
                // Only an elevated process may change the lock. Otherwise the lock state stays as
                // it is and an access-denied message is shown through Error.
                if (UACUtilities.IsProcessElevated)
                {
                    OptionModel.IsLocked = value;
                    NotifyOfPropertyChange(() => LockToolTip);
                    NotifyOfPropertyChange(() => IsLocked);
                    // Lock state counts toward pending changes, so the panel re-checks them.
                    _optionPanelViewModel?.CheckForPendingChanges();
                }
                else
                {
                    Error = Application.Current.TryFindResource("AccessDenied").ToString();
                }
            }
        }

        /// <summary>
        /// Returns the property describing the state of the lock icon.
        /// </summary>
        public string LockToolTip
        {
            get
            {
                if (!IsLocked)
                {
                    return Application.Current.TryFindResource("UnlockedToolTip").ToString();
                }

                return Application.Current.TryFindResource("LockedToolTip").ToString();
            }
        }

        /// <summary>
        /// Returns true if the option is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return OptionModel.IsEnabled;
            }
        }

        /// <summary>
        /// Returns true if the option should be hidden in the UI
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                _isVisible = value;
                NotifyOfPropertyChange(() => IsVisible);
            }
        }

        private bool _isResetOrPresetChange;
        public bool IsResetOrPresetChange
        {
            get { return _isResetOrPresetChange; }
            set { _isResetOrPresetChange = value; }
        }

        /// <summary>
        /// Initialize the option view model.
        /// </summary>
        /// <param name="optionModel"></param>
        /// <param name="events"></param>
        protected OptionViewModel(OptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
        {
            _optionPanelViewModel = optionPanelViewModel;
            // Stays true only while the constructor's RefreshValue runs, so SetValueInternal
            // stores the initial value without validating or publishing. It is reset to false
            // right after.
            _isInitialized = true;

            _optionModel = optionModel;

            // Back-link from the model. It is set before RefreshValue so that the model can reach
            // this view model during the first value refresh.
            optionModel.OptionViewModel = this;

            _events = events;
            if (_events != null)
            {
                _events.Subscribe(this);
            }
            RefreshValue(this);
            _isInitialized = false;

            _isVisible = true;
            CultureInfo = ApplicationProperties.CurrentCultureInfo;

            // Hooked after the initial refresh, so the constructor's own value assignment does not
            // trigger ValueChanged.
            _optionModel.NewValueChangedEvent += ValueChanged;
            HasSeparator = false;
        }

        private static void RefreshValue(OptionViewModel vm)
        {
            vm.RefreshValue();
        }

        /// <summary>
        /// Called when NewValue changed on the Option itself
        /// </summary>
        private void ValueChanged(object sender, ValueChangedEventArgs eventArgs)
        {
            // Aggregate settings skip this path. Their UI updates come through SetValueInternal
            // and the dependency messages instead.
            if (_optionModel.IsAggregateSetting)
                return;
            NotifyOfValueChanged();
            NotifyOfPropertyChange(() => ValueHasPendingChanges);
        }

        /// <summary>
        /// Picks the editor by the most specific model type first. Order matters wherever one model
        /// type derives from another: for example, if SharedFolderPathOptionModel were matched
        /// after FolderPathOptionModel, it would get the wrong editor. Any other model falls back
        /// to the plain base view model.
        /// </summary>
        public static OptionViewModel CreateOptionViewModel(OptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager = null)
        {
            var packing3Doption = optionModel as Packing3DContainersOptionModel;

            if (packing3Doption != null)
            {
                return new Packing3DContainersOptionViewModel(
                    packing3Doption, events, windowManager, optionPanelViewModel);
            }

            var materialOption = optionModel as MaterialsOptionModel;

            if (materialOption != null)
            {
                return new MaterialsOptionViewModel(materialOption, events, windowManager, optionPanelViewModel);
            }

            var standardViewsOption = optionModel as StandardViewsOptionModel;
            if (standardViewsOption != null)
            {
                return new StandardViewsOptionViewModel(standardViewsOption, events, windowManager, optionPanelViewModel);
            }

            var stampsOption = optionModel as StampsOptionModel;
            if (stampsOption != null)
            {
                return new StampsOptionViewModel(stampsOption, events, windowManager, optionPanelViewModel);
            }

            var valuesInReferenceSetOption = optionModel as PreferredReferenceSetOptionModel;
            if (valuesInReferenceSetOption != null)
            {
                return new PreferredReferenceSetOptionViewModel(valuesInReferenceSetOption, events, windowManager, optionPanelViewModel);
            }

            var sharedPathOption = optionModel as SharedFolderPathOptionModel;
            if (sharedPathOption != null)
            {
                return new SharedFolderPathOptionViewModel(sharedPathOption, events, windowManager, optionPanelViewModel);
            }

            var pathOption = optionModel as FolderPathOptionModel;
            if (pathOption != null)
            {
                return new FolderPathOptionViewModel(pathOption, events, windowManager, optionPanelViewModel);
            }

            var openPathOption = optionModel as OpenFilePathOptionModel;
            if (openPathOption != null)
            {
                return new OpenFilePathOptionViewModel(openPathOption, events, optionPanelViewModel);
            }

            var savePathOption = optionModel as SaveFilePathOptionModel;
            if (savePathOption != null)
            {
                return new SaveFilePathOptionViewModel(savePathOption, events, optionPanelViewModel);
            }

            var uriOption = optionModel as UriOptionModel;
            if (uriOption != null)
            {
                return new UriOptionViewModel(uriOption, events, optionPanelViewModel);
            }

            var stringOption = optionModel as StringOptionModel;

            if (stringOption != null)
            {
                return new StringOptionViewModel(stringOption, events, optionPanelViewModel);
            }

            var textFontAndColorOption = optionModel as TextFontAndColorOptionModel;
            if (textFontAndColorOption != null)
            {
                return new TextFontAndColorOptionViewModel(
                    textFontAndColorOption, events, optionPanelViewModel, windowManager, optionModel.ImportExportModel);
            }

            var backgroundColorOption = optionModel as BackgroundColorOptionModel;
            if (backgroundColorOption != null)
            {
                return new BackgroundColorOptionViewModel(backgroundColorOption, events, optionPanelViewModel, optionModel.ImportExportModel);
            }

            var backgroundColorNoGradientOption = optionModel as BackgroundColorNoGradientOptionModel;
            if (backgroundColorNoGradientOption != null)
            {
                return new BackgroundColorNoGradientOptionViewModel(backgroundColorNoGradientOption, events, optionPanelViewModel, optionModel.ImportExportModel);
            }

            var colorOption = optionModel as ColorOptionModel;
            if (colorOption != null)
            {
                return new ColorOptionViewModel(colorOption, events, optionPanelViewModel, optionModel.ImportExportModel);
            }

            var sizeOption = optionModel as SizeFOptionModel;
            if (sizeOption != null)
            {
                return new SizeFOptionViewModel(sizeOption, events, optionPanelViewModel);
            }

            var colorPaletteOption = optionModel as ColorPalettesOptionModel;
            if (colorPaletteOption != null)
            {
                return new ColorPalettesOptionViewModel(colorPaletteOption, events, optionPanelViewModel, windowManager);
            }

            var fontOption = optionModel as FontOptionModel;
            if (fontOption != null)
            {
                return new FontOptionViewModel(fontOption, events, optionPanelViewModel, windowManager);
            }

            var shortcutToolBarOption = optionModel as ShortcutToolBarOptionModel;
            if (shortcutToolBarOption != null)
            {
                return new ShortcutToolBarOptionViewModel(shortcutToolBarOption, events, windowManager, optionPanelViewModel);
            }

            var pmiAdvancedOption = optionModel as PMIAdvancedOptionModel;
            if (pmiAdvancedOption != null)
            {
                return new PMIAdvancedOptionViewModel(pmiAdvancedOption, events, optionPanelViewModel, windowManager);
            }

            // Enum models are narrowed by marker interface or concrete type before falling back to
            // the generic enum editor. A model that matches several checks gets the first one.
            var enumOption = optionModel as BaseEnumOptionModel;
            if (enumOption != null)
            {
                if (enumOption is IEnumRadioButtonsOptionModel)
                {
                    return new EnumRadioButtonsOptionViewModel(enumOption, events, optionPanelViewModel);
                }

                var checkboxListOption = enumOption as IEnumCheckboxListOptionModel;

                if (checkboxListOption != null)
                {
                    return new CheckboxListOptionViewModel(checkboxListOption, events, optionPanelViewModel);
                }

                if (enumOption is GraphicsSettingsPresetOptionModel)
                {
                    return new GraphicsSettingsPresetOptionViewModel(enumOption, events, optionPanelViewModel);
                }

                if (enumOption is PerformanceModeOptionModel)
                {
                    return new PerformanceModeOptionViewModel(enumOption, events, optionPanelViewModel);
                }

                if (enumOption is ImporterPerformancePresetOptionModel)
                {
                    return new ImporterPerformancePresetOptionViewModel(enumOption, events, optionPanelViewModel);
                }

                if (enumOption is TessellationAdvancedOptionModel)
                {
                    return new TessellationAdvancedOptionViewModel(enumOption, events, optionPanelViewModel, windowManager);
                }

                return new EnumOptionViewModel(enumOption, events, optionPanelViewModel);
            }

            var boolOption = optionModel as BoolOptionModel;
            if (boolOption != null)
            {
                return new BoolOptionViewModel(boolOption, events, optionPanelViewModel);
            }

            var integerOption = optionModel as IntegerOptionModel;
            if (integerOption != null)
            {
                return new IntegerOptionViewModel(integerOption, events, optionPanelViewModel);
            }

            var doubleOption = optionModel as DoubleOptionModel;
            if (doubleOption != null)
            {
                return new DoubleOptionViewModel(doubleOption, events, optionPanelViewModel);
            }

            return new OptionViewModel(optionModel, events, optionPanelViewModel);
        }

        /// <summary>
        /// Subscribes this option to the event aggregator.
        /// </summary>
        public void SubscribeToEvents()
        {
            // Subscribing again after Dispose re-registers with the event aggregator. Both calls
            // assume events was not null at construction.
            _events.Subscribe(this);
        }

        /// <summary>
        /// Unsubscribes this option from the event aggregator.
        /// </summary>
        public void Dispose()
        {
            _events.Unsubscribe(this);
        }

        /// <summary>
        /// Refreshes the ValueEdit and the stored value in the UI to reflect the difference between the Option value
        /// and the Option NewValue.
        /// </summary>
        public virtual void RefreshValue()
        {
            // Marks the assignment below as a reset, so UserChangedSetting publishes nothing while
            // ConfiguredValue and NewValue are synced to the stored value.
            IsResetOrPresetChange = true;
            ConfiguredValue = _optionModel.ConvertedValue;
            Value = ConfiguredValue;
            IsResetOrPresetChange = false;
            NotifyOfPropertyChange(() => IsLocked);
            NotifyOfPropertyChange(() => LockToolTip);
        }

        /// <summary>
        /// Applies the Value to the underlying option
        /// </summary>
        public virtual void ApplyValue()
        {
            // Nothing is written when the value is unchanged or has a validation error.
            if (!ValueHasPendingChanges)
            {
                return;
            }

            try
            {
                // Keeps the flag set through the Value assignment so that SetValueInternal does
                // not call OptionValueChanged for the apply itself. The finally block clears it
                // even if the model setter throws.
                _setValueFromApply = true;
                OptionModel.ConvertedValue = OptionModel.NewValue;

                ConfiguredValue = OptionModel.NewValue;

                Value = ConfiguredValue;
            }
            finally
            {
                _setValueFromApply = false;
            }
        }

        /// <summary>
        /// Set the groupname passed in.
        /// </summary>
        /// <param name="groupName">The name of the group.</param>
        public void SetGroupName(string groupName)
        {
            _groupName = groupName;
            IsFirstInGroup = true;
        }

        /// <summary>
        /// Get the group name.
        /// </summary>
        /// <returns>The group name.</returns>
        public string GetGroupName()
        {
            return _groupName;
        }

        /// <summary>
        /// Revert the option's new values back to the configured values. Used for binding.
        /// </summary>
        public void RevertNewValue()
        {
            // Returns early when there is nothing to revert, including when the current value has
            // an error.
            if (!ValueHasPendingChanges)
            {
                return;
            }

            // Marks the revert so that a resulting value change is not reported as a user setting
            // change.
            IsResetOrPresetChange = true;
            OptionModel.NewValue = ConfiguredValue;
            IsResetOrPresetChange = false;

            NotifyOfPropertyChange(() => IsLocked);
            NotifyOfPropertyChange(() => LockToolTip);
        }

        /// <summary>
        /// Opens a dialog box to view more details.
        /// </summary>      
        /// <remarks> this method does nothing when no dialog is available for this option</remarks>
        public virtual void ShowDialog() { }

        /// <summary>
        /// Anytime the value is changed, make sure the UI updates the Value properly
        /// </summary>
        public virtual void NotifyOfValueChanged()
        {
            NotifyOfPropertyChange(() => Value);
        }

        /// <summary>
        /// IDataErrorInfo Validation Method
        /// See: http://msdn.microsoft.com/en-us/library/system.componentmodel.idataerrorinfo.aspx 
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual string this[string propertyName]
        {
            get
            {
                return null;
            }
        }

        public virtual void Handle(DependentOptionValueHasPendingChangesMessage message)
        {
            // Reacts only to messages aimed at this view model's own model, refreshing the
            // bindings that depend on other options.
            if (message.OptionModel == OptionModel)
            {
                NotifyOfPropertyChange(() => Value);
                NotifyOfPropertyChange(() => IsEnabled);
                NotifyOfPropertyChange(() => ValueHasPendingChanges);
            }
        }

        /// <summary>
        /// Updates the culture and the localized texts when the language changes.
        /// </summary>
        public virtual void Handle(UpdateLanguageMessage message)
        {
            // Refreshes the culture first so that bindings re-read with DisplayName and
            // Description see the new culture.
            CultureInfo = ApplicationProperties.CurrentCultureInfo;
            NotifyOfPropertyChange(() => DisplayName);
            NotifyOfPropertyChange(() => Description);
            NotifyOfPropertyChange(() => GroupDisplayName);
        }

        private bool _setValueFromApply;

        /// <summary>
        /// Sets NewValue first, then validates and notifies only outside construction. While
        /// _isInitialized is true (inside the constructor's RefreshValue call) only the model value
        /// is stored, so no error, dependency message or panel callback fires before the view model
        /// is fully built.
        /// </summary>
        private void SetValueInternal(object value)
        {
            var previousNewValue = _optionModel.NewValue;

            //store out what the view model is telling us in case it is using ONLY a custom
            //converter/validator (not sufficient as it must implement equals properly)
            _optionModel.NewValue = value;

            if (!_isInitialized)
            {
                var validationError = GetValidationError(value);

                // Continues only if the model kept the value it was given. If the model's NewValue
                // setter converts or rejects the input, the value no longer equals what was
                // passed, and validation, error text and notifications are all skipped.
                if (Equals(_optionModel.NewValue, value))
                {
                    // Locks on this instance so that the error, dependency publishing and
                    // notifications of one set run as a unit against another set on the same
                    // object.
                    lock (this)
                    {
                        Error = validationError;

                        // Captured before any notification so that re-setting the same value does
                        // not republish dependencies, call OptionValueChanged or raise
                        // UserChangedSetting.
                        bool previousNewValueIsSame = Equals(previousNewValue, value);

                        // An aggregate bool publishes dependency messages for every option it
                        // affects, even when its own value is unchanged, because its state is
                        // derived from those options.
                        var optionModel = _optionModel as AggregateBoolOptionModel;
                        if (optionModel != null)
                        {
                            foreach (var option in optionModel.Options)
                            {
                                foreach (var dep in option.UpdateDependencies())
                                {
                                    _events.PublishOnUIThread(new DependentOptionValueHasPendingChangesMessage(dep));
                                }
                            }
                        }
                        else if (!previousNewValueIsSame)
                        {
                            foreach (var dep in _optionModel.UpdateDependencies())
                            {
                                _events.PublishOnUIThread(new DependentOptionValueHasPendingChangesMessage(dep));
                            }
                        }

                        if (_optionPanelViewModel != null)
                        {
                            _optionPanelViewModel.CheckForPendingChanges();
                        }

                        var isAggregateBoolOption = _optionModel is AggregateBoolOptionModel;

                        // Uses the non-short-circuit '|', so both operands are evaluated. Apply is
                        // excluded here because ApplyValue sets Value only to sync the stored
                        // value, and this is not a user edit the panel needs to react to.
                        if ((!previousNewValueIsSame | isAggregateBoolOption) && !_setValueFromApply)
                        {
                            //Update UI on Materials, StandardViews, Packing3DContainers, and ShortcutToolBar option
                            _optionPanelViewModel?.OptionValueChanged(this, value, previousNewValue);
                        }

                        NotifyOfValueChanged();

                        NotifyOfPropertyChange(() => IsLocked);
                        NotifyOfPropertyChange(() => IsLockVisible);

                        // Not gated by _setValueFromApply. During a reset or preset change,
                        // UserChangedSetting itself suppresses the message through
                        // IsResetOrPresetChange.
                        if (!previousNewValueIsSame | isAggregateBoolOption)
                        {
                            UserChangedSetting();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notify the application a user changed a setting.
        /// </summary>
        private void UserChangedSetting()
        {
            if (!IsResetOrPresetChange)
            {
                _events?.PublishOnUIThread(new UserChangedSettingMessage(this));
            }
        }

        /// <summary>
        /// Path options are checked here first. A path failure is returned before the model's own
        /// IsValid runs, and null means no error.
        /// </summary>
        protected virtual string GetValidationError(object value)
        {
            if (OptionModel is PathOptionModel)
            {
                var path = value as string;
                if (OptionModel is SaveFilePathOptionModel)
                {
                    // A save path is required, so empty or whitespace input is an error. Other
                    // path kinds treat an empty string as a valid value.
                    if (string.IsNullOrWhiteSpace(path))
                    {
                        return Application.Current.TryFindResource("RequiredPath").ToString();
                    }

                    //if it's a save path, validate that the directory can exist and that the filename doesn't have any illegal characters in it
                    string error;
                    if (!PathUtilities.IsValid(path, out error, null))
                    {
                        return error;
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(path))
                    {
                        // For Paths, don't validate a null path
                        return null;
                    }

                    if (OptionModel is OpenFilePathOptionModel)
                    {
                        // Open-file paths must point to an existing file. ZetaLongPaths is used so
                        // that paths beyond the classic length limit are checked too.
                        if (!ZlpIOHelper.FileExists(path))
                        {
                            return Application.Current.TryFindResource("FileInaccessible").ToString();
                        }
                    }
                    else if (OptionModel is FolderPathOptionModel folderPathOptionModel)
                    {
                        // Folder paths may hold several entries separated by ';'. A single-value
                        // option rejects more than one entry, and a trailing ';' also counts as
                        // two entries.
                        var paths = path.Split(';');

                        if (folderPathOptionModel.IsSingleValue)
                        {
                            if (paths.Length > 1)
                            {
                                return Application.Current.TryFindResource("OnlyOnePathAllowed").ToString();
                            }
                        }
                        
                        for (int i = 0; i < paths.Length; i++)
                        {
                            // Each entry is given a trailing separator before validation. The
                            // other entries are passed in the same form so the check can compare
                            // them against this one, for example to catch duplicates.
                            var localPath = DirectoryUtilities.GetPathEndingWithSeparatorChar(paths[i]);

							//If it's a folder path, make sure the folder exists
							string error;
                            if (!PathUtilities.IsValid(localPath, out error, paths.Where((s, j) => j != i).Select(DirectoryUtilities.GetPathEndingWithSeparatorChar)))
                            {
                                return error;
                            }
                        }
                    }
                }
            }

            //otherwise ask the option model itself
            if (!_optionModel.IsValid(out ErrorData errorData))
            {
                return errorData.Message;
            }

            return null;
        }
    }
}
