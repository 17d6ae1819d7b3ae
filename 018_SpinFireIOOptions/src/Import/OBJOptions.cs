/*
 * Carries the OBJ import settings by implementing the exchange-options interface directly instead
 * of deriving from the B-rep base. It therefore declares its own solid, surface, thumbnail and
 * loading flags.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class OBJOptions : Interfaces.IExchangeOptions
    {
        public bool PreventThumbnailCreation { get; set; }

        public bool LoadSurfacesOnDemand { get; set; }

        public bool StaticModelEnabled { get; set; }

        public bool Surfaces { get; set; }

        public bool Solids { get; set; }

        public OBJOptions()
        {
            Solids = true;
            Surfaces = true;
            StaticModelEnabled = false;
            PreventThumbnailCreation = false;
            LoadSurfacesOnDemand = false;
        }
    }
}
