/*
 * Connects the graphics-layer PDF import model to a UI options model loaded from the stored PDF
 * import settings. It mirrors annotations, document types, drawing appearance, PMI, sewing and
 * tessellation values into the base Options object. The constructor initializes the options model,
 * installs it as OptionsModel and syncs. UpdateOptionModel lets the base class run and then syncs
 * again. Copy gives the base Copy method a new instance that has its own options model.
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

public class PDFImportModel : SpinFire.Graphics.Models.Import.PDFImportModel
{
	/// <summary>
	/// Supplies every value the sync reads; it is set only in the constructor.
	/// </summary>
	private readonly PDFOptionsModel _PDFOptionsModel;

	/// <summary>
	/// Rewrites the full listed set of Options properties on each call. ImportAnnotations feeds
	/// Annotations, and ImportOpenShells feeds Surfaces.
	/// </summary>
	internal override void UpdateImportExportOptions()
	{
		Options.TessellationUseCurvature = _PDFOptionsModel.TessellationUseCurvature;
		Options.AccurateTessellation = _PDFOptionsModel.AccurateTessellation;
		Options.Annotations = _PDFOptionsModel.ImportAnnotations;
		Options.BRepMode = _PDFOptionsModel.BRepMode;
		Options.BlackAndWhite = _PDFOptionsModel.BlackAndWhite;
		Options.DocumentTypes = _PDFOptionsModel.DocumentTypes;
		Options.LineThickness = _PDFOptionsModel.LineThickness;
		Options.PMI = _PDFOptionsModel.ImportPMI;
		// Reassembles the PMI color from its alpha, red, green and blue components as a
		// System.Drawing.Color.
		Options.PMIColor = Color.FromArgb(_PDFOptionsModel.PMIColor.A, _PDFOptionsModel.PMIColor.R, _PDFOptionsModel.PMIColor.G, _PDFOptionsModel.PMIColor.B);
		// Yields the FontModel's Name when there is one. It yields "Arial Unicode MS" when PMIFont
		// is null, is another type, or has a null Name.
		Options.PMIFont = (_PDFOptionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
		Options.PMIOverrideColor = _PDFOptionsModel.PMIOverrideColor;
		Options.PMIOverrideFont = _PDFOptionsModel.PMIOverrideFont;
		Options.PMIPrecision = _PDFOptionsModel.PMIPrecision;
		Options.PMIUnits = _PDFOptionsModel.PMIUnits;
		Options.Sew = _PDFOptionsModel.Sew;
		Options.SewingTolerance = _PDFOptionsModel.SewingTolerance;
		Options.Solids = _PDFOptionsModel.ImportSolids;
		Options.Surfaces = _PDFOptionsModel.ImportOpenShells;
		Options.TessellationAngleTolerance = _PDFOptionsModel.TessellationAngleTolerance;
		Options.TessellationChordHeightLimit = _PDFOptionsModel.TessellationChordHeightLimit;
		Options.TessellationChordHeightRatio = _PDFOptionsModel.TessellationChordHeightRatio;
		Options.TessellationChordLimitType = _PDFOptionsModel.TessellationChordLimitType;
		Options.TessellationLevel = _PDFOptionsModel.TessellationLevel;
		Options.TessellationMaximumStitchLength = _PDFOptionsModel.TessellationMaximumStitchLength;
		Options.TessellationGridAligned = _PDFOptionsModel.TessellationGridAligned;
		Options.PreventThumbnailCreation = _PDFOptionsModel.PreventThumbnailCreation;
		Options.LoadSurfacesOnDemand = _PDFOptionsModel.LoadSurfacesOnDemand;
		Options.StaticModelEnabled = _PDFOptionsModel.StaticModelEnabled;
		Options.FrontFacingPMI = _PDFOptionsModel.FrontFacingPMI;
		Options.FrontRenderedPMI = _PDFOptionsModel.FrontRenderedPMI;
		Options.HidePMIOnLoad = _PDFOptionsModel.HidePMIOnLoad;
	}

	public override void UpdateOptionModel(OptionModel changedOptionModel)
	{
		// Running after the base update means Options reflects the options model's state once the
		// change has been handled.
		base.UpdateOptionModel(changedOptionModel);
		UpdateImportExportOptions();
	}

	public override ImportModel Copy()
	{
		return Copy(new PDFImportModel());
	}

	public PDFImportModel()
		: base(new PDFOptions())
	{
		// The field must exist and be initialized before UpdateImportExportOptions dereferences
		// it.
		_PDFOptionsModel = new PDFOptionsModel(this, new ApplicationSettingsWrapper(ImportPDFSettings.Default));
		_PDFOptionsModel.InitializeOptions();
		OptionsModel = _PDFOptionsModel;
		UpdateImportExportOptions();
	}
}
