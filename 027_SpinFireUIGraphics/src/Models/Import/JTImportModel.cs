/*
 * Connects the graphics-layer JT import model to a UI options model loaded from the stored JT
 * import settings, and mirrors that model's values, including the PMI display settings, into the
 * base Options object. The constructor initializes the options model, registers it as OptionsModel
 * and then syncs. Each later UpdateOptionModel call lets the base class act first and then syncs
 * again. Copy hands the base Copy method a new instance, which builds its own options model in the
 * same way.
 */
using System.Drawing;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import;

public class JTImportModel : SpinFire.Graphics.Models.Import.JTImportModel
{
	/// <summary>
	/// Holds the values that UpdateImportExportOptions reads; it is assigned only in the
	/// constructor.
	/// </summary>
	private readonly JTOptionsModel _jtOptionsModel;

	/// <summary>
	/// Overwrites every listed Options property from the options model, so Options always reflects
	/// the model as a whole after a call.
	/// </summary>
	internal override void UpdateImportExportOptions()
	{
		Options.TessellationUseCurvature = _jtOptionsModel.TessellationUseCurvature;
		Options.AccurateTessellation = _jtOptionsModel.AccurateTessellation;
		Options.Attributes = _jtOptionsModel.ImportAttributes;
		Options.BRepMode = _jtOptionsModel.BRepMode;
		Options.CheckForMissingParts = _jtOptionsModel.CheckForMissingParts;
		Options.ConstructionAndReferences = _jtOptionsModel.ImportConstructionAndReferences;
		Options.PMI = _jtOptionsModel.ImportPMI;
		// Rebuilds the PMI color from its alpha, red, green and blue components so it can be
		// stored as a System.Drawing.Color.
		Options.PMIColor = Color.FromArgb(_jtOptionsModel.PMIColor.A, _jtOptionsModel.PMIColor.R, _jtOptionsModel.PMIColor.G, _jtOptionsModel.PMIColor.B);
		// Uses the font's name only when PMIFont is a FontModel with a non-null Name. For example,
		// a FontModel named "Consolas" gives "Consolas", while a null font gives "Arial Unicode
		// MS".
		Options.PMIFont = (_jtOptionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
		Options.PMIOverrideColor = _jtOptionsModel.PMIOverrideColor;
		Options.PMIOverrideFont = _jtOptionsModel.PMIOverrideFont;
		Options.PMIPrecision = _jtOptionsModel.PMIPrecision;
		Options.PMIUnits = _jtOptionsModel.PMIUnits;
		Options.Sew = _jtOptionsModel.Sew;
		Options.SewingTolerance = _jtOptionsModel.SewingTolerance;
		Options.Solids = _jtOptionsModel.ImportSolids;
		Options.Surfaces = _jtOptionsModel.ImportOpenShells;
		Options.TessellationAngleTolerance = _jtOptionsModel.TessellationAngleTolerance;
		Options.TessellationChordHeightLimit = _jtOptionsModel.TessellationChordHeightLimit;
		Options.TessellationChordHeightRatio = _jtOptionsModel.TessellationChordHeightRatio;
		Options.TessellationChordLimitType = _jtOptionsModel.TessellationChordLimitType;
		Options.TessellationLevel = _jtOptionsModel.TessellationLevel;
		Options.TessellationMaximumStitchLength = _jtOptionsModel.TessellationMaximumStitchLength;
		Options.TessellationGridAligned = _jtOptionsModel.TessellationGridAligned;
		Options.Wireframes = _jtOptionsModel.ImportWireframes;
		Options.PreventThumbnailCreation = _jtOptionsModel.PreventThumbnailCreation;
		Options.LoadSurfacesOnDemand = _jtOptionsModel.LoadSurfacesOnDemand;
		Options.StaticModelEnabled = _jtOptionsModel.StaticModelEnabled;
		Options.FrontFacingPMI = _jtOptionsModel.FrontFacingPMI;
		Options.FrontRenderedPMI = _jtOptionsModel.FrontRenderedPMI;
		Options.HidePMIOnLoad = _jtOptionsModel.HidePMIOnLoad;
	}

	public override void UpdateOptionModel(OptionModel changedOptionModel)
	{
		base.UpdateOptionModel(changedOptionModel);
		// Runs after the base update so that Options picks up the options model's state as it
		// stands once the change has been handled.
		UpdateImportExportOptions();
	}

	public override ImportModel Copy()
	{
		return Copy(new JTImportModel());
	}

	public JTImportModel()
		: base(new JTOptions())
	{
		// The options model is initialized and installed before the first sync, because the sync
		// dereferences this field.
		_jtOptionsModel = new JTOptionsModel(this, new ApplicationSettingsWrapper(ImportJTSettings.Default));
		_jtOptionsModel.InitializeOptions();
		OptionsModel = _jtOptionsModel;
		UpdateImportExportOptions();
	}
}
