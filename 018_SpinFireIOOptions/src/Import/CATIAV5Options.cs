/*
 * Holds the CATIA V5 import settings, adding eighteen properties to those inherited from
 * PMIBRepAndTessellationOptions. It shares most of its display and search flags with
 * CATIAV4Options but adds a cache path, default units, detail sheets, feature trees, a missing
 * parts check and three parallel import settings. Every property is a bare field wrapper with no
 * validation, and the constructor gives all eighteen a starting value so a new instance never
 * depends on type defaults.
 */
namespace SpinFire.IO.Options.Import
{
	public sealed class CATIAV5Options : PMIBRepAndTessellationOptions
	{
		public bool DetailSheets
		{
			get
			{
				return this.detailSheets;
			}
			set
			{
				this.detailSheets = value;
			}
		}

		public bool CheckForMissingParts
		{
			get
			{
				return this.checkForMissingParts;
			}
			set
			{
				this.checkForMissingParts = value;
			}
		}

		/// <summary>
		/// Any string is stored as is, null included; the constructor starts it as an empty string.
		/// </summary>
		public string CachePath
		{
			get
			{
				return this.cachePath;
			}
			set
			{
				this.cachePath = value;
			}
		}

		/// <summary>
		/// Starts at DefaultUnits.Unknown, unlike AutoCADOptions, which starts its unit setting at
		/// millimeters.
		/// </summary>
		public DefaultUnits DefaultUnits
		{
			get
			{
				return this.defaultUnits;
			}
			set
			{
				this.defaultUnits = value;
			}
		}

		public bool FeatureTrees
		{
			get
			{
				return this.featureTrees;
			}
			set
			{
				this.featureTrees = value;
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
		/// The three parallel import settings are independent fields: enabling this flag does not
		/// read or adjust ParallelImportAutoCPUs or ParallelImportCPUPercentage, and those two keep
		/// their values while this one is false.
		/// </summary>
		public bool ParallelImportEnable
		{
			get
			{
				return this.parallelImportEnable;
			}
			set
			{
				this.parallelImportEnable = value;
			}
		}

		public bool ParallelImportAutoCPUs
		{
			get
			{
				return this.parallelImportAutoCPUs;
			}
			set
			{
				this.parallelImportAutoCPUs = value;
			}
		}

		/// <summary>
		/// Any int is stored, so values below 0 or above 100 are kept as given; the constructor
		/// starts it at 50.
		/// </summary>
		public int ParallelImportCPUPercentage
		{
			get
			{
				return this.parallelImportCPUPercentage;
			}
			set
			{
				this.parallelImportCPUPercentage = value;
			}
		}

		/// <summary>
		/// Turns attributes, hidden entities, wireframes, line thickness and automatic CPU
		/// selection on, and leaves detail sheets, feature trees, the missing parts check,
		/// recursive search, hidden objects and parallel import off, with both strings empty.
		/// </summary>
		public CATIAV5Options()
		{
			this.Attributes = true;
			this.DefaultUnits = DefaultUnits.Unknown;
			this.CachePath = string.Empty;
			this.CheckForMissingParts = false;
			this.DetailSheets = false;
			this.FeatureTrees = false;
			this.ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
			this.ConstructionEntities = false;
			this.HiddenEntities = true;
			this.BlackAndWhite = false;
			this.LineThickness = true;
			this.RecursiveDirectorySearch = false;
			this.SearchDirectories = string.Empty;
			this.Wireframes = true;
			this.HiddenObjects = false;
			this.ParallelImportEnable = false;
			this.ParallelImportAutoCPUs = true;
			// Set to 50 even though ParallelImportEnable starts false, so the percentage already
			// has a value if a caller later turns parallel import on.
			this.ParallelImportCPUPercentage = 50;
		}

		private bool detailSheets;

		private bool checkForMissingParts;

		private string cachePath;

		private DefaultUnits defaultUnits;

		private bool featureTrees;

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

		private bool parallelImportEnable;

		private bool parallelImportAutoCPUs;

		private int parallelImportCPUPercentage;
	}
}
