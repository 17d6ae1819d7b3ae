/*
 * Carries the Revit import settings through the exchange-options interface rather than the B-rep
 * base. Its five flags and their defaults match OBJOptions member for member, with solids and
 * surfaces on and the rest off.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class RevitOptions : Interfaces.IExchangeOptions
    {
        public bool PreventThumbnailCreation { get; set; }

        public bool LoadSurfacesOnDemand { get; set; }

        public bool StaticModelEnabled { get; set; }

        public bool Surfaces { get; set; }

        public bool Solids { get; set; }

        public RevitOptions()
        {
            Solids = true;
            Surfaces = true;
            StaticModelEnabled = false;
            PreventThumbnailCreation = false;
            LoadSurfacesOnDemand = false;
        }
    }
}
