/*
 * Holds the five geometry flags for one import format and implements IGeometryOptions directly,
 * with nothing inherited, so no B-rep mode, sewing or tessellation settings exist here. Its
 * properties and defaults are the same as COLLADAOptions and FBXOptions, and each class keeps its
 * own copy.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class GlTFOptions : IGeometryOptions
    {
        private bool m_bPreventThumbnailCreation;

        private bool m_bLoadSurfacesOnDemand;

        private bool m_bStaticModelEnabled;

        private bool m_bSurfaces;

        private bool m_bSolids;

        public bool PreventThumbnailCreation
        {
            get
            {
                return this.m_bPreventThumbnailCreation;
            }
            set
            {
                this.m_bPreventThumbnailCreation = value;
            }
        }

        public bool LoadSurfacesOnDemand
        {
            get
            {
                return this.m_bLoadSurfacesOnDemand;
            }
            set
            {
                this.m_bLoadSurfacesOnDemand = value;
            }
        }

        public bool StaticModelEnabled
        {
            get
            {
                return this.m_bStaticModelEnabled;
            }
            set
            {
                this.m_bStaticModelEnabled = value;
            }
        }

        public bool Surfaces
        {
            get
            {
                return this.m_bSurfaces;
            }
            set
            {
                this.m_bSurfaces = value;
            }
        }

        public bool Solids
        {
            get
            {
                return this.m_bSolids;
            }
            set
            {
                this.m_bSolids = value;
            }
        }

        /// <summary>
        /// Solids and Surfaces start true. StaticModelEnabled, PreventThumbnailCreation and
        /// LoadSurfacesOnDemand are set to false, which is the value their fields already hold.
        /// </summary>
        public GlTFOptions()
        {
            this.Solids = true;
            this.Surfaces = true;
            this.StaticModelEnabled = false;
            this.PreventThumbnailCreation = false;
            this.LoadSurfacesOnDemand = false;
        }
    }
}
