using System.Configuration;
using System.Linq;
using SpinFire.Graphics.Models;

namespace SpinFire.UI.Graphics.Canvases
{
    public abstract partial class InteractiveCanvas
    {
        /// <summary>
        /// Keeps the options page's values: each option is written to the first of the settings that
        /// holds a setting of its name (an enum by its name, as the settings pages store it), the
        /// settings are saved and the canvas is redrawn with them.
        /// </summary>
        protected void ApplySettings(OptionsModel optionsModel, params ApplicationSettingsBase[] settings)
        {
            foreach (var option in optionsModel.GetOptions())
            {
                var owner = settings.FirstOrDefault(a => a.Properties[option.OptionName] != null);
                if (owner != null)
                    owner[option.OptionName] = option.Value is System.Enum ? option.Value.ToString() : option.Value;
            }

            foreach (var owner in settings)
                owner.Save();

            GraphicsModel.UpdateCanvas();
        }
    }
}
