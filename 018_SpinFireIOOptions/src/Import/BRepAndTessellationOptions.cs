/*
 * Holds the import settings shared by the formats that derive from it, as plain get/set properties
 * over private fields, and fixes their starting values in its protected constructor. C# runs a
 * base constructor before a derived one, so every subclass, such as IGESOptions or
 * InventorOptions, starts from these defaults and then sets its own. Callers may change any value
 * afterwards. None of the setters checks or links values, so related-looking settings such as Sew
 * and SewingTolerance are stored independently.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    /// <summary>
    /// Abstract, so it is only created through a subclass. It adds B-rep mode, sewing and
    /// tessellation settings on top of TessellationOptions, and carries the same five geometry
    /// flags that COLLADAOptions, FBXOptions and GlTFOptions declare for IGeometryOptions.
    /// </summary>
    public abstract class BRepAndTessellationOptions : TessellationOptions, IGeometryOptions
    {
        private bool m_bPreventThumbnailCreation;

        private bool m_bLoadSurfacesOnDemand;

        private bool m_bStaticModelEnabled;

        private double m_fSewingTolerance;

        private bool m_bSew;

        private BRepMode m_eBRepMode;

        private bool m_bSurfaces;

        private bool m_bSolids;

        private bool m_bTessellationGridAligned;

        private double m_fTessellationMaximumStitchLength;

        private bool m_bTessellationUseCurvature;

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

        /// <summary>
        /// Holds its value whether Sew is true or false; the 0.01 default is stored regardless of
        /// Sew. The setter takes any double, including negatives or NaN, and stores it unchanged.
        /// </summary>
        public double SewingTolerance
        {
            get
            {
                return this.m_fSewingTolerance;
            }
            set
            {
                this.m_fSewingTolerance = value;
            }
        }

        public bool Sew
        {
            get
            {
                return this.m_bSew;
            }
            set
            {
                this.m_bSew = value;
            }
        }

        public BRepMode BRepMode
        {
            get
            {
                return this.m_eBRepMode;
            }
            set
            {
                this.m_eBRepMode = value;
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

        public bool TessellationGridAligned
        {
            get
            {
                return this.m_bTessellationGridAligned;
            }
            set
            {
                this.m_bTessellationGridAligned = value;
            }
        }

        public double TessellationMaximumStitchLength
        {
            get
            {
                return this.m_fTessellationMaximumStitchLength;
            }
            set
            {
                this.m_fTessellationMaximumStitchLength = value;
            }
        }

        public bool TessellationUseCurvature
        {
            get
            {
                return this.m_bTessellationUseCurvature;
            }
            set
            {
                this.m_bTessellationUseCurvature = value;
            }
        }

        /// <summary>
        /// Protected, so only subclass constructors call it. Each assignment goes through a setter
        /// that only stores the value, so this has the same effect as writing the fields directly.
        /// </summary>
        protected BRepAndTessellationOptions()
        {
            // The true values and the 0.01 tolerance are the only ones that differ from a zeroed
            // field. The false and 0.0 assignments leave their fields as they already were.
            this.BRepMode = BRepMode.BRepAndTessellation;
            this.StaticModelEnabled = false;
            this.LoadSurfacesOnDemand = false;
            this.PreventThumbnailCreation = false;
            this.Solids = true;
            this.Surfaces = true;
            this.Sew = false;
            this.SewingTolerance = 0.01;
            this.TessellationUseCurvature = true;
            this.TessellationGridAligned = false;
            this.TessellationMaximumStitchLength = 0.0;
        }
    }
}
