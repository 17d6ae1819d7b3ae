/*
 * Exposes a stored option's value as a string through a hiding Value property; the hard cast makes
 * a non-string value throw, while null passes through.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class ColorPalettesOptionModel : OptionModel
    {
        public new string Value
        {
            get
            {
                return (string)base.Value;
            }
            set
            {
                base.Value = value;
            }
        }

        public ColorPalettesOptionModel(IImportExportModel importExportModel, string optionName) :
            base(importExportModel, optionName, isStored: true)
        {
        }
    }
}
