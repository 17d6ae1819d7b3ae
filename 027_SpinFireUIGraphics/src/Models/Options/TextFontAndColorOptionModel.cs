/*
 * Combines a font, a text color and a background color child option into one TextFontAndColor
 * value. Value, IsLocked, IsAdminSharedSetting and the initial value are assembled from the
 * children, and writes are split back into them. The constructor creates the children after the
 * base constructor, giving them one shared isStored flag and slicing one default across them.
 */
using SpinFire.Common.Models;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using System.Windows.Media;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class TextFontAndColorOptionModel : OptionModel
    {
        private readonly FontOptionModel _font;
        private readonly ColorOptionModel _color;
        private readonly ColorOptionModel _backgroundColor;

        public override bool IsAdminSharedSetting
        {
            get
            {
                // True when any one child's setting comes from the admin shared settings; the
                // common option name itself is not checked.
                return ImportExportModel.Settings.IsAdminSharedSetting(_font.OptionName)
                    || ImportExportModel.Settings.IsAdminSharedSetting(_color.OptionName)
                    || ImportExportModel.Settings.IsAdminSharedSetting(_backgroundColor.OptionName);
            }
        }

        /// <summary>
        /// Likewise locked if any one of its parts is; the composite name itself is never stored.
        /// </summary>
        public override bool IsLocked
        {
            get { return _font.IsLocked || _color.IsLocked || _backgroundColor.IsLocked; }
            // Locks or unlocks all three children together.
            set { _font.IsLocked = _color.IsLocked = _backgroundColor.IsLocked = value; }
        }

        public override object Value
        {
            get
            {
                // Built fresh on every read from the three child options.
                return new TextFontAndColor((FontModel)_font.Value, _color.Value, _backgroundColor.Value);
            }
            set
            {
                // Stored or not, the value goes to the three child options, whose names are the settings
                // and from which the getter rebuilds it.
                var textFontAndColor = (TextFontAndColor)value;
                // Unboxing above fails on null before any child changes; otherwise the children
                // are written in order: font, color, background.
                _font.Value = textFontAndColor.Font;
                _color.Value = textFontAndColor.Color;
                _backgroundColor.Value = textFontAndColor.BackgroundColor;
            }
        }

        /// <summary>The three child options, which the settings hold under their own names.</summary>
        internal OptionModel[] Parts => new OptionModel[] { _font, _color, _backgroundColor };

        /// <summary>Not stored, the value lives in the three child options, so they are reset too.</summary>
        public override void ResetNotStoredOptionValue()
        {
            base.ResetNotStoredOptionValue();
            foreach (var part in Parts)
                part.ResetNotStoredOptionValue();
        }

        public bool IsFontEnabled
        {
            get
            {
                // Depends on both the font and the text color settings: if either comes from
                // shared settings, this is false.
                return !ImportExportModel.Settings.ComesFromSharedSettings(_font.OptionName)
                    && !ImportExportModel.Settings.ComesFromSharedSettings(_color.OptionName);
            }
        }

        public bool IsColorEnabled
        {
            // Only the background color setting decides this flag.
            get { return !ImportExportModel.Settings.ComesFromSharedSettings(_backgroundColor.OptionName); }
        }

        protected override void SetInitialValue()
        {
            // Unlike the child classes, base.SetInitialValue is not called here; when any child
            // lacks an initial value, InitialValue is left as it was.
            if (this._font.InitialValue == null || this._color.InitialValue == null || this._backgroundColor.InitialValue == null)
            {
                return;
            }

            // The casts rely on the children having already converted their initial values:
            // ColorOptionModel to Color, and FontOptionModel to FontModel when stored.
            this.InitialValue = new TextFontAndColor((FontModel)this._font.InitialValue, (Color)this._color.InitialValue, (Color)this._backgroundColor.InitialValue);
        }

        public TextFontAndColorOptionModel(
            IImportExportModel importExportModel,
            string commonOptionName,
            string fontOptionName,
            string colorOptionName,
            string backgroundColorOptionName,
            bool isStored = true,
            TextFontAndColor? defaultNotStoredOptionValue = null) : base(importExportModel, commonOptionName, isStored, defaultNotStoredOptionValue, typeof(TextFontAndColor))
        {
            // The base constructor already got the caller's value, possibly null; from here a
            // missing default becomes a parameterless TextFontAndColor used only to seed the
            // children.
            if (!defaultNotStoredOptionValue.HasValue)
            {
                defaultNotStoredOptionValue = new TextFontAndColor();
            }

            // Each child gets the same isStored flag and its own part of the default; the font
            // child, for example, starts from defaultNotStoredOptionValue.Value.Font.
            _font = new FontOptionModel(importExportModel, fontOptionName, isStored, defaultNotStoredOptionValue.Value.Font);
            _color = new ColorOptionModel(importExportModel, colorOptionName, isStored, defaultNotStoredOptionValue.Value.Color);
            _backgroundColor = new ColorOptionModel(importExportModel, backgroundColorOptionName, isStored, defaultNotStoredOptionValue.Value.BackgroundColor);
        }
    }
}
