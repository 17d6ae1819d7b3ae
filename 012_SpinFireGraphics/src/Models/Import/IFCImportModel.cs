/*
 * Describes IFC import (.ifc, .ifczip). It derives straight from the Exchange model, so below its
 * own settings the kit has only the default, solid and surface settings, with no BRep,
 * tessellation, PMI or search-folder settings. Its properties forward to the single IFCOptions
 * object.
 */
using static HPS.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
	public class IFCImportModel : ExchangeImportModel, IImportHiddenObjects, IImportWireframes
	{
		public bool ImportHiddenObjects { get => Options.HiddenObjects; set => Options.HiddenObjects = value; }
		public bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }

		public IFCOptions Options { get; }

		public override ImportOptionsKit GetImportOptionsKit()
		{
			// Adds attributes, hidden objects and wireframes, plus the IFC-only edge, face
			// optimization and metadata settings.
			return base.GetImportOptionsKit()
					   .SetAttributes(Options.Attributes)
					   .SetHiddenObjects(Options.HiddenObjects)
					   .SetIFCEdges(Options.Edges)
					   .SetIFCFaceOptimization(Options.FaceOptimization)
					   .SetIFCMetadata(Options.Metadata)
					   .SetWireframes(Options.Wireframes);
		}

		public override void UpdateOptionModel(Options.OptionModel changedOptionModel)
		{
			base.UpdateOptionModel(changedOptionModel);
			// The base update runs first, then the typed IFCOptions are refreshed.
			UpdateOptions<IFCOptions>(Options);
		}

		public override ImportModel Copy()
		{
			return Copy(new IFCImportModel());
		}

		public IFCImportModel(IFCOptions ifcOptions) : base("IFC",
															 ifcOptions,
															 new ImportExportOptionsModel("IFC", ImportExportModel.GetSettings(ifcOptions)))
		{
			DisplayName = "Industry Foundation Classes (IFC)";
			ContentTypes = new List<ZetaLongPaths.ZlpContentType> { ZetaLongPaths.ZlpContentType.IFC };
			Extensions = ".ifc, .ifczip";
			ExtensionRegexPattern = @"\.(ifc|ifczip)$";
			// Set after base construction; the forwarding properties dereference it.
			Options = ifcOptions;
		}
		public IFCImportModel() : this(new IFCOptions())
		{
		}
	}
}
