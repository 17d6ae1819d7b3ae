/*
 * Abstract base that gives its derived import-option classes PMI display settings on top of B-rep
 * and tessellation settings. Its protected constructor sets the PMI defaults, which derived
 * constructors may then override.
 */
using System.Drawing;

namespace SpinFire.IO.Options.Import
{
    public abstract class PMIBRepAndTessellationOptions : BRepAndTessellationOptions
    {
        public const string DefaultPMIFont = "Arial Unicode MS";

        public const string DefaultPMIFontSize = "12";

        public bool PMIOverrideFont { get; set; }

        public bool PMIOverrideColor { get; set; }

        public DefaultUnits PMIUnits { get; set; }

        public string PMIFont { get; set; }

        public Color PMIColor { get; set; }

        public int PMIPrecision { get; set; }

        public bool PMI { get; set; }

        public bool FrontFacingPMI { get; set; }

        public bool FrontRenderedPMI { get; set; }

        public bool HidePMIOnLoad { get; set; }

        protected PMIBRepAndTessellationOptions()
        {
            PMI = true;
            PMIPrecision = 2;
            PMIColor = Color.Black;
            // Joins the font name and size with the first character of the invariant culture's
            // list separator, a comma, giving "Arial Unicode MS, 12pt" whatever the machine's
            // locale.
            PMIFont = DefaultPMIFont + System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator[0] + " 12pt";
            PMIUnits = DefaultUnits.Unknown;
            PMIOverrideColor = true;
            PMIOverrideFont = false;
            HidePMIOnLoad = false;
        }
    }
}
