/*
 * Presents a text option made of a font, a foreground colour and a background colour, stored
 * together as one TextFontAndColor in the base Value. Each of the Font, Color and BackgroundColor
 * setters builds a new TextFontAndColor with one part replaced and writes it back through Value.
 * The Value setter raises change notifications for every derived display property: the font
 * description, the WPF font properties, the brushes and the pending-change flags. The
 * pending-change flags compare the current parts with the same parts of ConfiguredValue. SetFont
 * and SetBackground open a font dialog and a colour picker, and copy an accepted result back
 * through those setters. Palette colours come from a list or from an import/export model,
 * depending on the constructor used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.ColorPicker;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class TextFontAndColorOptionViewModel : OptionViewModel
    {
        /// <summary>
        /// Used by SetFont to show the font dialog.
        /// </summary>
        private readonly IWindowManager _windowManager;
        private readonly List<Color> _userColorsList;
        private readonly IImportExportModel _importExportModel;
        private ColorPickerDataContext _colorsDataContext;

        public override OptionType OptionViewModelType
        {
            get { return OptionType.TextFontAndColor; }
        }

        /// <summary>
        /// Prefers the list passed to the second constructor and falls back to the import/export
        /// model's list; it is null if neither was supplied.
        /// </summary>
        private List<Color> UserColors
        {
            get { return _userColorsList ?? (_importExportModel != null ? _importExportModel.UserColorsList : null); }
        }

        public override object Value
        {
            get
            {
                // The getter casts, so the base value must be a TextFontAndColor or null.
                return (TextFontAndColor)base.Value;
            }
            set
            {
                // All three notification groups are raised because a whole new value may change
                // every part at once.
                base.Value = value;
                NotifyOfFontChanged();
                NotifyOfColorChanged();
                NotifyOfBackgroundColorChanged();
            }
        }

        public bool IsFontEnabled
        {
            get
            {
                TextFontAndColorOptionModel textOptionModel = (TextFontAndColorOptionModel)OptionModel;
                return textOptionModel.IsFontEnabled;
            }
        }

        public bool IsColorEnabled
        {
            get
            {
                TextFontAndColorOptionModel textOptionModel = (TextFontAndColorOptionModel)OptionModel;
                return textOptionModel.IsColorEnabled;
            }
        }

        /// <summary>
        /// Writing here goes through the Value setter, so a change to any single part also raises
        /// the notifications of all three groups.
        /// </summary>
        private TextFontAndColor _currentPreferences
        {
            get { return (TextFontAndColor)Value; }
            set { Value = value; }
        }

        private TextFontAndColor _configuredPreferences
        {
            get { return (TextFontAndColor)ConfiguredValue; }
        }

        public Common.Models.FontModel Font
        {
            get { return _currentPreferences.Font; }
            set
            {
                // The font is replaced by building a new TextFontAndColor that keeps the current
                // colour and background.
                _currentPreferences = new TextFontAndColor(value, _currentPreferences.Color, _currentPreferences.BackgroundColor);
                NotifyOfFontChanged();
            }
        }

        public Common.Models.FontModel ConfiguredFont
        {
            get { return _configuredPreferences.Font; }
        }

        public bool FontHasPendingChanges
        {
            // The static object.Equals accepts null on either side and otherwise uses FontModel's
            // own Equals.
            get { return !Equals(Font, ConfiguredFont); }
        }

        public Color Color
        {
            get { return _currentPreferences.Color; }
            set
            {
                _currentPreferences = new TextFontAndColor(_currentPreferences.Font, value, _currentPreferences.BackgroundColor);
                NotifyOfColorChanged();
            }
        }

        public Color ConfiguredColor
        {
            get { return _configuredPreferences.Color; }
        }

        public bool ColorHasPendingChanges
        {
            get { return Color != ConfiguredColor; }
        }

        public Color BackgroundColor
        {
            get { return _currentPreferences.BackgroundColor; }
            set
            {
                _currentPreferences = new TextFontAndColor(_currentPreferences.Font, _currentPreferences.Color, value);
                NotifyOfBackgroundColorChanged();
            }
        }

        public Color ConfiguredBackgroundColor
        {
            get { return _configuredPreferences.BackgroundColor; }
        }

        public bool BackgroundColorHasPendingChanges
        {
            get { return BackgroundColor != ConfiguredBackgroundColor; }
        }

        public string FontString
        {
            get
            {
                // Builds the name, the size rounded to a whole number, and then localised words
                // for weight, style, stretch, strikethrough and underline. Each word is present
                // only when its flag is set or the stretch is not Normal, and is looked up as an
                // application resource keyed by the value's string form. For example, Arial at
                // 10.6 pt in bold becomes "Arial 11Pt" followed by the resource text for the
                // weight. Math.Round rounds halves to even, so 10.5 becomes 10. A missing resource
                // leaves only a space.
                return string.Format(@"{0} {1}Pt{2}{3}{4}{5}{6}", Font.Name, Math.Round(Font.Size),
                    Font.IsBold ? string.Format(" {0}", Application.Current.TryFindResource(Font.FontWeight.ToString())) : string.Empty,
                    Font.IsItalic ? string.Format(" {0}", Application.Current.TryFindResource(Font.FontStyle.ToString())) : string.Empty,
                    Font.FontStretch != FontStretches.Normal ?
                        string.Format(" {0}", Application.Current.TryFindResource(Font.FontStretch.ToString())) : string.Empty,
                    Font.IsStrikethrough ? string.Format(" {0}", Application.Current.TryFindResource("Strikethrough")) : string.Empty,
                    Font.IsUnderline ? string.Format(" {0}", Application.Current.TryFindResource("Underline")) : string.Empty);
            }
        }

        public FontFamily FontFamily
        {
            get
            {
                // A new converter and a new FontFamily are created on every read, built from the
                // font name.
                FontFamilyConverter fontFamilyConverter = new FontFamilyConverter();
                return (FontFamily)fontFamilyConverter.ConvertFromString(Font.Name);
            }
        }

        public double FontSize
        {
            get { return Font.Size; }
        }

        public FontStyle FontStyle
        {
            get
            {
                // Only italic is mapped; every other case is shown as normal.
                return Font.IsItalic ? FontStyles.Italic : FontStyles.Normal;
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                return Font.IsBold ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        public string FontDecorations
        {
            get
            {
                // Underline comes first. With both flags set the result is "Underline,
                // Strikethrough", and with neither it is an empty string.
                string decorations = string.Empty;

                if (Font.IsUnderline)
                {
                    decorations = @"Underline";
                }
                if (Font.IsStrikethrough)
                {
                    if (!string.IsNullOrEmpty(decorations))
                    {
                        decorations += @", ";
                    }

                    decorations += @"Strikethrough";
                }

                return decorations;
            }
        }

        public Brush ForegroundBrush
        {
            get
            {
                // A new brush is created on every read, taken from the current colour.
                return new SolidColorBrush(Color);
            }
        }

        public Brush BackgroundBrush
        {
            get
            {
                return new SolidColorBrush(BackgroundColor);
            }
        }

        /// <summary>
        /// Removes any earlier PaletteColors group and then, if there are user colours, adds a new
        /// one built from them. This way repeated calls to SetBackground never show more than one
        /// palette group. The new group's SelectionChanged event is wired to the picker's handler.
        /// </summary>
        private void UpdateUserColors()
        {
            if (_colorsDataContext.ColorGroups.Any(x => x.GroupResourceName == "PaletteColors"))
            {
                _colorsDataContext.ColorGroups.RemoveAll(x => x.GroupResourceName == "PaletteColors");
            }

            if (UserColors != null && UserColors.Count > 0)
            {
                ObservableCollection<ColorItem> userColors = new ObservableCollection<ColorItem>();
                foreach (Color userColor in UserColors)
                {
                    userColors.Add(new ColorItem(userColor));
                }

                ColorGroupItem colorPaletteColors = new ColorGroupItem(userColors, "PaletteColors");
                _colorsDataContext.ColorGroups.Add(colorPaletteColors);
                colorPaletteColors.SelectionChanged += _colorsDataContext.OnSelectionChanged;
            }
        }

        private void NotifyOfFontChanged()
        {
            NotifyOfPropertyChange(() => Font);
            NotifyOfPropertyChange(() => FontString);
            NotifyOfPropertyChange(() => FontFamily);
            NotifyOfPropertyChange(() => FontSize);
            NotifyOfPropertyChange(() => FontStyle);
            NotifyOfPropertyChange(() => FontWeight);
            NotifyOfPropertyChange(() => FontDecorations);
            NotifyOfPropertyChange(() => FontHasPendingChanges);
        }

        private void NotifyOfColorChanged()
        {
            NotifyOfPropertyChange(() => Color);
            NotifyOfPropertyChange(() => ForegroundBrush);
            NotifyOfPropertyChange(() => ColorHasPendingChanges);
        }

        private void NotifyOfBackgroundColorChanged()
        {
            NotifyOfPropertyChange(() => BackgroundColor);
            NotifyOfPropertyChange(() => BackgroundBrush);
            NotifyOfPropertyChange(() => BackgroundColorHasPendingChanges);
        }

        public void SetFont()
        {
            // The dialog starts with the current font and both colours.
            FontDialogViewModel dialog = new FontDialogViewModel(Font, Color, BackgroundColor, true, true);
            bool? result = _windowManager.ShowDialog(dialog);
            if (result == true)
            {
                Common.Models.FontModel font = new Common.Models.FontModel(
                    new IO.Data.Markups.FontData
                    {
                        Name = dialog.SelectedFontFamily.Source,
                        Weight = dialog.SelectedFamilyTypeface.Weight,
                        Style = dialog.SelectedFamilyTypeface.Style,
                        Stretch = dialog.SelectedFamilyTypeface.Stretch,
                        IsStrikethrough = dialog.IsStrikethrough,
                        IsUnderline = dialog.IsUnderLine,
                        Size = dialog.SelectedFontSize
                    });

                // The font is replaced only when it differs, which skips a round of font
                // notifications. The foreground colour is always copied from the dialog.
                if (!font.Equals(Font))
                {
                    Font = font;
                }

                Color = dialog.SelectedColor.Value;
            }
        }

        public void SetBackground()
        {
            // The picker context is created on first use and reused after that. Each time, its
            // selected colour is reset to the current background before the dialog opens.
            if (_colorsDataContext == null)
            {
                _colorsDataContext = new ColorPickerDataContext(BackgroundColor, true);
            }
            else
            {
                _colorsDataContext.SelectedColor = BackgroundColor;
            }
            _colorsDataContext.ResetForbiddenColors();
            UpdateUserColors();
            bool? result = ColorPicker.ShowDialog(_colorsDataContext);
            if (result == true)
            {
                BackgroundColor = _colorsDataContext.SelectedColor;
            }
        }

        /// <summary>
        /// Adds all three of this class's notification groups to the base notification.
        /// </summary>
        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();
            NotifyOfFontChanged();
            NotifyOfBackgroundColorChanged();
            NotifyOfColorChanged();
        }

        /// <summary>
        /// This constructor takes palette colours from the import/export model and leaves
        /// _userColorsList null.
        /// </summary>
        public TextFontAndColorOptionViewModel(TextFontAndColorOptionModel textFontAndColorOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager, IImportExportModel importExportModel = null) :
            base(textFontAndColorOptionModel, events, optionPanelViewModel)
        {
            _windowManager = windowManager;
            _importExportModel = importExportModel;
        }

        /// <summary>
        /// This constructor takes palette colours from a fixed list and leaves _importExportModel
        /// null.
        /// </summary>
        public TextFontAndColorOptionViewModel(TextFontAndColorOptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager, List<Color> userColorsList = null) :
            base(optionModel, events, optionPanelViewModel)
        {
            _windowManager = windowManager;
            _userColorsList = userColorsList;
        }
    }
}
