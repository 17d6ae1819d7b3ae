/*
 * Holds the CATIA V4 import settings, adding fifteen properties to those inherited from
 * PMIBRepAndTessellationOptions. Each property is a bare wrapper over its own field and accepts
 * any value, including null for the two strings. Several settings come in look-alike pairs that
 * are stored independently: ConstructionEntities beside the ConstructionAndReferences enum, and
 * HiddenEntities beside HiddenObjects, so changing one never changes the other. The constructor
 * sets every one of the fifteen, giving each a defined starting value.
 */
namespace SpinFire.IO.Options.Import
{
	public sealed class CATIAV4Options : PMIBRepAndTessellationOptions
	{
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

		/// <summary>
		/// Stores a ConfigurationTypes value as given; the constructor starts it at
		/// ConfigurationTypes.Default.
		/// </summary>
		public ConfigurationTypes Configuration
		{
			get
			{
				return this.configuration;
			}
			set
			{
				this.configuration = value;
			}
		}

		/// <summary>
		/// Kept apart from LogicalNameSearching; setting a root directory name does not switch
		/// searching on, and the constructor leaves it empty with searching off.
		/// </summary>
		public string LogicalNameForRootDirectory
		{
			get
			{
				return this.logicalNameForRootDirectory;
			}
			set
			{
				this.logicalNameForRootDirectory = value;
			}
		}

		public bool LogicalNameSearching
		{
			get
			{
				return this.logicalNameSearching;
			}
			set
			{
				this.logicalNameSearching = value;
			}
		}

		public bool ActiveFilter
		{
			get
			{
				return this.activeFilter;
			}
			set
			{
				this.activeFilter = value;
			}
		}

		public bool Attributes
		{
			get
			{
				return this.attributes;
			}
			set
			{
				this.attributes = value;
			}
		}

		public bool ConstructionEntities
		{
			get
			{
				return this.constructionEntities;
			}
			set
			{
				this.constructionEntities = value;
			}
		}

		public bool HiddenEntities
		{
			get
			{
				return this.hiddenEntities;
			}
			set
			{
				this.hiddenEntities = value;
			}
		}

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

		public bool RecursiveDirectorySearch
		{
			get
			{
				return this.recursiveDirectorySearch;
			}
			set
			{
				this.recursiveDirectorySearch = value;
			}
		}

		/// <summary>
		/// Stored as one string with no parsing; RecursiveDirectorySearch is a separate flag, so
		/// both must be set for a recursive search of these directories to be requested.
		/// </summary>
		public string SearchDirectories
		{
			get
			{
				return this.searchDirectories;
			}
			set
			{
				this.searchDirectories = value;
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

		public ConstructionAndReferences ConstructionAndReferences
		{
			get
			{
				return this.constructionAndReferences;
			}
			set
			{
				this.constructionAndReferences = value;
			}
		}

		/// <summary>
		/// Turns attributes, the active filter, hidden entities, wireframes and line thickness on,
		/// and logical name searching, construction entities, black and white, recursive search and
		/// hidden objects off; both strings start empty, not null.
		/// </summary>
		public CATIAV4Options()
		{
			this.Attributes = true;
			this.ActiveFilter = true;
			this.LogicalNameSearching = false;
			this.LogicalNameForRootDirectory = string.Empty;
			this.Configuration = ConfigurationTypes.Default;
			this.DocumentTypes = DocumentTypes.Both;
			this.ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
			this.ConstructionEntities = false;
			// HiddenEntities starts true while HiddenObjects, set further down, starts false; the
			// two are separate fields and a caller that wants both on must set each one.
			this.HiddenEntities = true;
			this.BlackAndWhite = false;
			this.LineThickness = true;
			this.RecursiveDirectorySearch = false;
			this.SearchDirectories = string.Empty;
			this.Wireframes = true;
			this.HiddenObjects = false;
		}

		private DocumentTypes documentTypes;

		private ConfigurationTypes configuration;

		private string logicalNameForRootDirectory;

		private bool logicalNameSearching;

		private bool activeFilter;

		private bool attributes;

		private bool constructionEntities;

		private bool hiddenEntities;

		private bool blackAndWhite;

		private bool lineThickness;

		private bool recursiveDirectorySearch;

		private string searchDirectories;

		private bool wireframes;

		private bool hiddenObjects;

		private ConstructionAndReferences constructionAndReferences;
	}
}
