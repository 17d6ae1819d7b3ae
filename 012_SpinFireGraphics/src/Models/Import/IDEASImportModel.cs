/*
 * Describes I-DEAS import (.mf1, .arc, .unv, .pkg) and maps IDEASOptions onto the kit built by the
 * BRep and PMI bases. Its properties, including the chosen Configuration, forward to the single
 * Options object. GetImportOptionsKit adds attributes, hidden objects, wireframes and search
 * folders.
 */
using static HPS.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
	public class IDEASImportModel : ExchangeImportWithBRepAndPMIModel, ISelectConfiguration, IImportHiddenObjects, IImportWireframes
	{
		public IDEASOptions Options { get; }

		public ConfigurationTypes Configuration { get => Options.Configuration; set => Options.Configuration = value; }

		public bool ImportHiddenObjects { get => Options.HiddenObjects; set => Options.HiddenObjects = value; }

		public bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }

		public override ImportOptionsKit GetImportOptionsKit()
		{
			var result = base.GetImportOptionsKit()
							 .SetAttributes(Options.Attributes)
							 .SetHiddenObjects(ImportHiddenObjects)
							 .SetWireframes(ImportWireframes);

			// Relative folders resolve against FilePath at this moment; with no FilePath they are
			// passed as written.
			SetSearchDirectories(Options.SearchDirectories,
									result,
									Options.RecursiveDirectorySearch);

			return result;
		}

		public override void UpdateOptionModel(Options.OptionModel changedOptionModel)
		{
			base.UpdateOptionModel(changedOptionModel);
			// The base update runs before the typed IDEASOptions are refreshed.
			UpdateOptions<IDEASOptions>(Options);
		}

		public override ImportModel Copy()
		{
			// A target with fresh default options is built and passed to the base Copy overload.
			return Copy(new IDEASImportModel());
		}

		public IDEASImportModel(IDEASOptions ideasOptions) : base("Ideas",
																   ideasOptions,
																   new ImportExportOptionsModel("Ideas", ImportExportModel.GetSettings(ideasOptions)))
		{
			DisplayName = "I-DEAS";
			ContentTypes = new List<ZetaLongPaths.ZlpContentType>() { ZetaLongPaths.ZlpContentType.IDEAS };
			Extensions = ".mf1, .arc, .unv, .pkg";
			ExtensionRegexPattern = @"\.(mf1|arc|unv|pkg)$";
			// Assigned after base construction, so the forwarding properties work only once the
			// constructor finishes.
			Options = ideasOptions;
		}
		public IDEASImportModel() : this(new IDEASOptions())
		{
		}
	}
}
