using System.ComponentModel;
using System.Configuration;
using System.Linq;
using SpinFire.Graphics.Models;
using SpinFire.Common.Models;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Canvases
{
    public abstract partial class InteractiveCanvas
    {
        /// <summary>
        /// Keeps the options page's values: each option is written to the first of the settings that
        /// holds a setting of its name (an enum by its name and a font as its string, as the settings
        /// pages store them; a font-and-colours option as its three parts), the settings are saved and
        /// the canvas is redrawn with them.
        /// </summary>
        protected void ApplySettings(OptionsModel optionsModel, params ApplicationSettingsBase[] settings)
        {
            foreach (var option in optionsModel.GetOptions().SelectMany(a => a is TextFontAndColorOptionModel composite ? composite.Parts : new[] { a }))
            {
                var owner = settings.FirstOrDefault(a => a.Properties[option.OptionName] != null);
                if (owner != null)
                    owner[option.OptionName] = option is FontOptionModel ? TypeDescriptor.GetConverter(typeof(FontModel)).ConvertToInvariantString(option.Value)
                        : option.Value is System.Enum ? option.Value.ToString() : option.Value;
            }

            foreach (var owner in settings)
                owner.Save();

            GraphicsModel.UpdateCanvas();
        }
    }
}
