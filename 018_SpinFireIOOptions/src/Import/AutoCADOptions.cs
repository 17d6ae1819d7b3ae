/*
 * Holds the AutoCAD import settings as a plain mutable bag with no base class. Each property reads
 * and writes its own private field with no checks, and the constructor gives every property a
 * starting value. Nothing here links one property to another, so combinations such as
 * BlackAndWhite with LineThickness, or Wireframes with HiddenObjects, are stored as given and left
 * to the code that reads them.
 */
namespace SpinFire.IO.Options.Import
{
	public sealed class AutoCADOptions
	{
		public bool BlackAndWhite
		{
			get
			{
				return this.blackAndWhite;
			}
			set
			{
				this.blackAndWhite = value;
			}
		}

		public bool HiddenObjects
		{
			get
			{
				return this.hiddenObjects;
			}
			set
			{
				this.hiddenObjects = value;
			}
		}

		public bool Wireframes
		{
			get
			{
				return this.wireframes;
			}
			set
			{
				this.wireframes = value;
			}
		}

		public AutoCADModelLayoutToPaperSpaceViewType ModelLayoutToPaperSpaceViewType
		{
			get
			{
				return this.modelLayoutToPaperSpaceViewType;
			}
			set
			{
				this.modelLayoutToPaperSpaceViewType = value;
			}
		}

		public AutoCADUnits AutoCADDefaultUnits
		{
			get
			{
				return this.autoCADDefaultUnits;
			}
			set
			{
				this.autoCADDefaultUnits = value;
			}
		}

		/// <summary>
		/// A single string for the font directory setting; it is stored without splitting, trimming
		/// or path checks, so its format is entirely up to the caller and the reader.
		/// </summary>
		public string FontDirectories
		{
			get
			{
				return this.fontDirectories;
			}
			set
			{
				this.fontDirectories = value;
			}
		}

		public AutoCADRenderModelType RenderModelType
		{
			get
			{
				return this.renderModelType;
			}
			set
			{
				this.renderModelType = value;
			}
		}

		public DocumentTypes DocumentTypes
		{
			get
			{
				return this.documentTypes;
			}
			set
			{
				this.documentTypes = value;
			}
		}

		public bool PreventThumbnailCreation
		{
			get
			{
				return this.preventThumbnailCreation;
			}
			set
			{
				this.preventThumbnailCreation = value;
			}
		}

		public bool LineThickness
		{
			get
			{
				return this.lineThickness;
			}
			set
			{
				this.lineThickness = value;
			}
		}

		/// <summary>
		/// Assigns all ten properties, so no field is left at its type default: both document
		/// types, automatic render model, millimeters for AutoCADDefaultUnits, the default paper
		/// space view type, wireframes and line thickness on, and thumbnails, hidden objects and
		/// black and white off.
		/// </summary>
		public AutoCADOptions()
		{
			this.DocumentTypes = DocumentTypes.Both;
			this.RenderModelType = AutoCADRenderModelType.Auto;
			// Starts as an empty string rather than null, so readers can use it without a null
			// check until a caller passes null through the setter, which accepts it.
			this.FontDirectories = string.Empty;
			this.AutoCADDefaultUnits = AutoCADUnits.Millimeters;
			this.ModelLayoutToPaperSpaceViewType = AutoCADModelLayoutToPaperSpaceViewType.Default;
			this.Wireframes = true;
			this.PreventThumbnailCreation = false;
			this.HiddenObjects = false;
			this.BlackAndWhite = false;
			this.LineThickness = true;
		}

		private bool blackAndWhite;

		private bool hiddenObjects;

		private bool wireframes;

		private AutoCADModelLayoutToPaperSpaceViewType modelLayoutToPaperSpaceViewType;

		private AutoCADUnits autoCADDefaultUnits;

		private string fontDirectories;

		private AutoCADRenderModelType renderModelType;

		private DocumentTypes documentTypes;

		private bool preventThumbnailCreation;

		private bool lineThickness;
	}
}
