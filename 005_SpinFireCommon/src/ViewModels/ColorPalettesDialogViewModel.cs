using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ColorPicker;
using SpinFire.Controls.FileFolderPicker;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// Color palettes dialog view model
    /// </summary>
    public class ColorPalettesDialogViewModel : ValidatingScreen<ColorPalettesDialogViewModel>
    {
        private readonly IEventAggregator eventAggregator;
        private readonly string xmlFilter;

        private readonly ColorUtilities.ColorPaletteType colorPalettesType;

        private BindableCollection<ColorPaletteViewModel> colorPalettes;

        private ColorPaletteViewModel activeColorPalette;

        /// <summary>
        /// Palettes added and removed since the last apply, import or reset. These lists are what
        /// discarding reverts.
        /// </summary>
        private List<ColorPaletteViewModel> palettesAdded;
        private List<ColorPaletteViewModel> palettesRemoved;

        /// <summary>
        /// Baseline for HasPendingChanges, taken on load and on every Apply.
        /// </summary>
        private int originalHash;
        /// <summary>
        /// Set only by adding. It keeps IsCancel true after an add even when the hash matches the
        /// baseline.
        /// </summary>
        private bool hasChanges;
        private bool isOkClosed;
        private ObservableCollection<ColorItem> recentColors;

        #region Public properties
        /// <summary>
        /// Whether validation passed
        /// </summary>
        public bool NoValidationErrors
        {
            get
            {
                // Both group-level errors and each palette's own Error must be clear.
                if (HasErrorsByGroup())
                    return false;

                return ColorPalettes.All(a => string.IsNullOrWhiteSpace(a.Error));
            }
        }
        /// <summary>
        /// Whether inputs differ from ones from file
        /// </summary>
        public bool HasPendingChanges => originalHash != CalculateHash();
        /// <summary>
        /// The list of Color Palettes
        /// </summary>
        public BindableCollection<ColorPaletteViewModel> ColorPalettes
        {
            get => colorPalettes;
            private set
            {
                // Reference check: assigning the same collection raises nothing and keeps the
                // selection.
                if (colorPalettes == value)
                    return;

                colorPalettes = value;

                // Setting to the first override by default
                ActiveColorPalette = ColorPalettes.FirstOrDefault();

                NotifyOfPropertyChange(() => ColorPalettes);

                // Raising changed notifications
                NotifyOfPropertyChange(() => NoValidationErrors);
                NotifyOfPropertyChange(() => HasPendingChanges);
                NotifyOfPropertyChange(() => IsCancel);
            }
        }
        public ObservableCollection<ColorItem> RecentColors
        {
            get => recentColors;
            set => recentColors = value;
        }
        /// <summary>
        /// Selected color palette
        /// </summary>
        public ColorPaletteViewModel ActiveColorPalette
        {
            get => activeColorPalette;
            set
            {
                // Checked first so re-selecting the current palette raises no notifications.
                if (Equals(activeColorPalette, value))
                    return;

                activeColorPalette = value;

                NotifyOfPropertyChange(() => ActiveColorPalette);

                // Raising changed notifications
                NotifyOfPropertyChange(() => CanRemovePalette);
            }
        }
        /// <summary>
        /// Whether can remove color palette
        /// </summary>
        public bool CanRemovePalette => ColorPalettes.Count > 0 && ActiveColorPalette is not null;
        /// <summary>
        /// Whether can cancel or discard changes to settings
        /// </summary>
        public bool IsCancel => HasPendingChanges || hasChanges;
        /// <summary>
        /// Whether settings differ from defaults
        /// </summary>
        public bool SettingsDifferFromDefaults => ColorUtilities.SettingsDifferFromDefaults(ColorPalettes);
        #endregion // Public properties


        #region Constructors
        /// <summary>
        /// Creates the dialog for the given type of color palettes
        /// </summary>
        /// <param name="events">Event aggregator</param>
        /// <param name="colorPalettesType">Type of the color palettes</param>
        /// <param name="palettes">Palettes to edit; loaded from the file when not given</param>
        public ColorPalettesDialogViewModel(IEventAggregator events, ColorUtilities.ColorPaletteType colorPalettesType, List<ColorPaletteViewModel> palettes = null)
        {
            eventAggregator = events;

            this.colorPalettesType = colorPalettesType;

            // Setting up the display name
            ScreenViewModelUtilities.SetDisplayName(this, "ColorPalettes");

            // Preparing pre-configured filters
            xmlFilter = FileFiltersUtilities.XmlFilter;

            // Assigning parent of the pallete objects
            ColorPaletteViewModel.Parent = this;

            // Loading color palettes from the file (custom implementation of the deserialize function)
            ColorPalettes = new BindableCollection<ColorPaletteViewModel>(palettes ?? ColorUtilities.ImportColorPalettes(colorPalettesType));

            // Resetting flags
            hasChanges = false;
            // Re-raised because the setter above fired IsCancel before hasChanges was reset.
            NotifyOfPropertyChange(() => IsCancel);

            // After deserialization is performed we need to manually force validation
            ForceValidation();

            // Calculating initial hash
            originalHash = CalculateHash();

            // Creating pallete containers
            palettesAdded = new List<ColorPaletteViewModel>();
            // Created only after loading. Add and remove must not run before this.
            palettesRemoved = new List<ColorPaletteViewModel>();
        }
        #endregion


        #region Public methods
        /// <summary>
        /// Calculates hash from all the settings
        /// </summary>
        /// <returns></returns>
        private int CalculateHash()
        {
            // Overflow wraps silently instead of throwing.
            unchecked
            {
                // Combining each hash
                var hashCode = 31;

                // ColorPalette list
                if (colorPalettes != null)
                {
                    // Seed 31 with two palettes gives 31 * 31 + 2 = 963, then 963 * 31 + hash of
                    // the first palette by name, and so on.
                    hashCode = (hashCode * 31) + colorPalettes.Count;
                    // Sorted case-insensitively by name, so reordering palettes never counts as a
                    // change.
                    foreach (var item in colorPalettes.OrderBy(model => model.PaletteName, StringComparer.OrdinalIgnoreCase))
                        hashCode = (hashCode * 31) + item.GetHashCode();
                }

                // Return result hash-code
                return hashCode;
            }
        }
        /// <summary>
        /// Clears pending changes containers, reverting the changes first if requested
        /// </summary>
        /// <param name="isDiscard">Whether to revert the changes</param>
        private void ClearPaletteContainers(bool isDiscard)
        {
            // If needed we should revert changes
            if (isDiscard)
            {
                // Removing palletes that were added
                foreach (var palette in palettesAdded)
                {
                    // An added palette may already have been removed again.
                    if (ColorPalettes.Contains(palette))
                        RemovePalette(palette);
                }

                // Adding palletes that were removed
                foreach (var palette in palettesRemoved)
                {
                    // Added-then-removed palettes must stay gone. This depends on palettesAdded
                    // still holding them from the loop above. Re-added palettes are appended at
                    // the end, not at their old position.
                    if (!palettesAdded.Contains(palette))
                        AddPalette(palette, false);
                }
            }

            // Resetting the content
            palettesAdded.Clear();
            palettesRemoved.Clear();
        }
        /// <summary>
        /// Adds the palette to the list
        /// </summary>
        /// <param name="palette">Palette to add</param>
        /// <param name="isSelect">Whether to select the added palette</param>
        private void AddPalette(ColorPaletteViewModel palette, bool isSelect)
        {
            ColorPalettes.Add(palette);
            hasChanges = true;

            if (isSelect)
            {
                // Automatically selecting the added one
                ActiveColorPalette = palette;
            }

            // Adding to the added container
            palettesAdded.Add(palette);

            NotifyOfPropertyChange(() => ColorPalettes);
            NotifyOfPropertyChange(() => CanRemovePalette);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            // Forcing validation
            ForceValidation();
        }
        /// <summary>
        /// Removes the palette from the list
        /// </summary>
        /// <param name="palette">Palette to remove</param>
        private void RemovePalette(ColorPaletteViewModel palette)
        {
            var removingActivePalette = palette == ActiveColorPalette;
            ColorPaletteViewModel paletteToBeActive = null;
            // Selects the neighbour: removing C from A, B, C selects B, and removing A selects B.
            // With a single palette the selection becomes null.
            if (removingActivePalette && ColorPalettes.Count > 1)
            {
                // Automatically selecting the next one (if possible)
                // Prevents situation when by default the first one will be selected after removing the active one
                paletteToBeActive = ActiveColorPalette == ColorPalettes.Last()
                    ? ColorPalettes.ElementAt(ColorPalettes.IndexOf(ActiveColorPalette) - 1)
                    : ColorPalettes.ElementAt(ColorPalettes.IndexOf(ActiveColorPalette) + 1);
            }

            ColorPalettes.Remove(palette);

            // Adding to the removed container
            palettesRemoved.Add(palette);

            if (removingActivePalette)
            {
                ActiveColorPalette = paletteToBeActive;
                
                NotifyOfPropertyChange(() => ColorPalettes);
            }

            NotifyOfPropertyChange(() => CanRemovePalette);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            // Forcing validation
            ForceValidation();
        }
        /// <summary>
        /// Asks whether to save pending changes when the dialog is closing
        /// </summary>
        /// <param name="args"></param>
        public void OnClosing(CancelEventArgs args)
        {
            // Skip if OK button was clicked
            if (isOkClosed)
                return;
        
            // Check if there is anything to confirm
            if (!HasPendingChanges || ColorPalettes.Any(a => a.Error.Length > 0))
                return;
        
            var result = MessageBox.Show(
                Application.Current.TryFindResource("SaveChangesConfirmation").ToString(), 
                Application.Current.TryFindResource("Close").ToString(), 
                MessageBoxButton.YesNoCancel, 
                MessageBoxImage.Question);
            switch (result)
            {
                // Yes applies and publishes, No reverts adds and removes since the last apply, and
                // Cancel keeps the dialog open.
                case MessageBoxResult.Yes:
                    Apply();
                    break;
                case MessageBoxResult.No:
                    ClearPaletteContainers(true);
                    break;
                case MessageBoxResult.Cancel:
                    args.Cancel = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds a color palette
        /// </summary>
        public void AddPalette()
        {
            // Trimming the spaces from theirs names
            ColorPalettes.Apply(palette => palette.TrimName());
            
            // Adding and selecting the new override
            var paletteName = Application.Current.TryFindResource("ColorPaletteName").ToString();
            // Every new palette starts with no colors and the same resource name until renamed.
            var palette = new ColorPaletteViewModel(new BindableCollection<Color>(), paletteName);
            AddPalette(palette, true);
        }

        /// <summary>
        /// Removes the color palette
        /// </summary>
        public void RemovePalette()
        {
            RemovePalette(ActiveColorPalette);
        }

        /// <summary>
        /// Converts color palettes to the dictionary and serializes it into the XML file.
        /// </summary>
        public void ExportPalettes()
        {
            // Getting file path from the user
            var targetFilePath = FileFolderPicker.SaveFile(
                Application.Current.TryFindResource("ColorPalettes").ToString(),
                filters: xmlFilter);

            // If there are no errors and the file was selected
            if (!string.IsNullOrWhiteSpace(targetFilePath))
            {
                // Serializing color palettes into the XML file (custom implementation of the serialize function)
                ColorUtilities.ExportColorPalettes(targetFilePath, ColorPalettes, colorPalettesType);
            }
        }
        /// <summary>
        /// Import color palettes from the XML file.
        /// </summary>
        public void ImportPalettes()
        {
            // Getting file path from the user
            var targetFilePath = FileFolderPicker.OpenFile(m_filters: xmlFilter);

            // If there are no errors and the file was selected
            if (!string.IsNullOrWhiteSpace(targetFilePath))
            {
                // Reseting overwrite block
                ColorUtilities.ResetOverwriteBlock(colorPalettesType);

                // Setting the content of the custom overrides from the deserialized settings
                ColorPalettes = new BindableCollection<ColorPaletteViewModel>(
                    ColorUtilities.ImportColorPalettes(targetFilePath, colorPalettesType));

                // Now we need to reset container that are used to control pending changes
                ClearPaletteContainers(false);
            }

            // Raised even when the picker was dismissed.
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            // After deserialization is performed we need to manually force validation
            ForceValidation();
        }

        /// <summary>
        /// Sets default color palettes
        /// </summary>
        public void ResetPalettes()
        {
            // Getting and assigning defaults
            ColorPalettes = new BindableCollection<ColorPaletteViewModel>(ColorUtilities.GetPremadeColorPalettes());

            // Clearing pending changes containers
            ClearPaletteContainers(false);

            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            // Forcing validation
            ForceValidation();
        }
        /// <summary>
        /// Validates all color palettes
        /// </summary>
        public void ForceValidation()
        {
            // Tolerates a call before the collection is assigned.
            if (ColorPalettes != null)
            {
                foreach (var palette in ColorPalettes)
                {
                    palette.Validate();
                }
            }

            // Raising changed notifications
            NotifyOfPropertyChange(() => NoValidationErrors);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
        }

        /// <summary>
        /// Assigns color palettes to the material parameters that are pending to update
        /// </summary>
        public void Apply()
        {
            hasChanges = false;
            // The baseline is taken before publishing, so HasPendingChanges reads false right
            // after.
            originalHash = CalculateHash();
            ClearPaletteContainers(false);
            // Publishing for the Viewer Context to trigger changes
            eventAggregator.PublishOnUIThread(new ColorPalettesApplyMessage(colorPalettes.ToList(), colorPalettesType));

            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => IsCancel);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
        }

        /// <summary>
        /// Closes the dialog keeping the changes
        /// </summary>
        public void Ok()
        {
            // Mark as OK closed to prevent OnClosing from prompting to save changes
            isOkClosed = true;

            // Cleaning up
            ClearPaletteContainers(false);
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            TryClose(true);
        }

        /// <summary>
        /// Closes the dialog discarding the changes
        /// </summary>
        public void CloseWindow()
        {
            // Set first so the closing prompt is skipped and the revert below runs without asking.
            isOkClosed = true;

            // Discarding changes
            ClearPaletteContainers(true);

            TryClose(true);
        }
        #endregion // Public methods
    }
}
