/*
 * Holds STEP import settings on top of those inherited from PMIBRepAndTessellationOptions, whose
 * constructor runs before this one, so the defaults set here are applied after any the base sets.
 * Every property is a plain backing field with no validation and no cross-checks between flags.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class STEPOptions : PMIBRepAndTessellationOptions
    {
        public STEPOptions()
        {
            // The property shares its name with its enum type, and C# resolves
            // ConstructionAndReferences.DoNotImport here to the enum member, not to the property.
            ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
            HiddenObjects = false;
            Attributes = true;
            // SearchDirectories starts as an empty string rather than null, so a fresh instance
            // returns a non-null value; the setter still stores null if given it.
            SearchDirectories = string.Empty;
            RecursiveDirectorySearch = false;
            FirstColorPreference = false;
            Field = STEPField.ProductName;
            OrientationHealing = false;
            ValidationProperties = false;
            RandomColors = false;
            Wireframes = true;
            ShellBasedSurfaceModelSplitting = false;
        }
        
        private bool attributes;
        
        public bool Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        private string searchDirectories;
        
        public string SearchDirectories
        {
            get { return searchDirectories; }
            set { searchDirectories = value; }
        }

        /// <summary>
        /// RecursiveDirectorySearch is a separate flag from SearchDirectories; nothing checks that
        /// any directory is set when it is true.
        /// </summary>
        private bool recursiveDirectorySearch;
        
        public bool RecursiveDirectorySearch
        {
            get { return recursiveDirectorySearch; }
            set { recursiveDirectorySearch = value; }
        }

        private bool firstColorPreference;
        
        public bool FirstColorPreference
        {
            get { return firstColorPreference; }
            set { firstColorPreference = value; }
        }

        private STEPField field;
        
        public STEPField Field
        {
            get { return field; }
            set { field = value; }
        }

        private bool orientationHealing;
        
        public bool OrientationHealing
        {
            get { return orientationHealing; }
            set { orientationHealing = value; }
        }

        private bool validationProperties;
        
        public bool ValidationProperties
        {
            get { return validationProperties; }
            set { validationProperties = value; }
        }

        /// <summary>
        /// RandomColors and FirstColorPreference are independent flags; both may be true at once,
        /// and nothing here decides between them.
        /// </summary>
        private bool randomColors;
        
        public bool RandomColors
        {
            get { return randomColors; }
            set { randomColors = value; }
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

        private bool shellBasedSurfaceModelSplitting;
        
        public bool ShellBasedSurfaceModelSplitting
        {
            get { return shellBasedSurfaceModelSplitting; }
            set { shellBasedSurfaceModelSplitting = value; }
        }
    }
}
