/*
 * Holds the Navisworks import settings as five independent boolean flags behind
 * ILoadOnDemandOptions. Each property reads and writes its own field with no checks and no link to
 * the others, so for example LoadSurfacesOnDemand can be true while Surfaces is false. The
 * constructor sets all five.
 */
using SpinFire.IO.Options.Interfaces;
namespace SpinFire.IO.Options.Import
{
	/// <summary>
	/// Has the same shape and defaults as PellenixImportOptions, without FrontFacingPMI.
	/// </summary>
	public sealed class NavisworksOptions : ILoadOnDemandOptions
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
		/// start off.
		/// </summary>
		public NavisworksOptions()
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

		private bool surfaces;

		private bool solids;
	}
}
