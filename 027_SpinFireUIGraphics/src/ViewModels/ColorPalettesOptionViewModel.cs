/*
 * Presents a choice of named color palettes for either the 2D or the 3D viewer, and the option's
 * Value holds the selected palette's name. The constructor picks the palette type from the
 * settings class. It then loads the list, either from a shared-settings import folder or from
 * locally exported palettes, and restores the selection saved in the viewer settings. Edits made
 * in the dialog or sent by an apply message are trimmed, exported and rebuilt into a list that
 * starts with a "None" entry. A shared-settings change, or an update message from another
 * instance, reloads the list and selects again.
 */
#nullable enable
using Caliburn.Micro;

using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.ColorPicker;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Options;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class ColorPalettesOptionViewModel : OptionViewModel
        , IHandle<SharedSettingsChangedMessage>
        , IHandle<ColorPalettesUpdatedMessage>
        , IHandle<ColorPalettesApplyMessage>
    {
        /// <summary>
        /// Used only by SetPalettes() to show the palette editing dialog modally.
        /// </summary>
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// Backing list for Palettes; it stays null until the constructor's LoadPalettes call, and
        /// every selection lookup after that relies on it.
        /// </summary>
        private List<ColorPaletteViewModel>? _colorPalettes;
        /// <summary>
        /// True when the palettes came from the shared-settings import folder; in that case
        /// SetPalettes(list) exports but leaves the shown list unchanged, and IsDefineEnabled needs
        /// an elevated process.
        /// </summary>
        private bool _isImportSet;

        public ColorUtilities.ColorPaletteType ColorPalettesType { get; private set; }

        public bool IsDefineEnabled
        {
            get
            {
                // With imported palettes, defining palettes requires shared settings plus an
                // elevated process, whatever the option's own enabled flag says.
                if (_isImportSet)
                {
                    return ApplicationProperties.IsSharedSettingsAvailable && UACUtilities.IsProcessElevated;
                }

                return OptionModel.IsEnabled;
            }
        }

        public override OptionType OptionViewModelType => OptionType.ColorPalettes;

        public override object? Value
        {
            // The option value is the selected palette's name, so it is cast to string.
            get => (string?)base.Value;
            set
            {
                base.Value = value;
                // Any new name may now differ from the configured one, so the pending-changes flag
                // is raised again.
                NotifyOfPropertyChange(() => PaletteIndexHasPendingChanges);
            }
        }

        public ColorPaletteViewModel SelectedPalette
        {
            get
            {
                // A name that matches no palette falls back to the last palette; on an empty list
                // the result is null.
                if (_colorPalettes.Any(x => x.PaletteName == SelectedPaletteName))
                {
                    return _colorPalettes.Find(x => x.PaletteName == SelectedPaletteName)!;
                }

                return _colorPalettes.LastOrDefault()!;
            }
            set
            {
                // A non-null palette only records its name, while null means the selection is
                // restored from the viewer settings.
                if (value is not null)
                {
                    SelectedPaletteName = value.PaletteName;
                }
                else
                {
                    string paletteOption = ColorPalettesType == ColorUtilities.ColorPaletteType.Colors_3D ? Viewer3DSettings.Default.SelectedColorPalette : Viewer2DSettings.Default.SelectedColorPalette;

                    if (_colorPalettes.Any(x => x.PaletteName.Equals(paletteOption)))
                    {
                        // This assignment re-enters the setter with a non-null palette, so the
                        // name is stored there before this outer call continues.
                        SelectedPalette = _colorPalettes.Find(x => x.PaletteName == paletteOption)!;
                    }
                    else
                    {
                        // With no palettes at all, the defaults from GetAllColorPalettes are
                        // exported and read back so that there is something to select.
                        if (!_colorPalettes.Any())
                        {
                            ColorUtilities.ExportColorPalettes(ColorUtilities.GetAllColorPalettes(ColorPalettesType), ColorPalettesType);
                            _colorPalettes = ColorUtilities.GetAllColorPalettes(ColorPalettesType).ToList();
                        }

                        SelectedPalette = _colorPalettes.LastOrDefault()!;
                    }
                }

                // The getter looks the palette up by name again, and Select receives the whole
                // list that the palette belongs to.
                SelectedPalette?.Select(_colorPalettes);
                NotifyOfPropertyChange(() => SelectedPalette);
                NotifyOfPropertyChange(() => SelectedPaletteName);
            }
        }

        public string SelectedPaletteName
        {
            // Shares its storage with Value, so setting a name also raises
            // PaletteIndexHasPendingChanges through the Value setter.
            get => (string)Value!;
            set
            {
                Value = value;
                NotifyOfPropertyChange(() => SelectedPaletteName);
            }
        }

        string ConfiguredPaletteName => (string)ConfiguredValue!;

        /// <summary>
        /// True when the chosen name differs from the configured one, for example "Warm" selected
        /// while "None" is configured.
        /// </summary>
        public bool PaletteIndexHasPendingChanges => SelectedPaletteName != ConfiguredPaletteName;
        public IEnumerable<ColorPaletteViewModel> Palettes
        {
            get => _colorPalettes!;
            set
            {
                // The new set is written out and then read back, so the list holds what was stored
                // rather than the objects passed in; the message lets other instances reload.
                ColorUtilities.ExportColorPalettes(value, ColorPalettesType);
                _colorPalettes = ColorUtilities.GetAllColorPalettes(ColorPalettesType).ToList();
                _events.PublishOnUIThread(new ColorPalettesUpdatedMessage(this));

                NotifyOfPropertyChange(() => SelectedPalette);
                NotifyOfPropertyChange(() => Palettes);
            }
        }

        /// <summary>
        /// Selects the color palette stored in the settings, or the last palette if it is not available
        /// </summary>
        /// <param name="colorPaletteOptionViewModel">Color Palette view model</param>
        private void SetIndex(ColorPalettesOptionViewModel colorPaletteOptionViewModel)
        {
            // The saved name is kept in different settings classes for 3D and 2D palettes.
            string paletteOption = ColorPalettesType == ColorUtilities.ColorPaletteType.Colors_3D ? Viewer3DSettings.Default.SelectedColorPalette : Viewer2DSettings.Default.SelectedColorPalette;

            if (colorPaletteOptionViewModel._colorPalettes!.Select(x => x.PaletteName).Contains(paletteOption))
            {
                colorPaletteOptionViewModel.SelectedPalette = colorPaletteOptionViewModel._colorPalettes.Find(x => x.PaletteName == paletteOption)!;
            }
            else if (colorPaletteOptionViewModel._colorPalettes.Count > 0)
            {
                colorPaletteOptionViewModel.SelectedPalette = colorPaletteOptionViewModel.Palettes.LastOrDefault()!;

                if (ColorPalettesType == ColorUtilities.ColorPaletteType.Colors_3D)
                {
                    Viewer3DSettings.Default.SelectedColorPalette = colorPaletteOptionViewModel.SelectedPaletteName;
                }
                else
                {
                    Viewer2DSettings.Default.SelectedColorPalette = colorPaletteOptionViewModel.SelectedPaletteName;
                }
            }

            // Called in every case, so the option's converted value names an existing palette.
            colorPaletteOptionViewModel.RefreshValue();
        }

        /// <summary>
        /// Sets the Palette Sets, used by the PaletteDataContext
        /// </summary>
        /// <param name="paletteSets">The palette sets</param>
        private void SetPalettes(List<ColorPaletteViewModel> paletteSets)
        {
            // Names are trimmed before export, so stored names and later lookups use the trimmed
            // form.
            paletteSets.Apply(x => x.TrimName());
            ColorUtilities.ExportColorPalettes(paletteSets, ColorPalettesType);

            // Imported palettes are not replaced by edited sets: the export above still runs, but
            // the shown list stays the imported one.
            if (!_isImportSet)
            {
                _colorPalettes = new List<ColorPaletteViewModel>(paletteSets);

                if (!_colorPalettes.Any(x => x.PaletteName.Equals("None")))
                {
                    // The "None" entry has no colors and skips validation; the public
                    // SetPalettes() removes it before editing, so it never reaches the dialog.
                    _colorPalettes.Insert(0, new ColorPaletteViewModel(new List<Color>(), "None", skipValidation: true));
                }

                if (_colorPalettes.Any(x => x.PaletteName.Equals(SelectedPaletteName)))
                {
                    SelectedPalette = _colorPalettes.Find(x => x.PaletteName == SelectedPaletteName)!;
                }
                else
                {
                    // The previously selected name was removed or renamed, so the last palette is
                    // taken, the value refreshed, and listeners told to reload the matching 2D or
                    // 3D settings.
                    SelectedPalette = _colorPalettes.LastOrDefault()!;
                    RefreshValue();
                    _events.PublishOnUIThread(ColorPalettesType == ColorUtilities.ColorPaletteType.Colors_3D ? new RefreshSettingsMessage(this, Viewer3DSettings.Default) : new RefreshSettingsMessage(this, Viewer2DSettings.Default));
                }

                NotifyOfPropertyChange(() => Palettes);
            }
        }

        private void RefreshPalettes()
        {
            LoadPalettes();
            SetIndex(this);
        }

        private void LoadPalettes()
        {
            // Shared palettes are searched for only when shared settings are enabled and a folder
            // path is set; a null search result counts as no import and falls back to the local
            // palettes.
            if (ApplicationProperties.IsSharedSettingsAvailable && !string.IsNullOrEmpty(SharedSettings.Default.SharedSettingsDirectoryPath))
            {
                var palettesReadOnly = ColorUtilities.FindImportColorPalettes(SharedSettings.Default.SharedSettingsDirectoryPath, ColorPalettesType);
                _isImportSet = palettesReadOnly is not null;
                _colorPalettes = _isImportSet ? new List<ColorPaletteViewModel>(palettesReadOnly!) : new List<ColorPaletteViewModel>(ColorUtilities.GetAllColorPalettes(ColorPalettesType));
            }
            else
            {
                _isImportSet = false;
                _colorPalettes = new List<ColorPaletteViewModel>(ColorUtilities.GetAllColorPalettes(ColorPalettesType));
            }
        }

        public static void AddPaletteSection(ColorPickerDataContext colorPickerDataContext, string colorPaletteSetting, ColorUtilities.ColorPaletteType colorPalettesType)
        {
            // Colors of the palette named by the setting; a palette with no colors, such as
            // "None", adds no group to the picker.
            var colors = ColorUtilities.GetSelectedColorPalette(colorPaletteSetting, colorPalettesType).Colors.ToList();

            if (colors.Count > 0)
            {
                ColorGroupItem customColorGroup = new ColorGroupItem(colors.Select(c => new ColorItem(c)).ToList(), "PaletteColors");
                // The group forwards its selection changes to the data context.
                customColorGroup.SelectionChanged += colorPickerDataContext.OnSelectionChanged;
                colorPickerDataContext.ColorGroups.Add(customColorGroup);
            }
        }

        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();
            NotifyOfPropertyChange(() => SelectedPalette);
        }

        public override void RefreshValue()
        {
            // Comparing with false skips a null list; if the list exists but no palette matches
            // the converted value, the last palette's name is used, or null when the list is
            // empty.
            if (_colorPalettes?.Any(x => x.PaletteName.Equals(OptionModel.ConvertedValue)) == false)
            {
                OptionModel.ConvertedValue = _colorPalettes.LastOrDefault()?.PaletteName;
            }

            base.RefreshValue();
        }

        public void SetPalettes()
        {
            // The dialog gets new view models built from each palette's colors and name, without
            // "None"; the current list is replaced only when the dialog returns true.
            List<ColorPaletteViewModel> paletteSets = _colorPalettes!.Where(x => !x.PaletteName.Equals("None")).Select(x => new ColorPaletteViewModel(x.Colors, x.PaletteName)).ToList();
            var viewModel = new ColorPalettesDialogViewModel(_events, ColorPalettesType, paletteSets);

            if (_windowManager.ShowDialog(viewModel) == true)
            {
                SetPalettes(viewModel.ColorPalettes.ToList());
            }

            // The static Parent is cleared whether the dialog was accepted or cancelled.
            ColorPaletteViewModel.Parent = null;
        }

        public override void Handle(UpdateLanguageMessage message)
        {
            base.Handle(message);
            // Only the "None" palette's display name is raised again, so bindings re-read it after
            // a language change.
            var nonePalette = _colorPalettes!.Find(x => x.PaletteName.Equals("None"));
            nonePalette?.NotifyOfPropertyChange(() => nonePalette.PaletteDisplayName);
        }

        public void Handle(SharedSettingsChangedMessage message)
        {
            RefreshPalettes();
        }

        public void Handle(ColorPalettesUpdatedMessage message)
        {
            // The sender ignores its own update, published from the Palettes setter, because it
            // already holds the reloaded list.
            if (!message.ColorPalettesOptionViewModel.Equals(this))
            {
                RefreshPalettes();
                NotifyOfPropertyChange(() => Palettes);
            }
        }

        public void Handle(ColorPalettesApplyMessage message)
        {
            // 2D and 3D instances receive the same apply messages, so only the instance with the
            // matching palette type takes the set.
            if (message is not null && ColorPalettesType == message.ColorPalettesType)
            {
                SetPalettes(message.ColorPalettes);
            }
        }

        public ColorPalettesOptionViewModel(ColorPalettesOptionModel colorPalettesOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager) : base(colorPalettesOptionModel, events, optionPanelViewModel)
        {
            _windowManager = windowManager;
            // A Viewer3DSettings store marks this as the 3D palette option; any other store means
            // 2D.
            ColorPalettesType = colorPalettesOptionModel.ImportExportModel.Settings.GetApplicationSettingsBase() is Viewer3DSettings ? ColorUtilities.ColorPaletteType.Colors_3D : ColorUtilities.ColorPaletteType.Colors_2D;
            // The list must be loaded before SetIndex, which reads it.
            LoadPalettes();
            SetIndex(this);
        }
    }
}
