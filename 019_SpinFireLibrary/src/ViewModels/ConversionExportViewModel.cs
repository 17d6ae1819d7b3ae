/*
 * Wraps one ExportModel as a checkable entry in a conversion list. IsChecked is backed by the
 * model's IsConversionEnabled but only reads true while IsValidFormat holds, and IsValidFormat
 * starts from a licence check made once in the constructor. Each option change goes to the base
 * handler first and is then raised again as SettingChanged carrying the option model, which
 * BatchConvertViewModel uses to copy values across exports.
 */
using System;
using Caliburn.Micro;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models.Export;
using SpinFire.Library.Models;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.Library.ViewModels
{
    public class ConversionExportViewModel : ExportModelViewModel
    {
        private bool _isExpanded;
        private bool _isValidFormat;
        private readonly bool _isLicensed;
        private bool? _overwriteExistingFile;
        public event EventHandler IsCheckedChanged;
        public event EventHandler<OptionValueChangedEventArgs> SettingChanged;

        public string SaveFilePath => _exportModel.SaveFilePath;
        public string ExportModelDisplayName => _exportModel.DisplayName;

        public bool IsChecked
        {
            // An enabled export still reads unchecked when its format is not valid.
            get => _exportModel.IsConversionEnabled && IsValidFormat;

            set
            {
                // The setter compares with the model flag, not the getter. So writing false to an
                // enabled export with an invalid format still disables it and raises both events.
                if (_exportModel.IsConversionEnabled == value)
                    return;

                _exportModel.IsConversionEnabled = value;
                IsCheckedChanged?.Invoke(this, new EventArgs());
                NotifyOfPropertyChange(() => IsChecked);
            }
        }

        public bool IsLicensed => _isLicensed;

        public bool IsValidFormat
        {
            get => _isValidFormat;
            set
            {
                if (_isValidFormat == value)
                    return;

                _isValidFormat = value;
                NotifyOfPropertyChange(() => IsValidFormat);
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
                NotifyOfPropertyChange(() => IsExpanded);
            }
        }

        public ExportModel ExportModel => _exportModel;

        /// <summary>
        /// A plain stored value with no change notification; null is allowed.
        /// </summary>
        public bool? OverwriteExistingFile
        {
            get => _overwriteExistingFile;
            set => _overwriteExistingFile = value;
        }

        /// <summary>
        /// IsChecked reads the model directly, so it is announced again after the base reset.
        /// </summary>
        public override void ResetToDefault()
        {
            base.ResetToDefault();
            NotifyOfPropertyChange(() => IsChecked);
        }

        /// <summary>
        /// The base handler runs before SettingChanged is raised, so listeners see the option after
        /// the base has handled it.
        /// </summary>
        public override void OptionValueChanged(OptionViewModel optionViewModel, object newValue, object oldValue)
        {
            base.OptionValueChanged(optionViewModel, newValue, oldValue);
            SettingChanged?.Invoke(this, new OptionValueChangedEventArgs(optionViewModel.OptionModel, newValue, oldValue));
        }

        public ConversionExportViewModel(IWindowManager windowManager, IEventAggregator events, ExportModel exportModel)
            : base(windowManager, events, exportModel, false)
        {
            // An unlicensed export starts with IsValidFormat false and so reads unchecked.
            _isLicensed = ConversionModel.ConversionLicensed(exportModel);
            IsValidFormat = IsLicensed;
        }
    }
}
