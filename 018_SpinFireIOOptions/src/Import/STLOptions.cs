/*
 * Holds import settings in plain backing fields and implements IThumbnailGenerator; the
 * constructor sets seven of the eight properties, leaving GenerateMissingEdges at the bool default
 * of false. Solids and Surfaces start true, DefaultUnits starts at Unknown, and the remaining
 * flags start false.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class STLOptions : IThumbnailGenerator
    {
        public STLOptions()
        {
            DefaultUnits = DefaultUnits.Unknown;
            RandomColors = false;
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
        
        /// <summary>
        /// GenerateMissingEdges is the only property the constructor does not assign, so it starts
        /// false by the language default rather than by an explicit setting.
        /// </summary>
        private bool generateMissingEdges;
        
        public bool GenerateMissingEdges
        {
            get { return generateMissingEdges; }
            set { generateMissingEdges = value; }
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
        
        private bool randomColors;
        
        public bool RandomColors
        {
            get { return randomColors; }
            set { randomColors = value; }
        }
        
        /// <summary>
        /// DefaultUnits has the same name as its enum type; in the constructor DefaultUnits.Unknown
        /// refers to the enum member, not to this property.
        /// </summary>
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
        
        /// <summary>
        /// Solids and Surfaces are independent flags; both may be set false, and nothing here
        /// rejects that combination.
        /// </summary>
        private bool solids;
        
        public bool Solids
        {
            get { return solids; }
            set { solids = value; }
        }
    }
}
