/*
 * Connects the graphics-layer OBJ import model to a UI options model loaded from the stored OBJ
 * settings. It copies five values into Options: solids, open shells, thumbnail suppression,
 * on-demand surfaces and the static model flag. It syncs once in the constructor and again after
 * every UpdateOptionModel call, and Copy starts from a newly constructed instance.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.IO.Options;

namespace SpinFire.UI.Graphics.Models.Import;

public class OBJImportModel : SpinFire.Graphics.Models.Import.OBJImportModel
{
	private readonly OBJOptionsModel _OBJOptionsModel;

	/// <summary>
	/// ImportOpenShells is the value that feeds Options.Surfaces.
	/// </summary>
	internal override void UpdateImportExportOptions()
	{
		Options.Solids = _OBJOptionsModel.ImportSolids;
		Options.Surfaces = _OBJOptionsModel.ImportOpenShells;
		Options.PreventThumbnailCreation = _OBJOptionsModel.PreventThumbnailCreation;
		Options.LoadSurfacesOnDemand = _OBJOptionsModel.LoadSurfacesOnDemand;
		Options.StaticModelEnabled = _OBJOptionsModel.StaticModelEnabled;
	}

	public override void UpdateOptionModel(OptionModel changedOptionModel)
	{
		base.UpdateOptionModel(changedOptionModel);
		UpdateImportExportOptions();
	}
	
	public override ImportModel Copy()
	{
		return Copy(new OBJImportModel());
	}

	public OBJImportModel()
		: base(new OBJOptions())
	{
		// The field is assigned and initialized before the sync that reads it.
		_OBJOptionsModel = new OBJOptionsModel(this, new ApplicationSettingsWrapper(ImportOBJSettings.Default));
		_OBJOptionsModel.InitializeOptions();
		OptionsModel = _OBJOptionsModel;
		UpdateImportExportOptions();
	}
}
