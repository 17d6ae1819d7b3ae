/*
 * Extends BRepAndTessellationOptions with embedded-tessellation, missing-part check,
 * directory-search, wireframe, attribute and hidden-object settings for one import format. The
 * base constructor runs first and sets the shared geometry, sewing and tessellation defaults, then
 * this constructor sets its seven own fields. Unlike JTOptions and IDEASOptions, it derives
 * straight from BRepAndTessellationOptions.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class InventorOptions : BRepAndTessellationOptions
    {
        /// <summary>
        /// Separate from the inherited tessellation settings. It starts true, and nothing here ties
        /// it to TessellationUseCurvature or the other base values.
        /// </summary>
        private bool m_bEmbeddedTessellation;

        private bool m_bCheckForMissingParts;

        private bool m_bRecursiveDirectorySearch;

        /// <summary>
        /// Starts as string.Empty, so a new instance never returns null. The setter stores null or
        /// any text unchanged, and nothing here splits or checks it.
        /// </summary>
        private string m_strSearchDirectories;

        private bool m_bWireframes;

        private bool m_bAttributes;

        private bool m_bHiddenObjects;

        public bool EmbeddedTessellation
        {
            get
            {
                return this.m_bEmbeddedTessellation;
            }
            set
            {
                this.m_bEmbeddedTessellation = value;
            }
        }

        public bool CheckForMissingParts
        {
            get
            {
                return this.m_bCheckForMissingParts;
            }
            set
            {
                this.m_bCheckForMissingParts = value;
            }
        }

        public bool RecursiveDirectorySearch
        {
            get
            {
                return this.m_bRecursiveDirectorySearch;
            }
            set
            {
                this.m_bRecursiveDirectorySearch = value;
            }
        }

        public string SearchDirectories
        {
            get
            {
                return this.m_strSearchDirectories;
            }
            set
            {
                this.m_strSearchDirectories = value;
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

        public InventorOptions()
        {
            this.HiddenObjects = false;
            this.Attributes = true;
            this.Wireframes = true;
            this.SearchDirectories = string.Empty;
            this.RecursiveDirectorySearch = false;
            this.CheckForMissingParts = false;
            this.EmbeddedTessellation = true;
        }
    }
}
