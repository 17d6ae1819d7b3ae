/*
 * Shows a font option whose Value holds a FontModel and exposes it in the WPF shapes a view binds
 * to: family, size, style, weight and a decorations string. SetFont opens a font dialog with the
 * current font. When the dialog is accepted, it builds a new FontModel from the choices and stores
 * it through Value. Every Value write runs NotifyOfValueChanged, which re-raises all the derived
 * font properties so the bindings refresh.
 */
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.ViewModels;
using SpinFire.IO.Data.Markups;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class FontOptionViewModel : OptionViewModel
    {
        private readonly IWindowManager _windowManager;
        public override OptionType OptionViewModelType
        {
            get { return OptionType.Font; }
        }

        public override object Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                // Raises the derived font properties after each write, on top of whatever the base
                // setter raises.
                NotifyOfValueChanged();
            }
        }

        private FontModel _fontModel
        {
            // The cast throws if Value holds anything other than a FontModel.
            get { return (FontModel) Value; }
            set
            {
                Value = value;
                NotifyOfValueChanged();
            }
        }

        public bool FontHasPendingChanges
        {
            get { return !Equals(_fontModel, Value); }
        }

        public string FontString
        {
            get { return string.Format(_fontModel.Name); }
        }

        public FontFamily FontFamily
        {
            get
            {
                FontFamilyConverter converter = new FontFamilyConverter();
                // A new converter parses the family name on each read; the name must be a string
                // that FontFamilyConverter accepts.
                return (FontFamily) converter.ConvertFromString(_fontModel.Name);
            }
        }

        public double FontSize
        {
            // The model's size is cast to double for WPF's FontSize.
            get { return (double) _fontModel.Size; }
        }

        public FontStyle FontStyle
        {
            get
            {
                // Maps the model's two-state italic flag to the WPF italic or normal style.
                if (_fontModel.IsItalic)
                {
                    return FontStyles.Italic;
                }
                return FontStyles.Normal;
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                if (_fontModel.IsBold)
                {
                    return FontWeights.Bold;
                }
                return FontWeights.Regular;
            }
        }

        public string FontDecorations
        {
            get
            {
                // Builds a comma-separated list: underline plus strikethrough gives "Underline,
                // Strikethrough", and neither gives an empty string.
                string value = string.Empty;

                // Mantaining this as a string as it appears to be the only way to use Caliburn.Micro binding for
                // FontDecorations in xaml.  This must stay in sync with the TextDecorationCollection from the ModelFont
                if (_fontModel.IsUnderline)
                {

                    value = "Underline";
                }

                if (_fontModel.IsStrikethrough)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        value += ", ";
                    }
                    value += "Strikethrough";
                }

                return value;
            }
        }

        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();
            // Runs after the base notification, so the derived properties refresh once the base
            // has announced the new value.
            UpdateBindings();
        }

        private void UpdateBindings()
        {
            NotifyOfPropertyChange(() => _fontModel);
            NotifyOfPropertyChange(() => FontString);
            NotifyOfPropertyChange(() => FontFamily);
            NotifyOfPropertyChange(() => FontSize);
            NotifyOfPropertyChange(() => FontStyle);
            NotifyOfPropertyChange(() => FontWeight);
            NotifyOfPropertyChange(() => FontDecorations);
        }

        public void SetFont()
        {
            FontDialogViewModel fontDialog = new FontDialogViewModel(_fontModel);
            // A dialog that is cancelled or closed leaves the font unchanged.
            if (_windowManager.ShowDialog(fontDialog).GetValueOrDefault())
            {
                // The name comes from the chosen family's Source; weight, style and stretch come
                // from the chosen typeface.
                FontData newFontData = new FontData()
                {
                    Name = fontDialog.SelectedFontFamily.Source,
                    Weight = fontDialog.SelectedFamilyTypeface.Weight,
                    Style = fontDialog.SelectedFamilyTypeface.Style,
                    Stretch = fontDialog.SelectedFamilyTypeface.Stretch,
                    IsStrikethrough = fontDialog.IsStrikethrough,
                    IsUnderline = fontDialog.IsUnderLine,
                    Size = fontDialog.SelectedFontSize
                };

                // Do not set directly into _fontModel - Value will never change and will not cause Notify on set
                _fontModel = new FontModel(newFontData);
            }
        }

        public FontOptionViewModel(FontOptionModel fontOptionModel, IEventAggregator events,
            IOptionPanelViewModel optionPanelViewModel, IWindowManager windowManager) : base(fontOptionModel,
            events, optionPanelViewModel)
        {
            _windowManager = windowManager;
        }
    }
}
