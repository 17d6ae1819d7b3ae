/*
 * Holds the five geometry flags for one import format and implements IGeometryOptions directly,
 * with no base class, so no B-rep, sewing or tessellation settings apply. FBXOptions and
 * GlTFOptions declare the same five properties with the same defaults. Each class keeps its own
 * copy, so a change made in one is not picked up by the others.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class COLLADAOptions : IGeometryOptions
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
        /// Solids and Surfaces start true. The three false assignments only restate the field
        /// defaults, so removing them would not change a new instance.
        /// </summary>
        public COLLADAOptions()
        {
            this.Solids = true;
            this.Surfaces = true;
            this.StaticModelEnabled = false;
            this.PreventThumbnailCreation = false;
            this.LoadSurfacesOnDemand = false;
        }
    }
}
