/*
 * Packing container option whose value is the selected container's name, backed by a list of
 * containers loaded from a shared settings directory when one supplies them, otherwise from a
 * local file. The constructor and shared-settings messages run LoadPackingContainers, which fills
 * _containers and picks a default through LoadDefaultContainer. Edits made in the dialog flow
 * through UpdatePackingContainers into the Containers setter, which saves the list and reloads it
 * from disk. Selection is kept by name in Value, and RefreshValue resets a name that no longer
 * matches any container to the last one in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Diagnostics;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using Application = System.Windows.Application;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class Packing3DContainersOptionViewModel : OptionViewModel,
        IHandle<SharedSettingsChangedMessage>
    {
        #region Fields

        private readonly IWindowManager _windowManager;
        private BindableCollection<Packing3DContainerViewModel> _containers;

        /// <summary>
        /// Holds if the Packing3DContainer option is forced by Shared Settings
        /// </summary>
        private bool _isForcedBySharedSettings;

        #endregion

        #region Properties

        public override OptionType OptionViewModelType
        {
            get { return OptionType.Packing3DContainer; }
        }

        public bool IsDefineEnabled
        {
            get
            {
                // When not forced, this follows the model's enabled flag; when shared settings
                // supplied the list, defining containers needs shared settings available and an
                // elevated process.
                return (_isForcedBySharedSettings == false) ? OptionModel.IsEnabled :
                    ApplicationProperties.IsSharedSettingsAvailable && UACUtilities.IsProcessElevated;
            }
        }

        public override object Value
        {
            get { return (string)base.Value; }
            set
            {
                base.Value = value;
                // The pending-changes flag compares Value with ConfiguredValue, so each Value
                // change re-raises it.
                NotifyOfPropertyChange(() => Packing3DContainersHasPendingChanges);
            }
        }

        public override void ApplyValue()
        {
            if (ValueHasPendingChanges)
            {
                // Surrounding whitespace is trimmed, so " Box " is stored as "Box".
                var newValue = (OptionModel.NewValue as string)?.Trim();

                // Save data to model
                OptionModel.ConvertedValue = newValue;
                ConfiguredValue = newValue;
                // Value takes the configured name last so the view shows what was saved.
                Value = ConfiguredValue;
            }
        }

        public Packing3DContainerViewModel SelectedContainer
        {
            get
            {
                if (_containers.Any(c => c.Name == SelectedContainerName))
                {
                    return _containers.First(c => c.Name == SelectedContainerName);
                }

                // When no container matches the stored name, the last container is returned.
                return _containers.Last();
            }

            set
            {
                if (value != null)
                {
                    SelectedContainerName = value.Name;
                }
                else if (_containers.Select(c => c.Name).Contains(Viewer3DSettings.Default.Selected3DPackingContainer))
                {
                    SelectedContainerName = Containers.First(c => c.Name == Viewer3DSettings.Default.Selected3DPackingContainer).Name;
                }
                else
                {
                    if (_containers.Any() == false)
                    {
                        // An empty list is replaced with the default containers so the last-entry
                        // fallback has something to pick.
                        _containers = Packing3DContainerUtilities.GetDefaultPacking3DContainers();
                    }

                    SelectedContainerName = _containers.Last().Name;
                }

                // Passes the collection to the resolved container's Select.
                SelectedContainer?.Select(_containers);
                NotifyOfPropertyChange(() => SelectedContainer);
                NotifyOfPropertyChange(() => SelectedContainerName);
            }
        }

        public string SelectedContainerName
        {
            get { return (string)Value; }
            set
            {
                // Assigning the same name returns early and raises no notifications.
                if (value == SelectedContainerName)
                {
                    return;
                }

                Value = value;
                NotifyOfPropertyChange(() => SelectedContainerName);
            }
        }

        private string PreviousSelectedContainerName
        {
            get { return (string)ConfiguredValue; }
        }

        public bool Packing3DContainersHasPendingChanges
        {
            get
            {
                return (SelectedContainerName != PreviousSelectedContainerName);
            }
        }

        public BindableCollection<Packing3DContainerViewModel> Containers
        {
            get
            {
                return _containers;
            }
            set
            {
                // filePath starts null and is passed by ref, so Save can report the path used, and
                // the error message and the later Load use it.
                var filePath = (string)null;

                if (Packing3DContainerUtilities.Save(ref filePath, value, out var result) == false)
                {
                    var errorMsg =
                        string.Format(Application.Current.TryFindResource("FailedToSaveFile").ToString(), filePath);
                    result = new ErrorData(errorMsg);

                    MessageBox.Show(result);
                }

                // The list is read back after saving, so _containers holds what the file holds; if
                // loading fails, _containers keeps its previous contents.
                if (Packing3DContainerUtilities.Load(ref filePath, out var containers, out result) == false)
                {
                    var errorMsg =
                        string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(), filePath);

                    // With no details in the result, the message becomes the result's own message
                    // plus the wrong-format text in place of the generic open-failure text.
                    if (string.IsNullOrEmpty(result.Details))
                    {
                        errorMsg = $"{result.Message}{Environment.NewLine}{Application.Current.TryFindResource("WrongFileFormatOrMissingData")}";
                    }

                    result = new ErrorData(errorMsg);

                    MessageBox.Show(result);
                }
                else
                {
                    _containers = new BindableCollection<Packing3DContainerViewModel>(containers);
                }

                NotifyOfPropertyChange(() => SelectedContainer);
                NotifyOfPropertyChange(() => SelectedContainerName);
                NotifyOfPropertyChange(() => Containers);
            }
        }

        #endregion

        #region Constructor

        public Packing3DContainersOptionViewModel(
            Packing3DContainersOptionModel containersOptionModel,
            IEventAggregator events,
            IWindowManager windowManager,
            IOptionPanelViewModel optionPanelViewModel)
            : base(containersOptionModel, events, optionPanelViewModel)
        {
            // Loading runs at construction, so containers and a default selection exist once the
            // view model is built.
            _windowManager = windowManager;

            LoadPackingContainers();
        }

        #endregion

        #region Methods

        public void SetContainers()
        {
            var viewModel = new Packing3DContainersDialogViewModel(_containers);
            // The update runs when the dialog returns true or when the dialog view model is not
            // marked cancelled.
            if (_windowManager.ShowDialog(viewModel) == true || viewModel.IsCancel == false)
            {
                UpdatePackingContainers(viewModel.Packing3DContainerViewModels);
            }
        }

        public void Handle(SharedSettingsChangedMessage message)
        {
            // Shared settings may now supply a different list, so containers and the default
            // selection are reloaded.
            LoadPackingContainers();
        }

        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();

            // Both selection properties derive from Value, so they are re-raised alongside it.
            NotifyOfPropertyChange(() => SelectedContainer);
            NotifyOfPropertyChange(() => SelectedContainerName);
        }

        public override void RefreshValue()
        {
            if (_containers != null)
            {
                // Check if the preset actually exists in the collection.
                if (!_containers.Any(container => container.Name.Equals(OptionModel.ConvertedValue)))
                {
                    OptionModel.ConvertedValue = _containers.LastOrDefault()?.Name;
                }
            }

            base.RefreshValue();
        }

        private void UpdatePackingContainers(BindableCollection<Packing3DContainerViewModel> value)
        {
            // Going through the setter saves and reloads the list, so _containers reflects the
            // file afterwards.
            Containers = value;

            if (_containers.Any() == false)
            {
                // An empty list is replaced with the defaults, which the setter also saves.
                Containers = Packing3DContainerUtilities.GetDefaultPacking3DContainers();
            }

            // A selection that still exists is kept; otherwise the last container is chosen and
            // the viewport is told to refresh.
            if (_containers.Any(c => c.Name == SelectedContainerName))
            {
                SelectedContainer = _containers.FirstOrDefault(c => c.Name == SelectedContainerName);
            }
            else
            {
                SelectedContainer = _containers.LastOrDefault();

                RefreshValue();

                // Refresh 3D viewport
                _events.PublishOnUIThread(
                    new RefreshSettingsMessage(this, Viewer3DSettings.Default));
            }

            NotifyOfPropertyChange(() => Containers);
        }

        /// <summary>
        /// Prefers the container named in Viewer3DSettings; otherwise takes the last container and
        /// writes its name back to that setting. An empty list changes no selection, and the value
        /// is refreshed in every case.
        /// </summary>
        private static void LoadDefaultContainer(Packing3DContainersOptionViewModel containersOptionViewModel)
        {
            if (containersOptionViewModel._containers.Select(c => c.Name).Contains(Viewer3DSettings.Default.Selected3DPackingContainer))
            {
                containersOptionViewModel.SelectedContainer = containersOptionViewModel._containers.First(c => c.Name == Viewer3DSettings.Default.Selected3DPackingContainer);
            }
            else if (containersOptionViewModel._containers.Count > 0)
            {
                containersOptionViewModel.SelectedContainer = containersOptionViewModel._containers.LastOrDefault();
                Viewer3DSettings.Default.Selected3DPackingContainer = containersOptionViewModel.SelectedContainerName;
            }

            containersOptionViewModel.RefreshValue();
        }

        private void LoadPackingContainers()
        {
            var containers = (List<Packing3DContainerViewModel>)null;
            var filePath = (string)null;

            // Reset first so a reload without shared settings is not left marked as forced.
            _isForcedBySharedSettings = false;

            if (ApplicationProperties.IsSharedSettingsAvailable &&
                string.IsNullOrEmpty(SharedSettings.Default.SharedSettingsDirectoryPath) == false)
            {
                // A true result both supplies the list and marks the option as forced by shared
                // settings.
                _isForcedBySharedSettings = Packing3DContainerUtilities.FindLoadPacking3DContainers(
                    SharedSettings.Default.SharedSettingsDirectoryPath, out containers);
            }

            // The local file is read only when shared settings did not supply containers.
            if (_isForcedBySharedSettings == false)
            {
                if (Packing3DContainerUtilities.Load(ref filePath, out containers, out var result) == false)
                {
                    var errorMsg =
                        string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(), filePath);

                    if (string.IsNullOrEmpty(result.Details))
                    {
                        errorMsg = $"{result.Message}{Environment.NewLine}{Application.Current.TryFindResource("WrongFileFormatOrMissingData")}";
                    }

                    result = new ErrorData(errorMsg);

                    // The message box is marshalled onto the UI thread, since this runs from the
                    // constructor and from message handling.
                    Execute.OnUIThread(() => MessageBox.Show(result));
                }
            }

            _containers = new BindableCollection<Packing3DContainerViewModel>(containers);
            LoadDefaultContainer(this);
        }

        #endregion
    }
}
