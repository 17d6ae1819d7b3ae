/*
 * Connects the graphics-layer Inventor import model to a UI options model whose values are loaded
 * from the stored Inventor import settings, and keeps the base model's Options object in step with
 * it. The constructor builds the options model, initializes it, installs it as OptionsModel and
 * then copies its values into Options. UpdateOptionModel repeats that copy after the base class
 * has handled a change. Copy passes the base Copy method a freshly constructed instance, which
 * starts with its own options model built the same way.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.IO.Options;

namespace SpinFire.UI.Graphics.Models.Import;

public class InventorImportModel : SpinFire.Graphics.Models.Import.InventorImportModel
{
	/// <summary>
	/// Source of every value UpdateImportExportOptions writes; it is created once in the
	/// constructor and never replaced.
	/// </summary>
	private readonly InventorOptionsModel _inventorOptionsModel;

	/// <summary>
	/// Copies the whole listed set on every call, not only the value that changed. Several names
	/// differ between the two sides: ImportOpenShells feeds Surfaces, and ImportHiddenObjects feeds
	/// HiddenObjects.
	/// </summary>
	internal override void UpdateImportExportOptions()
	{
		Options.TessellationUseCurvature = _inventorOptionsModel.TessellationUseCurvature;
		Options.AccurateTessellation = _inventorOptionsModel.AccurateTessellation;
		Options.Attributes = _inventorOptionsModel.ImportAttributes;
		Options.BRepMode = _inventorOptionsModel.BRepMode;
		Options.CheckForMissingParts = _inventorOptionsModel.CheckForMissingParts;
		Options.EmbeddedTessellation = _inventorOptionsModel.EmbeddedTessellation;
		Options.HiddenObjects = _inventorOptionsModel.ImportHiddenObjects;
		Options.RecursiveDirectorySearch = _inventorOptionsModel.RecursiveDirectorySearch;
		Options.SearchDirectories = _inventorOptionsModel.SearchDirectories;
		Options.Sew = _inventorOptionsModel.Sew;
		Options.SewingTolerance= _inventorOptionsModel.SewingTolerance;
		Options.Solids = _inventorOptionsModel.ImportSolids;
		Options.Surfaces = _inventorOptionsModel.ImportOpenShells;
		Options.TessellationAngleTolerance = _inventorOptionsModel.TessellationAngleTolerance;
		Options.TessellationChordHeightLimit = _inventorOptionsModel.TessellationChordHeightLimit;
		Options.TessellationChordHeightRatio = _inventorOptionsModel.TessellationChordHeightRatio;
		Options.TessellationChordLimitType = _inventorOptionsModel.TessellationChordLimitType;
		Options.TessellationLevel = _inventorOptionsModel.TessellationLevel;
		Options.TessellationMaximumStitchLength = _inventorOptionsModel.TessellationMaximumStitchLength;
		Options.TessellationGridAligned = _inventorOptionsModel.TessellationGridAligned;
		Options.Wireframes = _inventorOptionsModel.ImportWireframes;
		Options.PreventThumbnailCreation = _inventorOptionsModel.PreventThumbnailCreation;
		Options.LoadSurfacesOnDemand = _inventorOptionsModel.LoadSurfacesOnDemand;
		Options.StaticModelEnabled = _inventorOptionsModel.StaticModelEnabled;
	}

	public override void UpdateOptionModel(OptionModel changedOptionModel)
	{
		// The base update runs first, then the sync pushes the options model's current values into
		// Options.
		base.UpdateOptionModel(changedOptionModel);
		UpdateImportExportOptions();
	}

	public override ImportModel Copy()
	{
		return Copy(new InventorImportModel());
	}

	public InventorImportModel()
		: base(new InventorOptions())
	{
		// The field must be set before UpdateImportExportOptions runs, because that method reads
		// through it. InitializeOptions runs before the sync so that the values copied are the
		// initialized ones.
		_inventorOptionsModel = new InventorOptionsModel(this, new ApplicationSettingsWrapper(ImportInventorSettings.Default));
		_inventorOptionsModel.InitializeOptions();
		OptionsModel = _inventorOptionsModel;
		UpdateImportExportOptions();
	}
}
