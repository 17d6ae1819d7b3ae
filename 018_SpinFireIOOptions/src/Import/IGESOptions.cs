/*
 * Extends BRepAndTessellationOptions with hidden-object, document-type, construction,
 * hidden-entity, plotting and wireframe settings for one import format. Creating an instance runs
 * the base constructor first, which supplies BRepMode, sewing, tessellation and geometry flags.
 * This constructor then sets only its own eight fields. The same eight settings also appear in
 * CATIAV6Options, but each class declares its own copies.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class IGESOptions : BRepAndTessellationOptions
    {
        private bool m_bHiddenObjects;

        private DocumentTypes m_eDocumentTypes;

        private bool m_bConstructionEntities;

        private bool m_bHiddenEntities;

        private bool m_bBlackAndWhite;

        private bool m_bLineThickness;

        private ConstructionAndReferences m_eConstructionAndReferences;

        private bool m_bWireframes;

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
        /// For example, new IGESOptions() first gets BRepMode.BRepAndTessellation, Solids and
        /// Surfaces true, and Sew false with SewingTolerance 0.01 from the base. This constructor
        /// then sets DocumentTypes.Both and ConstructionAndReferences.DoNotImport, turns
        /// Wireframes, LineThickness and HiddenEntities on, and leaves the remaining flags false.
        /// </summary>
        public IGESOptions()
        {
            this.ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
            this.Wireframes = true;
            this.BlackAndWhite = false;
            this.LineThickness = true;
            this.HiddenEntities = true;
            this.ConstructionEntities = false;
            this.DocumentTypes = DocumentTypes.Both;
            this.HiddenObjects = false;
        }
    }
}
