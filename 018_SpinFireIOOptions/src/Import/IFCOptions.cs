/*
 * Holds the settings for one import format and implements IGeometryOptions with no base class. It
 * carries the five geometry flags shared with COLLADAOptions, FBXOptions and GlTFOptions, plus
 * hidden-object, metadata, face-optimization, edge, wireframe and attribute flags. Because nothing
 * is inherited, it has no sewing, B-rep mode or tessellation settings. Every property is an
 * independent get/set pair, and the constructor sets all eleven starting values itself.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class IFCOptions : IGeometryOptions
    {
        private bool m_bHiddenObjects;

        private bool m_bPreventThumbnailCreation;

        private bool m_bLoadSurfacesOnDemand;

        private bool m_bStaticModelEnabled;

        private bool m_bMetadata;

        private bool m_bFaceOptimization;

        private bool m_bSurfaces;

        private bool m_bSolids;

        /// <summary>
        /// Edges starts false while Surfaces and Solids start true. The three are separate fields,
        /// so turning Edges on does not change the others.
        /// </summary>
        private bool m_bEdges;

        private bool m_bWireframes;

        private bool m_bAttributes;

        public bool HiddenObjects
        {
            get
            {
                return this.m_bHiddenObjects;
            }
            set
            {
                this.m_bHiddenObjects = value;
            }
        }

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

        public bool Metadata
        {
            get
            {
                return this.m_bMetadata;
            }
            set
            {
                this.m_bMetadata = value;
            }
        }

        public bool FaceOptimization
        {
            get
            {
                return this.m_bFaceOptimization;
            }
            set
            {
                this.m_bFaceOptimization = value;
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

        public bool Edges
        {
            get
            {
                return this.m_bEdges;
            }
            set
            {
                this.m_bEdges = value;
            }
        }

        public bool Wireframes
        {
            get
            {
                return this.m_bWireframes;
            }
            set
            {
                this.m_bWireframes = value;
            }
        }

        public bool Attributes
        {
            get
            {
                return this.m_bAttributes;
            }
            set
            {
                this.m_bAttributes = value;
            }
        }

        /// <summary>
        /// Of the eleven starting values, six are true (Attributes, Wireframes, Solids, Surfaces,
        /// FaceOptimization, Metadata) and five are false. The false ones leave their fields as
        /// they already were, so only the true assignments change a new instance.
        /// </summary>
        public IFCOptions()
        {
            this.HiddenObjects = false;
            this.Attributes = true;
            this.Wireframes = true;
            this.StaticModelEnabled = false;
            this.PreventThumbnailCreation = false;
            this.LoadSurfacesOnDemand = false;
            this.Edges = false;
            this.Solids = true;
            this.Surfaces = true;
            this.FaceOptimization = true;
            this.Metadata = true;
        }
    }
}
