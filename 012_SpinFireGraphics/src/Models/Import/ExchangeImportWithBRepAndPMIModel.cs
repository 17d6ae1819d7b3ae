/*
 * Adds PMI settings and a colour palette to the BRep and tessellation import model. Its three PMI
 * display flags forward to the options object given at construction. GetImportOptionsKit extends
 * the BRep kit with PMI content, precision, default colour, units, substitution font and flipping.
 */
using static HPS.Exchange;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.IO.Options.Import;
using SpinFire.Visualize.Utilities;
using System.Linq;

namespace SpinFire.Graphics.Models.Import
{
	public class ExchangeImportWithBRepAndPMIModel : ExchangeImportWithBRepModel
	{
		private PMIBRepAndTessellationOptions pmiOptions;

		public bool FrontFacingPMI { get => pmiOptions.FrontFacingPMI; set => pmiOptions.FrontFacingPMI = value; }

		public bool FrontRenderedPMI { get => pmiOptions.FrontRenderedPMI; set => pmiOptions.FrontRenderedPMI = value; }

		public bool HidePMIOnLoad { get => pmiOptions.HidePMIOnLoad; set => pmiOptions.HidePMIOnLoad = value; }

		/// <summary>
		/// Fills UserColorsList from the saved 3D colour palette only when a WPF Application
		/// exists; otherwise the list is left as it was.
		/// </summary>
		static private void InitializeColorPallete(ExchangeImportWithBRepAndPMIModel x)
		{
			if (System.Windows.Application.Current != null)
			{
				x.UserColorsList = ColorUtilities.GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Colors_3D).Colors.ToList();
			}
		}

		public override ImportOptionsKit GetImportOptionsKit()
		{
			// Colour and font are each paired with their own override flag. PMI flipping is driven
			// by FrontFacingPMI.
			return base.GetImportOptionsKit()
					   .SetPMI(pmiOptions.PMI)
					   .SetPMIPrecision((ulong)pmiOptions.PMIPrecision)
					   .SetPMIDefaultColor(ColorUtilities.ConvertToHOOPSColor(pmiOptions.PMIColor), pmiOptions.PMIOverrideColor)
					   .SetPMIDefaultUnits(pmiOptions.PMIUnits)
					   .SetPMISubstitutionFont(pmiOptions.PMIFont, pmiOptions.PMIOverrideFont)
					   .SetPMIFlipping(pmiOptions.FrontFacingPMI);
		}

		public ExchangeImportWithBRepAndPMIModel(string name, PMIBRepAndTessellationOptions importOptions, ImportExportOptionsModel optionsModel) : base(name, importOptions, optionsModel)
		{
			// The same options object also reaches the BRep and Exchange base classes.
			pmiOptions = importOptions;
			InitializeColorPallete(this);
		}
	}
}
