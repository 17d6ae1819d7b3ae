/*
 * Holds seven import settings in plain backing fields and implements IThumbnailGenerator; the
 * constructor assigns every one, starting DefaultUnits at Unknown, Wireframes, Solids and Surfaces
 * true, and the remaining flags false.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class VRMLOptions : IThumbnailGenerator
    {
        public VRMLOptions()
        {
            // The property shares its name with its enum type, so DefaultUnits.Unknown here
            // resolves to the enum member, not to the property being assigned.
            DefaultUnits = DefaultUnits.Unknown;
            Wireframes = true;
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
        /// Wireframes, Surfaces and Solids are separate fields with no cross-checks, so all three
        /// may be false together.
        /// </summary>
        private bool wireframes;
        
        public bool Wireframes
        {
            get { return wireframes; }
            set { wireframes = value; }
        }

        private DefaultUnits defaultUnits;
        
        public DefaultUnits DefaultUnits
        {
            get { return defaultUnits; }
            set { defaultUnits = value; }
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
