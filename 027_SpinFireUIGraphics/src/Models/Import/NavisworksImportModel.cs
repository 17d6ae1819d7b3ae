/*
 * Connects the graphics-layer Navisworks import model to a UI options model loaded from the stored
 * Navisworks settings. It copies a short set of values into Options: solids, open shells,
 * thumbnail suppression, on-demand surfaces and the static model flag. It syncs once at
 * construction and again after each UpdateOptionModel call.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.IO.Options;

namespace SpinFire.UI.Graphics.Models.Import;

public class NavisworksImportModel : SpinFire.Graphics.Models.Import.NavisworksImportModel
{
	private readonly NavisworksOptionsModel _navisworksOptionsModel;

	/// <summary>
	/// Only these five values are synced; ImportOpenShells feeds Surfaces.
	/// </summary>
	internal override void UpdateImportExportOptions()
	{
		Options.Solids = _navisworksOptionsModel.ImportSolids;
		Options.Surfaces = _navisworksOptionsModel.ImportOpenShells;
		Options.PreventThumbnailCreation = _navisworksOptionsModel.PreventThumbnailCreation;
		Options.LoadSurfacesOnDemand = _navisworksOptionsModel.LoadSurfacesOnDemand;
		Options.StaticModelEnabled = _navisworksOptionsModel.StaticModelEnabled;
	}

	public override void UpdateOptionModel(OptionModel changedOptionModel)
	{
		base.UpdateOptionModel(changedOptionModel);
		UpdateImportExportOptions();
	}
	
	public override ImportModel Copy()
	{
		return Copy(new NavisworksImportModel());
	}

	public NavisworksImportModel()
		: base(new NavisworksOptions())
	{
		// The options model is initialized before the first sync reads it.
		_navisworksOptionsModel = new NavisworksOptionsModel(this, new ApplicationSettingsWrapper(ImportNavisworksSettings.Default));
		_navisworksOptionsModel.InitializeOptions();
		OptionsModel = _navisworksOptionsModel;
		UpdateImportExportOptions();
	}
}
