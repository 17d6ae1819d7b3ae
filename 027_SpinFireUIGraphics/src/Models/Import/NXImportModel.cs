/*
 * Connects the graphics-layer NX import model to a UI options model loaded from the stored NX
 * import settings. It mirrors that model into the base Options object, covering filters, reference
 * sets, document types, drawing appearance, PMI, search directories, sewing and tessellation. The
 * constructor sets up and initializes the options model, assigns it to OptionsModel and performs
 * the first sync. UpdateOptionModel defers to the base class and then syncs again. Copy passes the
 * base Copy method a new instance, which has its own freshly built options model.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using System.Drawing;
using SpinFire.Common.Models;
using SpinFire.IO.Options;

namespace SpinFire.UI.Graphics.Models.Import;

public class NXImportModel : SpinFire.Graphics.Models.Import.NXImportModel
{
	/// <summary>
	/// The single source for every value copied into Options; it is readonly and created in the
	/// constructor.
	/// </summary>
	private readonly NXOptionsModel _nxOptionsModel;

	/// <summary>
	/// Assigns every listed Options property on each call, so a change to any one option still
	/// rewrites them all. Several names differ between the two sides, for example
	/// ImportActiveFilter feeds ActiveFilter, ImportOpenShells feeds Surfaces and
	/// ImportHiddenEntities feeds HiddenEntities.
	/// </summary>
	internal override void UpdateImportExportOptions()
	{
		Options.TessellationUseCurvature = _nxOptionsModel.TessellationUseCurvature;
		Options.AccurateTessellation = _nxOptionsModel.AccurateTessellation;
		Options.ActiveFilter = _nxOptionsModel.ImportActiveFilter;
		Options.Attributes = _nxOptionsModel.ImportAttributes;
		Options.BRepMode = _nxOptionsModel.BRepMode;
		Options.BlackAndWhite = _nxOptionsModel.BlackAndWhite;
		Options.CheckForMissingParts = _nxOptionsModel.CheckForMissingParts;
		Options.ConstructionAndReferences = _nxOptionsModel.ImportConstructionAndReferences;
		Options.ConstructionEntities = _nxOptionsModel.ImportConstructionEntities;
		Options.DocumentTypes = _nxOptionsModel.DocumentTypes;
		Options.FeatureTrees = _nxOptionsModel.ImportFeatureTrees;
		Options.FittedCamera = _nxOptionsModel.FittedCamera;
		Options.ReferenceSets = _nxOptionsModel.ReferenceSets;
		// PreferredReferenceSet is copied as a separate value from the ReferenceSets setting above
		// it.
		Options.PreferredReferenceSet = _nxOptionsModel.PreferredReferenceSet;
		Options.HiddenEntities = _nxOptionsModel.ImportHiddenEntities;
		Options.HiddenObjects = _nxOptionsModel.ImportHiddenObjects;
		Options.LineThickness = _nxOptionsModel.LineThickness;
		Options.PMI = _nxOptionsModel.ImportPMI;
		// Builds a System.Drawing.Color from the PMI color's four components.
		Options.PMIColor = Color.FromArgb(_nxOptionsModel.PMIColor.A, _nxOptionsModel.PMIColor.R, _nxOptionsModel.PMIColor.G, _nxOptionsModel.PMIColor.B);
		// Falls back to "Arial Unicode MS" when PMIFont is null, is not a FontModel, or has a null
		// Name.
		Options.PMIFont = (_nxOptionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
		Options.PMIOverrideColor = _nxOptionsModel.PMIOverrideColor;
		Options.PMIOverrideFont = _nxOptionsModel.PMIOverrideFont;
		Options.PMIPrecision = _nxOptionsModel.PMIPrecision;
		Options.PMIUnits = _nxOptionsModel.PMIUnits;
		Options.RecursiveDirectorySearch = _nxOptionsModel.RecursiveDirectorySearch;
		Options.SearchDirectories = _nxOptionsModel.SearchDirectories;
		Options.Sew = _nxOptionsModel.Sew;
		Options.SewingTolerance = _nxOptionsModel.SewingTolerance;
		Options.ShadedViews = _nxOptionsModel.ShadedViews;
		Options.Solids = _nxOptionsModel.ImportSolids;
		Options.Surfaces = _nxOptionsModel.ImportOpenShells;
		Options.TessellationAngleTolerance = _nxOptionsModel.TessellationAngleTolerance;
		Options.TessellationChordHeightLimit = _nxOptionsModel.TessellationChordHeightLimit;
		Options.TessellationChordHeightRatio = _nxOptionsModel.TessellationChordHeightRatio;
		Options.TessellationChordLimitType = _nxOptionsModel.TessellationChordLimitType;
		Options.TessellationLevel = _nxOptionsModel.TessellationLevel;
		Options.TessellationMaximumStitchLength = _nxOptionsModel.TessellationMaximumStitchLength;
		Options.TessellationGridAligned = _nxOptionsModel.TessellationGridAligned;
		Options.Wireframes = _nxOptionsModel.ImportWireframes;
		Options.PreventThumbnailCreation = _nxOptionsModel.PreventThumbnailCreation;
		Options.LoadSurfacesOnDemand = _nxOptionsModel.LoadSurfacesOnDemand;
		Options.StaticModelEnabled = _nxOptionsModel.StaticModelEnabled;
		Options.FrontFacingPMI = _nxOptionsModel.FrontFacingPMI;
		Options.FrontRenderedPMI = _nxOptionsModel.FrontRenderedPMI;
		Options.HidePMIOnLoad = _nxOptionsModel.HidePMIOnLoad;
	}

	public override void UpdateOptionModel(OptionModel changedOptionModel)
	{
		// The base handling comes first, and then the sync copies the options model's current
		// values into Options.
		base.UpdateOptionModel(changedOptionModel);
		UpdateImportExportOptions();
	}

	public override ImportModel Copy()
	{
		// The new instance runs the full constructor, so the copy gets its own options model
		// loaded from settings before the base Copy receives it.
		return Copy(new NXImportModel());
	}

	public NXImportModel()
		: base(new NXOptions())
	{
		// The field is assigned and initialized before UpdateImportExportOptions reads it. If the
		// calls are reordered, the sync would run against a null or uninitialized model.
		_nxOptionsModel = new NXOptionsModel(this, new ApplicationSettingsWrapper(ImportNXSettings.Default));
		_nxOptionsModel.InitializeOptions();
		OptionsModel = _nxOptionsModel;
		UpdateImportExportOptions();
	}
}
