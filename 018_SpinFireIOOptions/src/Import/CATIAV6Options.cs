/*
 * Collects the import settings for one format on top of PMIBRepAndTessellationOptions, adding
 * document-type, construction, hidden-entity, plotting-style, directory-search and wireframe
 * settings. Construction runs the base constructor chain first, so inherited defaults are in place
 * before this constructor sets the fields declared here. Callers then adjust any value through the
 * plain properties. The class is sealed, so no further subclass can change these defaults.
 */
using System;

namespace SpinFire.IO.Options.Import
{
    public sealed class CATIAV6Options : PMIBRepAndTessellationOptions
    {
        private DocumentTypes m_eDocumentTypes;

        private bool m_bConstructionEntities;

        private bool m_bHiddenEntities;

        private bool m_bBlackAndWhite;

        private bool m_bLineThickness;

        private bool m_bRecursiveDirectorySearch;

        /// <summary>
        /// Set to String.Empty in the constructor, so a new instance returns an empty string rather
        /// than null. The setter still accepts null and stores it unchanged.
        /// </summary>
        private string m_strSearchDirectories;

        private bool m_bWireframes;

        private bool m_bHiddenObjects;

        /// <summary>
        /// This enum and the ConstructionEntities flag sit side by side with no link in the
        /// setters. DoNotImport here and false there are two separate defaults, and changing one
        /// leaves the other as it was.
        /// </summary>
        private ConstructionAndReferences m_eConstructionAndReferences;

        public DocumentTypes DocumentTypes
        {
            get
            {
                return this.m_eDocumentTypes;
            }
            set
            {
                this.m_eDocumentTypes = value;
            }
        }

        public bool ConstructionEntities
        {
            get
            {
                return this.m_bConstructionEntities;
            }
            set
            {
                this.m_bConstructionEntities = value;
            }
        }

        public bool HiddenEntities
        {
            get
            {
                return this.m_bHiddenEntities;
            }
            set
            {
                this.m_bHiddenEntities = value;
            }
        }

        public bool BlackAndWhite
        {
            get
            {
                return this.m_bBlackAndWhite;
            }
            set
            {
                this.m_bBlackAndWhite = value;
            }
        }

        public bool LineThickness
        {
            get
            {
                return this.m_bLineThickness;
            }
            set
            {
                this.m_bLineThickness = value;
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

        public ConstructionAndReferences ConstructionAndReferences
        {
            get
            {
                return this.m_eConstructionAndReferences;
            }
            set
            {
                this.m_eConstructionAndReferences = value;
            }
        }

        /// <summary>
        /// Sets only the fields declared in this class; inherited settings keep whatever the base
        /// constructors chose. HiddenEntities starts true while HiddenObjects starts false, and
        /// nothing here ties the two together.
        /// </summary>
        public CATIAV6Options()
        {
            this.DocumentTypes = DocumentTypes.Both;
            this.ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
            this.ConstructionEntities = false;
            this.HiddenEntities = true;
            this.BlackAndWhite = false;
            this.LineThickness = true;
            this.RecursiveDirectorySearch = false;
            this.SearchDirectories = String.Empty;
            this.Wireframes = true;
            this.HiddenObjects = false;
        }
    }
}
