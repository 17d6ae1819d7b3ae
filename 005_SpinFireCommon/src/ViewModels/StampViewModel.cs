using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.IO.Data.Utilities;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// One stamp of the stamps list: its key, name, font and colour. A stamp with a key is one of
    /// the built-in stamps and shows the localized text of its key. A stamp without a font of its
    /// own (null font) uses the current language's default stamp font and saves an empty font.
    /// </summary>
    public partial class StampViewModel : PropertyChangedBase
    {
        private string _name;
        private FontModel _font;
        private Color _stampColor;

        public StampViewModel(string key, string name, string font, string color)
        {
            Key = string.IsNullOrWhiteSpace(key) ? null : key;
            _name = name;
            _font = string.IsNullOrWhiteSpace(font) ? null : new FontModel(FontUtilities.CreateFontData(font));
            _stampColor = string.IsNullOrWhiteSpace(color) ? Colors.Black : (Color)ColorConverter.ConvertFromString(color);
        }

        public StampViewModel(StampUtilities.StampsData data)
        {
            Key = data.Key;
            _name = data.Key;
            _font = data.Font;
            _stampColor = data.Color;
        }

        public string Key { get; }

        /// <summary>
        /// The localized text of the key for a built-in stamp, otherwise the name given.
        /// </summary>
        public string Name
        {
            get => Key != null ? Application.Current?.TryFindResource(Key)?.ToString() ?? _name ?? Key : _name;
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// The stamp's font; reads the default stamp font when none is set. Setting null returns
        /// the stamp to the default font.
        /// </summary>
        public FontModel Font
        {
            get => _font ?? ApplicationProperties.DefaultStampFont;
            set
            {
                _font = value;
                NotifyOfPropertyChange(() => Font);
                NotifyOfPropertyChange(() => SaveFontString);
            }
        }

        /// <summary>
        /// The font as it is saved: empty for a stamp on the default font.
        /// </summary>
        public string SaveFontString => _font?.ToString() ?? string.Empty;

        public Color StampColor
        {
            get => _stampColor;
            set
            {
                _stampColor = value;
                NotifyOfPropertyChange(() => StampColor);
                NotifyOfPropertyChange(() => StampColorName);
            }
        }

        public string StampColorName => _stampColor.ToString();
    }
}
