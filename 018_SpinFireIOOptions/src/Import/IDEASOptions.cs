/*
 * Adds wireframe, hidden-object, configuration, directory-search and attribute settings on top of
 * PMIBRepAndTessellationOptions. The base constructor chain runs first, and then this constructor
 * sets only the fields declared here, leaving inherited defaults as the base set them. All
 * properties are plain get/set pairs with no checks or links between them.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class IDEASOptions : PMIBRepAndTessellationOptions
    {
        private bool m_bWireframes;

        private bool m_bHiddenObjects;

        /// <summary>
        /// Starts at ConfigurationTypes.Default. The setter accepts any value of the enum type,
        /// including a cast integer that names no member.
        /// </summary>
        private ConfigurationTypes m_eConfiguration;

        private bool m_bRecursiveDirectorySearch;

        /// <summary>
        /// Set to string.Empty in the constructor, so a new instance never returns null. The setter
        /// can still store null.
        /// </summary>
        private string m_strSearchDirectories;

        private bool m_bAttributes;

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

        public ConfigurationTypes Configuration
        {
            get
            {
                return this.m_eConfiguration;
            }
            set
            {
                this.m_eConfiguration = value;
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

        public IDEASOptions()
        {
            this.Attributes = true;
            this.SearchDirectories = string.Empty;
            this.RecursiveDirectorySearch = false;
            this.Configuration = ConfigurationTypes.Default;
            this.Wireframes = true;
            this.HiddenObjects = false;
        }
    }
}
