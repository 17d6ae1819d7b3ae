/*
 * Holds seven import settings in plain backing fields and implements IThumbnailGenerator; the
 * constructor assigns all seven, starting Wireframes, Solids and Surfaces true, DefaultUnits at
 * Unknown, and the other three flags false.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class U3DOptions : IThumbnailGenerator
    {
        public U3DOptions()
        {
            Wireframes = true;
            DefaultUnits = DefaultUnits.Unknown;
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
        /// DefaultUnits shares its name with its enum type, so DefaultUnits.Unknown in the
        /// constructor resolves to the enum member rather than to this property.
        /// </summary>
        private DefaultUnits defaultUnits;
        
        public DefaultUnits DefaultUnits
        {
            get { return defaultUnits; }
            set { defaultUnits = value; }
        }

        /// <summary>
        /// Wireframes, Surfaces and Solids are independent; turning all three off is accepted with
        /// no check.
        /// </summary>
        private bool wireframes;
        
        public bool Wireframes
        {
            get { return wireframes; }
            set { wireframes = value; }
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
