/*
 * Connects the graphics-layer Parasolid import model to a UI options model loaded from the stored
 * Parasolid import settings. It mirrors attribute, B-rep, sewing, solid, surface, wireframe and
 * tessellation values into the base Options object. The constructor initializes the options model,
 * installs it as OptionsModel and syncs once. UpdateOptionModel defers to the base class and then
 * syncs again.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.IO.Options;

namespace SpinFire.UI.Graphics.Models.Import;

public class ParasolidImportModel : SpinFire.Graphics.Models.Import.ParasolidImportModel
{
	/// <summary>
	/// The readonly source of all synced values, created in the constructor.
	/// </summary>
	private readonly ParasolidOptionsModel _parasolidOptionsModel;

	/// <summary>
	/// Copies every listed value each time it is called. ImportAttributes feeds Attributes, and
	/// ImportOpenShells feeds Surfaces.
	/// </summary>
	internal override void UpdateImportExportOptions()
	{
		Options.TessellationUseCurvature = _parasolidOptionsModel.TessellationUseCurvature;
		Options.AccurateTessellation = _parasolidOptionsModel.AccurateTessellation;
		Options.Attributes = _parasolidOptionsModel.ImportAttributes;
		Options.BRepMode = _parasolidOptionsModel.BRepMode;
		Options.Sew = _parasolidOptionsModel.Sew;
		Options.SewingTolerance = _parasolidOptionsModel.SewingTolerance;
		Options.Solids = _parasolidOptionsModel.ImportSolids;
		Options.Surfaces = _parasolidOptionsModel.ImportOpenShells;
		Options.TessellationAngleTolerance = _parasolidOptionsModel.TessellationAngleTolerance;
		Options.TessellationChordHeightLimit = _parasolidOptionsModel.TessellationChordHeightLimit;
		Options.TessellationChordHeightRatio = _parasolidOptionsModel.TessellationChordHeightRatio;
		Options.TessellationChordLimitType = _parasolidOptionsModel.TessellationChordLimitType;
		Options.TessellationLevel = _parasolidOptionsModel.TessellationLevel;
		Options.TessellationMaximumStitchLength = _parasolidOptionsModel.TessellationMaximumStitchLength;
		Options.TessellationGridAligned = _parasolidOptionsModel.TessellationGridAligned;
		Options.Wireframes = _parasolidOptionsModel.ImportWireframes;
		Options.PreventThumbnailCreation = _parasolidOptionsModel.PreventThumbnailCreation;
		Options.LoadSurfacesOnDemand = _parasolidOptionsModel.LoadSurfacesOnDemand;
		Options.StaticModelEnabled = _parasolidOptionsModel.StaticModelEnabled;
	}

	public override void UpdateOptionModel(OptionModel changedOptionModel)
	{
		// The base update runs before the values are copied into Options.
		base.UpdateOptionModel(changedOptionModel);
		UpdateImportExportOptions();
	}
	
	public override ImportModel Copy()
	{
		// The fresh instance builds its own options model from settings before the base Copy
		// receives it.
		return Copy(new ParasolidImportModel());
	}

	public ParasolidImportModel()
		: base(new ParasolidOptions())
	{
		// The field is initialized before the first sync, which reads through it.
		_parasolidOptionsModel = new ParasolidOptionsModel(this, new ApplicationSettingsWrapper(ImportParasolidSettings.Default));
		_parasolidOptionsModel.InitializeOptions();
		OptionsModel = _parasolidOptionsModel;
		UpdateImportExportOptions();
	}
}
