/*
 * Declares five read-write bool properties that an implementing options type must provide; being
 * internal, only its own assembly can use it.
 */
namespace SpinFire.IO.Options.Interfaces
{
	internal interface IBRepMode
	{
		bool PreventThumbnailCreation { get; set; }

		bool LoadSurfacesOnDemand { get; set; }

		bool StaticModelEnabled { get; set; }

		bool Surfaces { get; set; }

		bool Solids { get; set; }
	}
}
