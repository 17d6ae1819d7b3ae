/*
 * Import flags for thumbnails, on-demand surface loading and static models.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IExchangeImportModel
	{
		bool PreventThumbnailCreation { get; set; }
		bool LoadSurfacesOnDemand { get; set; }
		bool StaticModelEnabled { get; set; }
	}
}
