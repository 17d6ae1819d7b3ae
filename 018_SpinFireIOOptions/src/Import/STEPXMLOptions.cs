/*
 * Holds a smaller set of import flags than STEPOptions, on top of PMIBRepAndTessellationOptions
 * whose constructor runs first; the constructor sets all four properties declared here, with
 * HiddenObjects false and Attributes and Wireframes true.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class STEPXMLOptions : PMIBRepAndTessellationOptions
    {
        public STEPXMLOptions()
        {
            // ConstructionAndReferences.DoNotImport names the enum member, since C# resolves this
            // property-and-type name clash in favour of the type.
            ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
            HiddenObjects = false;
            Attributes = true;
            Wireframes = true;
        }
        
        private bool attributes;
        
        public bool Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        private bool hiddenObjects;
        
        public bool HiddenObjects
        {
            get { return hiddenObjects; }
            set { hiddenObjects = value; }
        }

        private ConstructionAndReferences constructionAndReferences;
        
        public ConstructionAndReferences ConstructionAndReferences
        {
            get { return constructionAndReferences; }
            set { constructionAndReferences = value; }
        }

        private bool wireframes;
        
        public bool Wireframes
        {
            get { return wireframes; }
            set { wireframes = value; }
        }
    }
}
