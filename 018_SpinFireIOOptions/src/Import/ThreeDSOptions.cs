/*
 * Holds five import flags in plain backing fields and implements IThumbnailGenerator; the
 * constructor assigns all five, starting Solids and Surfaces true and the other three false.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class ThreeDSOptions : IThumbnailGenerator
    {
        public ThreeDSOptions()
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

        /// <summary>
        /// Surfaces and LoadSurfacesOnDemand are separate fields; setting one never changes the
        /// other, so LoadSurfacesOnDemand can be true while Surfaces is false.
        /// </summary>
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
