/*
 * Adds a missing-part check plus wireframe, attribute and construction-and-reference settings on
 * top of PMIBRepAndTessellationOptions for one import format. The base constructor chain sets
 * inherited defaults before this constructor assigns its four own fields.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class JTOptions : PMIBRepAndTessellationOptions
    {
        private bool m_bCheckForMissingParts;

        private bool m_bWireframes;

        private bool m_bAttributes;

        private ConstructionAndReferences m_eConstructionAndReferences;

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
        /// CheckForMissingParts starts false, as in InventorOptions. ConstructionAndReferences
        /// starts at DoNotImport, matching CATIAV6Options and IGESOptions.
        /// </summary>
        public JTOptions()
        {
            this.Attributes = true;
            this.Wireframes = true;
            this.CheckForMissingParts = false;
            this.ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
        }
    }
}
