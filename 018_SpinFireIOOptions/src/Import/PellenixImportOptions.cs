/*
 * Holds the Pellenix import settings as six independent boolean flags behind ILoadOnDemandOptions.
 * Each property reads and writes its own field with no checks and no link to the others. The
 * constructor assigns five of them; FrontFacingPMI is the one it leaves alone.
 */
using SpinFire.IO.Options.Interfaces;
namespace SpinFire.IO.Options.Import
{
	public sealed class PellenixImportOptions : ILoadOnDemandOptions
	{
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

		public bool LoadSurfacesOnDemand
		{
			get
			{
				return this.loadSurfacesOnDemand;
			}
			set
			{
				this.loadSurfacesOnDemand = value;
			}
		}

		public bool StaticModelEnabled
		{
			get
			{
				return this.staticModelEnabled;
			}
			set
			{
				this.staticModelEnabled = value;
			}
		}

		/// <summary>
		/// The constructor does not assign this flag, so a new instance has it at false, the
		/// default for bool.
		/// </summary>
		public bool FrontFacingPMI
		{
			get
			{
				return this.frontFacingPMI;
			}
			set
			{
				this.frontFacingPMI = value;
			}
		}

		public bool Surfaces
		{
			get
			{
				return this.surfaces;
			}
			set
			{
				this.surfaces = value;
			}
		}

		public bool Solids
		{
			get
			{
				return this.solids;
			}
			set
			{
				this.solids = value;
			}
		}

		/// <summary>
		/// Solids and surfaces start on; the static model, load on demand and thumbnail prevention
		/// start off, the same values NavisworksOptions uses.
		/// </summary>
		public PellenixImportOptions()
		{
			this.Solids = true;
			this.Surfaces = true;
			this.StaticModelEnabled = false;
			this.PreventThumbnailCreation = false;
			this.LoadSurfacesOnDemand = false;
		}

		private bool preventThumbnailCreation;

		private bool loadSurfacesOnDemand;

		private bool staticModelEnabled;

		private bool frontFacingPMI;

		private bool surfaces;

		private bool solids;
	}
}
