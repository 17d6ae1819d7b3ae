/*
 * Keeps the list of materials and the selected material for a materials option, with the selection
 * stored as the option's string Value plus a separate material key. At construction, and again on
 * a SharedSettingsChangedMessage, the list is loaded from the shared settings directory when that
 * is available, otherwise from a local file. The selection is then taken from
 * Viewer3DSettings.Default.SelectedMaterial, or falls back to the last material. Assigning
 * Materials saves the new list before storing and sorting it. On a language change, names are
 * retranslated from resources by key, and the selection is found again by that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

using Caliburn.Micro;

using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Diagnostics;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.UI.Graphics.ViewModels
{
    /// <summary>
    /// Class that defines a view model for the <see cref="OptionModel" />.
    /// </summary>
    public class MaterialsOptionViewModel : OptionViewModel, IHandle<SharedSettingsChangedMessage>
    {
        /// <summary>
        /// Used only by SetMaterials to show the materials dialog.
        /// </summary>
        private readonly IWindowManager _windowManager;
        #region Properties Used in View
        /// <summary>
        /// Gets a <see cref="OptionType" /> representing the view model type.
        /// </summary>
        public override OptionType OptionViewModelType
        {
            get { return OptionType.Materials; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the define button is enabled
        /// </summary>
        public bool IsDefineEnabled
        {
            get
            {
                // When the list came from shared settings, defining materials needs shared
                // settings to be available and the process to be elevated; otherwise it follows
                // the option model's own enabled state.
                return _isMaterialInSharedSettings
                    ? ApplicationProperties.IsSharedSettingsAvailable && UACUtilities.IsProcessElevated
                    : OptionModel.IsEnabled;
            }
        }

        /// <summary>
        /// Gets or sets the value of this <see cref="OptionViewModel" />.
        /// </summary>
        public override object Value
        {
            get
            {
                return (string)base.Value;
            }
            set
            {
                base.Value = value;

                string selectedMaterialName = (string)value;

                // The key is only updated when the name matches a listed material, so an unknown
                // name leaves the previous key in place.
                if (Materials != null && Materials.Any(m => (m.Name == selectedMaterialName)))
                {
                    _selectedMaterialKey = Materials.FirstOrDefault(m => (m.Name == selectedMaterialName))?.Key;
                }

                // The pending-changes flag compares this value with the configured value, so it
                // must be re-raised whenever the value changes.
                NotifyOfPropertyChange(() => MaterialsListHasPendingChanges);
            }
        }

        /// <summary>
        /// Gets or sets the selected material view model in the list.
        /// </summary>
        public MaterialViewModel SelectedMaterial
        {
            get
            {
                // Falls back to the last material when no name matches; for example, with the list
                // [A, B, C] and the name "Z", C is returned.
                return Materials.FirstOrDefault(m => m.Name == SelectedMaterialName) ?? Materials.LastOrDefault();
            }
            set
            {
                if (value != null)
                {
                    SelectedMaterialName = value.Name;
                    _selectedMaterialKey = value.Key;
                }
                else
                {
                    // A null assignment restores the persisted setting's material if it is listed,
                    // otherwise the last one; with the list [A, B, C], setting "B" selects B and
                    // setting "Z" selects C.
                    if (Materials.Select(m => m.Name).Contains(Viewer3DSettings.Default.SelectedMaterial))
                    {
                        MaterialViewModel viewModel = Materials.First(m => m.Name == Viewer3DSettings.Default.SelectedMaterial);
                        SelectedMaterialName = viewModel.Name;
                        _selectedMaterialKey = viewModel.Key;
                    }
                    else
                    {
                        if (!Materials.Any())
                        {
                            // An empty list is replaced with the defaults through the field, so
                            // the setter's save step is skipped and Last() has something to
                            // return.
                            this._materials = MaterialUtilities.GetDefaultMaterials();
                        }
                        MaterialViewModel viewModel = Materials.Last();
                        SelectedMaterialName = viewModel.Name;
                        _selectedMaterialKey = viewModel.Key;
                    }
                }

                // SelectedMaterial is read again after the name was set, so Select receives the
                // material that the new name resolves to.
                SelectedMaterial?.Select(Materials);
                NotifyOfPropertyChange(() => SelectedMaterial);
                NotifyOfPropertyChange(() => SelectedMaterialName);
            }
        }

        /// <summary>
        /// Gets a value that indicates whether there are pending changes to the material list
        /// </summary>
        public bool MaterialsListHasPendingChanges
        {
            // For example, with configured "Steel" and selected "Gold" this returns true until the
            // configured value is updated.
            get { return SelectedMaterialName != configuredMaterialName; }
        }

        /// <summary>
        /// Gets or sets the list of materials view model.
        /// </summary>
        public List<MaterialViewModel> Materials
        {
            get { return _materials; }
            set
            {
                string fileName = null;
                // fileName is filled in by Save, so the error text can name the file; a failed
                // save only shows a message and does not stop the assignment.
                if (!MaterialUtilities.Save(value, ref fileName, out ErrorData error))
                {
                    string message = string.Format(Application.Current.TryFindResource("FailedToSaveFile").ToString(), fileName);
                    error = new ErrorData(message, "");
                    MessageBox.Show(error);
                }
                _materials = value;
                // Sorts the assigned list in place, so the caller's list object is reordered as
                // well.
                MaterialUtilities.SortMaterialListWithoutDefault(_materials);

                NotifyOfPropertyChange(() => SelectedMaterial);
                NotifyOfPropertyChange(() => Materials);
            }
        }

        /// <summary>
        /// Gets or sets the selected material name.
        /// </summary>
        public string SelectedMaterialName
        {
            get { return (string)Value; }
            set
            {
                Value = value;
                NotifyOfPropertyChange(() => SelectedMaterialName);
            }
        }

        private string configuredMaterialName => (string)ConfiguredValue;
        #endregion

        private List<MaterialViewModel> _materials;

        /// <summary>
        /// Set by LoadDefaultMaterials and read by IsDefineEnabled to choose the enable rule.
        /// </summary>
        private bool _isMaterialInSharedSettings = false;

        /// <summary>
        /// Kept alongside the name because EnsureTranslations rewrites names while keys stay fixed,
        /// so the selection can be found again after a language change.
        /// </summary>
        private string _selectedMaterialKey;

        private void LoadMaterials(BindableCollection<MaterialViewModel> materialViewModels)
        {
            // Goes through the Materials setter, so the dialog's list is saved; if it is empty,
            // the defaults are assigned and saved in turn.
            Materials = materialViewModels.ToList();

            if (!Materials.Any())
            {
                Materials = MaterialUtilities.GetDefaultMaterials();
            }

            if (Materials.Any(m => m.Name.Equals(SelectedMaterialName)))
            {
                SelectedMaterial = Materials.FirstOrDefault(m => m.Name == SelectedMaterialName);
            }
            else
            {
                // The previous selection is gone, so the last material is chosen, the value is
                // refreshed, and a RefreshSettingsMessage is published for other listeners.
                SelectedMaterial = Materials.LastOrDefault();
                RefreshValue();
                _events.PublishOnUIThread(new RefreshSettingsMessage(this, Viewer3DSettings.Default));
            }

            NotifyOfPropertyChange(() => Materials);
        }

        private static void UpdateSelectedMaterial(MaterialsOptionViewModel materialOptionViewModel)
        {
            // Prefers the persisted setting; if that name is missing, selects the last material
            // and writes its name back to the setting. With an empty list neither branch runs and
            // only RefreshValue is called.
            if (materialOptionViewModel.Materials.Select(m => m.Name).Contains(Viewer3DSettings.Default.SelectedMaterial))
            {
                materialOptionViewModel.SelectedMaterial = materialOptionViewModel.Materials.First(m => m.Name == Viewer3DSettings.Default.SelectedMaterial);
            }
            else if (materialOptionViewModel.Materials.Count > 0)
            {
                materialOptionViewModel.SelectedMaterial = materialOptionViewModel.Materials.Last();
                // Save material configuration in case the selected material was no longer present
                Viewer3DSettings.Default.SelectedMaterial = materialOptionViewModel.SelectedMaterialName;
            }
            materialOptionViewModel.RefreshValue();
        }

        private void LoadDefaultMaterials()
        {
            // Reset before each load so that a later local-file load does not keep the
            // shared-settings rule for IsDefineEnabled.
            _isMaterialInSharedSettings = false;
            string fileName;
            if (ApplicationProperties.IsSharedSettingsAvailable && !string.IsNullOrEmpty(SharedSettings.Default.SharedSettingsDirectoryPath))
            {
                // A non-null result from the shared directory wins and returns early; it is stored
                // in the field directly, so it is not saved again.
                List<MaterialViewModel> materials = MaterialUtilities.FindLoadMaterials(SharedSettings.Default.SharedSettingsDirectoryPath);
                if (materials != null)
                {
                    _isMaterialInSharedSettings = true;
                    _materials = materials;
                    return;
                }
            }

            fileName = null;
            // Load fills _materials through its out parameter even on failure; the defaults are
            // only reset and used if the user answers Yes.
            if (!MaterialUtilities.Load(ref fileName, out _materials, out ErrorData error))
            {
                string message = string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(), fileName);
                if (string.IsNullOrEmpty(error.Details))
                {
                    // With no error details, the generic open-failure text is replaced by the
                    // error message plus a wrong-format hint.
                    message = string.Format("{0}{1}{2}", error.Message, Environment.NewLine, Application.Current.TryFindResource("WrongFileFormatOrMissingData"));
                }
                if (MessageBox.ShowXmlNotLoaded(Application.Current.TryFindResource("Materials").ToString(), fileName, message) == MessageBoxResult.Yes)
                {
                    MaterialUtilities.ResetDefaults(out ErrorData e);
                    _materials = MaterialUtilities.GetDefaultMaterials();
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialsOptionViewModel" /> class.
        /// </summary>
        /// <param name="materialsOptionModel">The <see cref="MaterialsOptionModel" /> option model.</param>
        /// <param name="events">The <see cref="IEventAggregator" />.</param>
        /// <param name="windowManager">The <see cref="IWindowManager"/>.</param>
        /// <param name="optionPanelViewModel">The parent option panel view model.</param>
        public MaterialsOptionViewModel(MaterialsOptionModel materialsOptionModel, IEventAggregator events,
                IWindowManager windowManager, IOptionPanelViewModel optionPanelViewModel)
            : base(materialsOptionModel, events, optionPanelViewModel)
        {
            _windowManager = windowManager;
            // Loading must come first because UpdateSelectedMaterial reads Materials.
            LoadDefaultMaterials();
            UpdateSelectedMaterial(this);
        }

        /// <summary>
        /// Updates the original value based on the view model state to reflect pending changes.
        /// </summary>
        public override void RefreshValue()
        {
            // A converted value that names no listed material is replaced by the last material's
            // name, or null for an empty list; for example, [A, B] with "C" becomes "B".
            if (_materials != null && !_materials.Any((m) => m.Name.Equals(OptionModel.ConvertedValue)))
            {
                OptionModel.ConvertedValue = _materials.LastOrDefault()?.Name;
            }
            base.RefreshValue();
        }

        public void Handle(SharedSettingsChangedMessage message)
        {
            LoadDefaultMaterials();
            UpdateSelectedMaterial(this);
        }

        public override void Handle(UpdateLanguageMessage message)
        {
            // Names are retranslated first, so the lookup by key yields the material under its
            // new-language name, and ConvertedValue is then set to that name. An unmatched key
            // gives null, which sends the SelectedMaterial setter down its fallback path.
            EnsureTranslations();
            MaterialViewModel viewModel = Materials.FirstOrDefault(m => m.Key == _selectedMaterialKey);
            SelectedMaterial = viewModel;
            OptionModel.ConvertedValue = viewModel?.Name;
            base.RefreshValue();
            NotifyOfPropertyChange(() => SelectedMaterialName);
            NotifyOfPropertyChange(() => MaterialsListHasPendingChanges);
            NotifyOfPropertyChange(() => SelectedMaterial);
            base.Handle(message);
        }

        public void EnsureTranslations()
        {
            foreach (MaterialViewModel material in _materials)
            {
                // Looks up a resource by the material key and keeps the current name when no
                // resource exists.
                material.Name = Application.Current.TryFindResource(material.Key)?.ToString() ?? material.Name;
            }
            MaterialUtilities.SortMaterialListWithoutDefault(_materials);
        }

        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();
            NotifyOfPropertyChange(() => SelectedMaterial);
        }

        public void SetMaterials()
        {
            MaterialsDialogViewModel materialsDialogViewModel = new MaterialsDialogViewModel(_materials);
            // The new list is taken when the dialog returns true, or when its IsCancel flag is
            // false.
            if (_windowManager.ShowDialog(materialsDialogViewModel).GetValueOrDefault() || !materialsDialogViewModel.IsCancel)
            {
                // The persisted name is read before LoadMaterials, which can pick the last
                // material and publish a refresh, so the earlier choice can be restored
                // afterwards.
                string selectedMaterial = Viewer3DSettings.Default.SelectedMaterial;
                LoadMaterials(materialsDialogViewModel.MaterialViewModels);
                SelectedMaterialName = selectedMaterial;
                UpdateSelectedMaterial(this);
                // The key is synced from the final selection so that later language changes find
                // the same material.
                _selectedMaterialKey = SelectedMaterial.Key;
            }
        }
    }
}
