/*
 * Holds the same five import flags as the other thumbnail-generating options, but derives from
 * TessellationOptions, whose constructor runs before this one, so the defaults set here are
 * applied after any the base sets.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class ThreeMFOptions : TessellationOptions, IThumbnailGenerator
    {
        /// <summary>
        /// Assigns every property declared in this class, starting Solids and Surfaces true;
        /// inherited properties keep whatever TessellationOptions gives them.
        /// </summary>
        public ThreeMFOptions()
        {
            Solids = true;
            Surfaces = true;
            StaticModelEnabled = false;
            PreventThumbnailCreation = false;
            LoadSurfacesOnDemand = false;
        }
        
        private bool preventThumbnailCreation;
        
        public bool PreventThumbnailCreation
        {
            get { return preventThumbnailCreation; }
            set { preventThumbnailCreation = value; }
        }

        private bool loadSurfacesOnDemand;
        
        public bool LoadSurfacesOnDemand
        {
            get { return loadSurfacesOnDemand; }
            set { loadSurfacesOnDemand = value; }
        }

        private bool staticModelEnabled;
        
        public bool StaticModelEnabled
        {
            get { return staticModelEnabled; }
            set { staticModelEnabled = value; }
        }

        private bool surfaces;
        
        public bool Surfaces
        {
            get { return surfaces; }
            set { surfaces = value; }
        }

        private bool solids;
        
        public bool Solids
        {
            get { return solids; }
            set { solids = value; }
        }
    }
}
