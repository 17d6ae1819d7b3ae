using System.Windows.Media;
using SpinFire.Common.Models;

namespace SpinFire.Common.ViewModels
{
    public partial class StampViewModel
    {
        /// <summary>A stamp as a stamp markup holds it: key, name, font (null for the default font) and colour.</summary>
        public StampViewModel(string key, string name, FontModel font, Color color)
        {
            Key = string.IsNullOrWhiteSpace(key) ? null : key;
            _name = name;
            _font = font;
            _stampColor = color;
        }
    }
}
