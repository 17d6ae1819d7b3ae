/*
 * Describes CATIA V5 import: the files it accepts (parts, products, shapes, CGR and drawings) and
 * how its CATIAV5Options become an HPS Exchange ImportOptionsKit. Most properties read and write
 * straight through to the one Options object given at construction, so the UI, the options model
 * and the kit all see the same values. GetImportOptionsKit first lets the base chain fill the kit
 * (Exchange defaults, then BRep and tessellation, then PMI). It then adds the CATIA V5 settings,
 * the search folders and the cache.
 */
using static HPS.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.IO.Options.Import;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
	/// <summary>
	/// Model for CATIA V5 import.
	/// </summary>
	public class CATIAV5ImportModel : ExchangeImportWithBRepAndPMIModel, ICheckForMissingParts, IHasDrawingExtension, ILoadOnlyAssemblyTree, IDrawingOptions, IImportFeatureTrees, IImportHiddenObjects, IImportWireframes, IImportHiddenEntities, IImportConstructionEntities, IParallelImport
	{
		public CATIAV5Options Options { get; }

		public virtual bool CheckForMissingParts { get => Options.CheckForMissingParts; set => Options.CheckForMissingParts = value; }

		private readonly string drawingExtensionRegexPattern;

		public virtual string DrawingExtensionRegexPattern => drawingExtensionRegexPattern;

		public string AssemblyExtensions => ".CATProduct";

		public virtual bool BlackAndWhite { get => Options.BlackAndWhite; set => Options.BlackAndWhite = value; }

		public virtual bool LineThickness { get => Options.LineThickness; set => Options.LineThickness = value; }

		public virtual bool ImportHiddenObjects { get => Options.HiddenObjects; set => Options.HiddenObjects = value; }

		public virtual bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }

		public virtual bool ImportHiddenEntities { get => Options.HiddenEntities; set => Options.HiddenEntities = value; }

		public virtual bool ImportConstructionEntities { get => Options.ConstructionEntities; set => Options.ConstructionEntities = value; }

		public override ConstructionAndReferences ImportConstructionAndReferences { get => Options.ConstructionAndReferences; set => Options.ConstructionAndReferences = value; }

		public bool ImportFeatureTrees { get => Options.FeatureTrees; set => Options.FeatureTrees = value; }

		public bool ParallelImportEnabled => Options.ParallelImportEnable;

		public bool AutoCPUs => Options.ParallelImportAutoCPUs;

		public int CPUPercentage => Options.ParallelImportCPUPercentage;

		/// <summary>
		/// Lets the base react to the changed option model first, then refreshes the typed
		/// CATIAV5Options instance that these properties forward to.
		/// </summary>
		public override void UpdateOptionModel(Options.OptionModel changedOptionModel)
		{
			base.UpdateOptionModel(changedOptionModel);
			UpdateOptions<CATIAV5Options>(Options);
		}

		public override ImportOptionsKit GetImportOptionsKit()
		{
			// The kit takes construction and references only as on or off, so any choice other
			// than DoNotImport turns them on.
			var result = base.GetImportOptionsKit()
						 .SetAttributes(Options.Attributes)
						 .SetConstructionAndReferences(ImportConstructionAndReferences != ConstructionAndReferences.DoNotImport)
						 .SetDefaultUnits(Options.DefaultUnits)
						 .SetHiddenObjects(Options.HiddenObjects)
						 .SetWireframes(Options.Wireframes)
						 .SetFeatureTrees(Options.FeatureTrees);

			// Search folders are resolved against FilePath as it stands when the kit is built.
			// FilePath must already be set for relative folders to be made absolute and for the
			// file's own folder to be added.
			SetSearchDirectories(Options.SearchDirectories,
							     result,
							     Options.RecursiveDirectorySearch);

			// The cache is turned on only when a path is given. A blank or whitespace-only path
			// leaves the kit's default cache setting.
			if (!string.IsNullOrWhiteSpace(Options.CachePath))
				result.SetCatiaV5Cache(true, Options.CachePath);

			return result;
		}

		public override ImportModel Copy()
		{
			// Builds a target with fresh default CATIAV5Options and hands it to the base Copy
			// overload.
			return Copy(new CATIAV5ImportModel());
		}

		public CATIAV5ImportModel(CATIAV5Options catiaV5Options) : base("CATIAV5",
																		catiaV5Options,
																		new ImportExportOptionsModel("CATIAV5", ImportExportModel.GetSettings(catiaV5Options)))
		{
			DisplayName = "CATIA V5";
			ContentTypes = new List<ZetaLongPaths.ZlpContentType>() { ZetaLongPaths.ZlpContentType.CATIA, ZetaLongPaths.ZlpContentType.CATIA_Drawing };
			Extensions = ".CATPart, .CATProduct, .CATShape, .cgr, .CATDrawing";
			ExtensionRegexPattern = @"\.(catpart|catproduct|catshape|cgr|catdrawing)$";
			// Matches only the drawing extension, which is one of the five in
			// ExtensionRegexPattern, so drawings can be told apart from 3D files.
			drawingExtensionRegexPattern = @"\.catdrawing$";
			// Options is assigned only after all base constructors have run, so the forwarding
			// properties can't be used during base construction.
			Options = catiaV5Options;
		}

		public CATIAV5ImportModel() : this(new CATIAV5Options())
		{
		}
	}
}
