/*
 * Holds the five geometry flags for one import format and implements IGeometryOptions with no base
 * class. Unlike the BRepAndTessellationOptions subclasses, it therefore has no sewing or
 * tessellation settings. Its members and defaults match COLLADAOptions and GlTFOptions, but each
 * class declares them separately.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class FBXOptions : IGeometryOptions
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
        /// Only Solids and Surfaces receive a value that differs from a zeroed field. The false
        /// lines leave the other three fields as they already were.
        /// </summary>
        public FBXOptions()
        {
            this.Solids = true;
            this.Surfaces = true;
            this.StaticModelEnabled = false;
            this.PreventThumbnailCreation = false;
            this.LoadSurfacesOnDemand = false;
        }
    }
}
