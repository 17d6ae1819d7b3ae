/*
 * Describes IGES import (.igs, .iges) built on the BRep model, so its kit carries BRep and
 * tessellation settings but no PMI. Drawing, entity and document-type properties forward to the
 * single IGESOptions object. GetImportOptionsKit adds construction, hidden-object and wireframe
 * settings. Unlike the CATIA and I-DEAS models, it sets no search folders.
 */
using static HPS.Exchange;
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
	/// <summary>
	/// INitial model for IGES importing
	/// </summary>
	public class IGESImportModel : ExchangeImportWithBRepModel, IDrawingOptions, IImportConstructionEntities, IImportDocumentTypes, IImportHiddenEntities, IImportHiddenObjects, IImportWireframes
	{
		public IGESOptions Options { get; }

		public bool BlackAndWhite { get => Options.BlackAndWhite; set => Options.BlackAndWhite = value; }
		
		public bool LineThickness { get => Options.LineThickness; set => Options.LineThickness = value; }

		public bool ImportConstructionEntities { get => Options.ConstructionEntities; set => Options.ConstructionEntities = value; }

		public SpinFire.IO.Options.Import.DocumentTypes DocumentTypes
		{
			// Converts between enum types by member name; a name the target type lacks makes
			// Enum.Parse throw an ArgumentException.
			get => (SpinFire.IO.Options.Import.DocumentTypes)System.Enum.Parse(typeof(SpinFire.IO.Options.Import.DocumentTypes), Options.DocumentTypes.ToString());
			set => Options.DocumentTypes = (SpinFire.IO.Options.Import.DocumentTypes)System.Enum.Parse(typeof(SpinFire.IO.Options.Import.DocumentTypes), value.ToString());
		}

		public bool ImportHiddenEntities { get => Options.HiddenEntities; set => Options.HiddenEntities = value; }

		public bool ImportHiddenObjects { get => Options.HiddenObjects; set => Options.HiddenObjects = value; }

		public bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }
		public override ConstructionAndReferences ImportConstructionAndReferences { get => Options.ConstructionAndReferences; set => Options.ConstructionAndReferences = value; }

		public override void UpdateOptionModel(Options.OptionModel changedOptionModel)
		{
			base.UpdateOptionModel(changedOptionModel);
			// The base update runs first, then the typed IGESOptions are refreshed.
			UpdateOptions<IGESOptions>(Options);
		}

		public override ImportOptionsKit GetImportOptionsKit()
		{
			// Any ConstructionAndReferences value but DoNotImport becomes true.
			return base.GetImportOptionsKit()
					   .SetConstructionAndReferences(ImportConstructionAndReferences != ConstructionAndReferences.DoNotImport)
					   .SetHiddenObjects(ImportHiddenObjects)
					   .SetWireframes(ImportWireframes);
		}

		public override ImportModel Copy()
		{
			// Copies into a model built with fresh default IGESOptions through the base Copy
			// overload.
			return Copy(new IGESImportModel());
		}

		public IGESImportModel(IGESOptions igesOptions) : base("IGES",
																igesOptions,
																new ImportExportOptionsModel("IGES", ImportExportModel.GetSettings(igesOptions)))
		{
			DisplayName = IGESName;
			ContentTypes = new List<ZetaLongPaths.ZlpContentType>() { ZetaLongPaths.ZlpContentType.IGES };
			Extensions = ".igs, .iges";
			ExtensionRegexPattern = @"\.(igs|iges)$";
			// Options is set after the base constructors run; until then the forwarding properties
			// would read null.
			Options = igesOptions;
		}
		public IGESImportModel() : this(new IGESOptions())
		{
		}
	}
}
