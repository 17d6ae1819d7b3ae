/*
 * Backs the standard-views option, holding a StandardViewsModel loaded from the shared settings
 * directory or from the local standard-views file. Shared views are marked read-only. While they
 * are in use, the dialog's edits are written to the dialog's chosen path instead of replacing the
 * held views. Local views are saved through the Views setter and loaded straight back from the
 * same file name. Save and load failures are reported in a message box built from localized
 * resource strings.
 */
using System;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Common.Properties;
using SpinFire.Common.ViewModels.StandardViews;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class StandardViewsOptionViewModel :
        OptionViewModel,
        IHandle<SharedSettingsChangedMessage>
    {
        private readonly IWindowManager _windowManager;
        private StandardViewsModel _views;
        private bool _sharedSettingsDefined;

        /// <summary>
        /// With shared views, editing also needs shared settings to be available and the process to
        /// be elevated. Otherwise the option model's enabled state decides.
        /// </summary>
        public bool IsEnabled => _sharedSettingsDefined
            ? ApplicationProperties.IsSharedSettingsAvailable && UACUtilities.IsProcessElevated
            : OptionModel.IsEnabled;

        public override OptionType OptionViewModelType => OptionType.StandardViews;

        public StandardViewsModel Views
        {
            get => _views;
            set
            {
                // Starts null and is passed by reference to both Save and Load, so whatever name
                // Save leaves in it is the file Load reads and the name shown in error messages.
                string fileName = null;

                // A failed save is reported but does not stop the reload, so _views then holds
                // whatever Load returns.
                if (!StandardViewsUtilities.Save(value, "Version", ApplicationProperties.StringVersion, ref fileName,
                    out ErrorData error))
                {
                    error = new ErrorData(
                        string.Format(Application.Current.TryFindResource("FailedToSaveFile").ToString(),
                            fileName),
                        string.Empty);
                    MessageBox.Show(error);
                }

                if (!StandardViewsUtilities.Load(ref fileName, out _views, out error))
                {
                    var errorText = string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(),
                        fileName);
                    // When the error has no details, the generic open-failure text is replaced by
                    // the error's message plus a hint about a wrong format or missing data.
                    if (string.IsNullOrEmpty(error.Details))
                    {
                        errorText = string.Format("{0}{1}{2}",
                            error.Message,
                            Environment.NewLine,
                            Application.Current.TryFindResource("WrongFileFormatOrMissingData"));
                    }

                    error = new ErrorData(errorText, string.Empty);
                    MessageBox.Show(error);
                }

                NotifyOfPropertyChange(() => Views);
            }
        }

        private void SetStandardViewsFromFile()
        {
            _sharedSettingsDefined = false;

            // Shared views are tried only when shared settings are available and a directory path
            // is set. A null result falls through to the local file.
            if (ApplicationProperties.IsSharedSettingsAvailable &&
                !string.IsNullOrEmpty(SharedSettings.Default.SharedSettingsDirectoryPath))
            {
                var standardViewsModel =
                    StandardViewsUtilities.FindLoadStandardViews(
                        SharedSettings.Default.SharedSettingsDirectoryPath);

                if (standardViewsModel != null)
                {
                    _sharedSettingsDefined = true;
                    // Each item from the shared location is flagged read-only.
                    foreach (var standardViewItemModel in standardViewsModel.StandardViewItemModels)
                    {
                        standardViewItemModel.IsReadOnly = true;
                    }

                    _views = standardViewsModel;
                    // Returns early so the local file is not loaded over the shared views.
                    return;
                }
            }
            string fileName = null;
            if (!StandardViewsUtilities.Load(ref fileName, out _views, out ErrorData error))
            {
                var errorText = string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(),
                    fileName);
                if (string.IsNullOrEmpty(error.Details))
                {
                    errorText = string.Format("{0}{1}{2}",
                        error.Message,
                        Environment.NewLine,
                        Application.Current.TryFindResource("WrongFileFormatOrMissingData"));
                }

                error = new ErrorData(errorText, string.Empty);
                MessageBox.Show(error);
            }
        }

        public void Handle(SharedSettingsChangedMessage message) => SetStandardViewsFromFile();

        public void SetStandardViews()
        {
            var standardViewsVM = new StandardViewsViewModel(_windowManager, _views);
            _windowManager.ShowDialog(standardViewsVM);

            // A cancelled dialog discards its edits.
            if (standardViewsVM.IsCancel)
            {
                return;
            }

            // With shared views, only the file is written, to the dialog's path; _views itself is
            // left unchanged.
            if (_sharedSettingsDefined)
            {
                var fileName = standardViewsVM.PathToStandardViewsFile;
                if (!StandardViewsUtilities.Save(standardViewsVM.StandardViewsModel, "Version",
                    ApplicationProperties.StringVersion, ref fileName, out ErrorData error))
                {
                    error = new ErrorData(
                        string.Format(Application.Current.TryFindResource("FailedToSaveFile")
                            .ToString(), fileName), string.Empty);
                    MessageBox.Show(error);
                    return;
                }
            }
            else
            {
                Views = standardViewsVM.StandardViewsModel;

                // An empty result is replaced by the default views, which also pass through the
                // setter and so are saved and reloaded.
                if (!_views.StandardViewItemModels.Any())
                {
                    Views = StandardViewsUtilities.GetDefaultStandardViews();
                }
            }
        }

        public StandardViewsOptionViewModel(StandardViewsOptionModel standardViewsOptionModel,
            IEventAggregator events,
            IWindowManager windowManager,
            IOptionPanelViewModel optionPanelViewModel)
            : base(standardViewsOptionModel, events, optionPanelViewModel)
        {
            // Loads the views during construction so Views is populated before the dialog can be
            // opened.
            _windowManager = windowManager;
            SetStandardViewsFromFile();
        }
    }
}
