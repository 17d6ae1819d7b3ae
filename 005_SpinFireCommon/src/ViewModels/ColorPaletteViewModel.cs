/*
 * View model for one named colour palette of at most 16 colours, with its own validation state
 * reported through INotifyDataErrorInfo. The palette name setter and the colour add, remove and
 * edit commands each re-run the matching check, which stores localized messages in a per-property
 * error dictionary and raises ErrorsChanged. A single static Parent dialog is shared by every
 * instance: duplicate-name checks read its palette list, and edits ask it to revalidate everything
 * and to keep the recent-colour list. Validation can be switched off per instance at construction,
 * and then HasErrors stays false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Controls.Interfaces;
using ColorPicker = SpinFire.Controls.ColorPicker.ColorPicker;
using ColorPickerDataContext = SpinFire.Controls.ColorPicker.ColorPickerDataContext;

namespace SpinFire.Common.ViewModels
{
    public class ColorPaletteViewModel : PropertyChangedBase, INotifyDataErrorInfo, IName
    {
        /// <summary>
        /// Upper bound enforced both by CanAddColor and by the constructor, which silently drops
        /// colours beyond it.
        /// </summary>
        private const int MaxColorCount = 16;

        /// <summary>
        /// These are resource keys, looked up with TryFindResource to get the message text, and the
        /// text itself is what gets stored in the error lists.
        /// </summary>
        private const string MissingPaletteNameValidation = "MissingPaletteNameValidation";
        private const string PaletteIsEmptyValidation = "PaletteIsEmptyValidation";
        private const string PaletteIsNamedNoneValidation = "PaletteIsNamedNoneValidation";
        private const string DuplicatePaletteNameValidation = "DuplicatePaletteNameValidation";

        public const string NonePaletteName = "None";

        /// <summary>
        /// Maps a property name to its messages; a key exists only while its list is non-empty,
        /// because RemoveError deletes emptied entries.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        private readonly bool skipValidation;

        private BindableCollection<SolidColorBrush> brushes;
        private ColorPickerDataContext dataContext;

        private bool isSelected;

        private string paletteName;

        /// <summary>
        /// Static, so it is shared by all palettes rather than set per instance.
        /// </summary>
        public static ColorPalettesDialogViewModel Parent { get; set; }

        public string Error
        {
            get
            {
                var errorMessage = string.Empty;

                foreach (var error in errors)
                {
                    // Folds every message of every property into one string, each formatted as
                    // key, colon and message.
                    errorMessage = error.Value.Aggregate(errorMessage, (current, error2) => current + $"{error.Key} : {error2}");
                }

                return errorMessage;
            }
        }

        public BindableCollection<SolidColorBrush> Brushes
        {
            get => brushes;
            set
            {
                brushes = value;
                NotifyOfPropertyChange(() => Brushes);
            }
        }

        public IEnumerable<Color> Colors => Brushes.Select(a => a.Color);

        public string PaletteName
        {
            get => paletteName;
            set
            {
                paletteName = value;
                ValidatePaletteName();
                NotifyOfPropertyChange(() => PaletteName);
                // Only the dialog-wide revalidation is skipped here; ValidatePaletteName above
                // still runs, so errors are recorded even for skip-validation instances.
                if (!skipValidation && Parent != null)
                {
                    Parent.ForceValidation();
                }
            }
        }

        public string PaletteDisplayName
        {
            // The reserved palette shows a localized label taken from the resources, while every
            // other palette shows its stored name.
            get => PaletteName.Equals(NonePaletteName) ? Application.Current.TryFindResource(NonePaletteName).ToString() : PaletteName;
            set
            {
                // The reserved palette cannot be renamed through the display name; the assignment
                // is silently ignored.
                if (PaletteName.Equals(NonePaletteName))
                {
                    return;
                }

                PaletteName = value;
                NotifyOfPropertyChange(() => PaletteDisplayName);
            }
        }

        public bool CanAddColor => Brushes.Count < MaxColorCount;

        public bool CanRemoveColor => Brushes.Count > 0;

        public bool IsSelected => isSelected;

        /// <summary>
        /// Errors can be stored while this is false: nothing is reported until validation is
        /// enabled and a Parent exists.
        /// </summary>
        public bool HasErrors => !skipValidation && Parent != null && errors.Any();

        string IName.Name => PaletteName;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        private void ValidateColors()
        {
            if (!Colors.Any())
            {
                AddError(nameof(Brushes), Application.Current.TryFindResource(PaletteIsEmptyValidation).ToString(), false);
            }
            else
            {
                RemoveError(nameof(Brushes), Application.Current.TryFindResource(PaletteIsEmptyValidation).ToString());
            }

            NotifyOfPropertyChange(() => HasErrors);
        }

        private void ValidatePaletteName()
        {
            // Check for empty name
            if (string.IsNullOrWhiteSpace(PaletteName))
            {
                AddError(nameof(PaletteName), Application.Current.TryFindResource(MissingPaletteNameValidation).ToString(), false);
            }
            else
            {
                RemoveError(nameof(PaletteName), Application.Current.TryFindResource(MissingPaletteNameValidation).ToString());
            }

            // Check if this is the palette named none
            if (PaletteName.Equals(NonePaletteName))
            {
                AddError(nameof(PaletteName), Application.Current.TryFindResource(PaletteIsNamedNoneValidation).ToString(), false);
            }
            else
            {
                RemoveError(nameof(PaletteName), Application.Current.TryFindResource(PaletteIsNamedNoneValidation).ToString());
            }

            // Check for a duplicate name
            if (Parent != null && Parent.ColorPalettes != null)
            {
                // The comparison trims this name but not the others, so another palette is
                // compared by its name exactly as stored.
                if (Parent.ColorPalettes.Any(palette => palette != this && palette.PaletteName == PaletteName.Trim()))
                {
                    AddError(nameof(PaletteName), Application.Current.TryFindResource(DuplicatePaletteNameValidation).ToString(), false);
                }
                else
                {
                    RemoveError(nameof(PaletteName), Application.Current.TryFindResource(DuplicatePaletteNameValidation).ToString());
                }
            }
            else
            {
                // Without a parent list there is nothing to compare against, so a stale duplicate
                // message is cleared.
                RemoveError(nameof(PaletteName), Application.Current.TryFindResource(DuplicatePaletteNameValidation).ToString());
            }

            NotifyOfPropertyChange(() => HasErrors);
        }

        /// <summary>
        /// Built from the name, the colour count and each colour's text form, so two palettes with
        /// the same name and colours in the same order hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 31;
            hash = HashCodeUtilities.CombineObject(hash, PaletteName);
            if (Brushes != null)
            {
                hash = HashCodeUtilities.Combine(hash, Brushes.Count);
                foreach (var brush in Brushes)
                {
                    hash = HashCodeUtilities.CombineObject(hash, brush.Color.ToString());
                }
            }

            return hash;
        }

        public void TrimName()
        {
            PaletteName = PaletteName.Trim();
        }

        public void AddError(string propertyName, string error, bool isWarning)
        {
            if (!errors.ContainsKey(propertyName))
            {
                errors[propertyName] = new List<string>();
            }

            // Adding a message that is already present changes nothing and raises no event.
            if (!errors[propertyName].Contains(error))
            {
                if (isWarning)
                {
                    errors[propertyName].Add(error);
                }
                else
                {
                    // Errors go to the front and warnings to the back, so the first message for a
                    // property is an error whenever one exists.
                    errors[propertyName].Insert(0, error);
                }

                RaiseErrorsChanged(propertyName);
            }
        }

        public void RemoveError(string propertyName, string error)
        {
            if (errors.ContainsKey(propertyName) && errors[propertyName].Contains(error))
            {
                errors[propertyName].Remove(error);
                if (errors[propertyName].Count == 0)
                {
                    errors.Remove(propertyName);
                }

                RaiseErrorsChanged(propertyName);
            }
        }

        public void RaiseErrorsChanged(string propertyName) => ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));

        public void Validate()
        {
            if (skipValidation)
            {
                return;
            }

            ValidatePaletteName();

            ValidateColors();
        }

        public void AddColor()
        {
            // The picker context is created once, starting at opaque white, and reused so it keeps
            // its state between dialogs.
            dataContext ??= new ColorPickerDataContext(new Color { A = 255, R = 255, G = 255, B = 255 }, true);
            // Colours already in the palette are passed as forbidden.
            dataContext.ForbiddenColors = Brushes.ToList().ConvertAll(a => a.Color);
            // Parent is dereferenced here and after the dialog, so it must be set before this
            // command runs.
            dataContext.SetRecentColors(Parent.RecentColors);
            if (ColorPicker.ShowDialog(dataContext) == true)
            {
                Brushes.Add(new SolidColorBrush(dataContext.SelectedColor));

                ValidateColors();

                Parent.RecentColors = dataContext.RecentColorsGroup.Colors;
                Parent.ForceValidation();
            }

            // The guards are refreshed even when the dialog is cancelled.
            NotifyOfPropertyChange(() => CanRemoveColor);
            NotifyOfPropertyChange(() => CanAddColor);
        }

        public void RemoveColor()
        {
            // Always removes the last colour; CanRemoveColor, as the Caliburn guard for this
            // action, is what stops it from running on an empty palette.
            Brushes.Remove(Brushes.Last());

            ValidateColors();

            Parent.ForceValidation();

            NotifyOfPropertyChange(() => CanRemoveColor);
            NotifyOfPropertyChange(() => CanAddColor);
        }

        public void SetColor(SolidColorBrush selectedBrush)
        {
            if (dataContext == null)
            {
                dataContext = new ColorPickerDataContext(selectedBrush.Color, true);
            }
            else
            {
                dataContext.SelectedColor = selectedBrush.Color;
            }

            dataContext.ForbiddenColors = Brushes.ToList().ConvertAll(a => a.Color);
            dataContext.SetRecentColors(Parent.RecentColors);
            if (ColorPicker.ShowDialog(dataContext) == true)
            {
                var index = Brushes.IndexOf(selectedBrush);
                // The brush is changed in place rather than replaced, so the collection raises no
                // change and the explicit Brushes notification below is what refreshes bindings.
                Brushes[index].Color = dataContext.SelectedColor;
                NotifyOfPropertyChange(() => Brushes);

                Parent.RecentColors = dataContext.RecentColorsGroup.Colors;
                Parent.ForceValidation();
            }
        }

        public void Select(IEnumerable<ColorPaletteViewModel> paletteViewModels)
        {
            // Every palette in the list is cleared first, this one included if present, and only
            // then is this one marked, so exactly this palette ends up selected.
            paletteViewModels.Apply(a => a.Deselect());

            isSelected = true;

            NotifyOfPropertyChange(() => IsSelected);
        }

        public void Deselect()
        {
            isSelected = false;

            NotifyOfPropertyChange(() => IsSelected);
        }

        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || !errors.ContainsKey(propertyName))
            {
                // A null or unknown property name, or one whose errors were all removed, yields
                // null rather than an empty list.
                return null;
            }

            return errors[propertyName];
        }

        public ColorPaletteViewModel(IEnumerable<Color> colors, string paletteName, bool skipValidation = false)
        {
            // Set before PaletteName is assigned, so the name setter already sees the right flag.
            this.skipValidation = skipValidation;
            Brushes = new BindableCollection<SolidColorBrush>();
            PaletteName = paletteName;

            // Extra colours beyond the maximum are dropped, not rejected: 20 input colours give a
            // 16-colour palette.
            foreach (var c in colors.Take(MaxColorCount))
            {
                Brushes.Add(new SolidColorBrush(c));
            }

            Validate();
        }
    }
}
