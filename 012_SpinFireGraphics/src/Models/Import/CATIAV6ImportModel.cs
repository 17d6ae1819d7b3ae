/*
 * Describes CATIA V6 import of .3dxml files and maps its CATIAV6Options onto an HPS Exchange
 * ImportOptionsKit. Its properties forward to the single Options object. GetImportOptionsKit
 * extends the kit built by the BRep and PMI bases with construction, hidden-object, wireframe and
 * search-folder settings.
 */
using static HPS.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using System;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
	/// <summary>
	/// Model for CATIA V6 import.
	/// </summary>
	public class CATIAV6ImportModel : ExchangeImportWithBRepAndPMIModel, IDrawingOptions, IImportConstructionEntities, IImportDocumentTypes, IImportHiddenEntities, IImportHiddenObjects, IImportWireframes
	{
		public bool BlackAndWhite { get => Options.BlackAndWhite; set => Options.BlackAndWhite = value; }

		public bool LineThickness { get => Options.LineThickness; set => Options.LineThickness = value; }

		public bool ImportConstructionEntities { get => Options.ConstructionEntities; set => Options.ConstructionEntities = value; }

		public IO.Options.Import.DocumentTypes DocumentTypes
		{
			// Converts by member name through ToString and Enum.Parse, so both enum types must
			// share names. A name missing from the target type makes Enum.Parse throw.
			get => (IO.Options.Import.DocumentTypes)Enum.Parse(typeof(IO.Options.Import.DocumentTypes), Options.DocumentTypes.ToString());
			set => Options.DocumentTypes = (IO.Options.Import.DocumentTypes)Enum.Parse(typeof(IO.Options.Import.DocumentTypes), value.ToString());
		}

		public bool ImportHiddenEntities { get => Options.HiddenEntities; set => Options.HiddenEntities = value; }

		public bool ImportHiddenObjects { get => Options.HiddenObjects; set => Options.HiddenObjects = value; }

		public bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }

		public CATIAV6Options Options { get; }

		public override ConstructionAndReferences ImportConstructionAndReferences { get => Options.ConstructionAndReferences; set => Options.ConstructionAndReferences = value; }

		public override ImportOptionsKit GetImportOptionsKit()
		{
			// Construction and references become a plain on or off flag: any value but DoNotImport
			// turns them on.
			var result = base.GetImportOptionsKit()
							 .SetConstructionAndReferences(ImportConstructionAndReferences != ConstructionAndReferences.DoNotImport)
							 .SetHiddenObjects(ImportHiddenObjects)
							 .SetWireframes(ImportWireframes);

			// Relative search folders are resolved against FilePath only if FilePath is set when
			// this runs.
			SetSearchDirectories(Options.SearchDirectories,
									result,
									Options.RecursiveDirectorySearch);

			return result;
		}

		public override void UpdateOptionModel(Options.OptionModel changedOptionModel)
		{
			base.UpdateOptionModel(changedOptionModel);
			// The base update runs first, then the typed CATIAV6Options are refreshed.
			UpdateOptions<CATIAV6Options>(Options);
		}

		public override ImportModel Copy()
		{
			return Copy(new CATIAV6ImportModel());
		}

		public CATIAV6ImportModel(CATIAV6Options catiaV6Options) : base("CATIAV6",
																   catiaV6Options,
																   new ImportExportOptionsModel("CATIAV6", ImportExportModel.GetSettings(catiaV6Options)))
		{
			DisplayName = "CATIA V6";
			ContentTypes = new List<ZetaLongPaths.ZlpContentType>() { ZetaLongPaths.ZlpContentType.CATIAV6 };
			Extensions = ".3dxml";
			ExtensionRegexPattern = @"\.(3dxml)$";
			// Assigned after base construction; before this line the forwarding properties would
			// dereference null.
			Options = catiaV6Options;
		}
		public CATIAV6ImportModel() : this(new CATIAV6Options())
		{
		}
	}
}
