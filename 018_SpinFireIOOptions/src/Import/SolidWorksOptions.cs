/*
 * Holds import settings on top of PMIBRepAndTessellationOptions, whose constructor runs first, so
 * the twelve defaults assigned here come after any the base sets. Each property is a plain backing
 * field; nothing validates values or links related flags.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class SolidWorksOptions : PMIBRepAndTessellationOptions
    {
        public SolidWorksOptions()
        {
            // HiddenEntities starts true while HiddenObjects starts false; they are separate
            // fields and neither setter affects the other.
            HiddenEntities = true;
            Configuration = ConfigurationTypes.Default;
            // SearchDirectories starts as an empty string, not null, so a fresh instance returns a
            // non-null value; RecursiveDirectorySearch and CheckForMissingParts are stored
            // separately and never checked against it.
            SearchDirectories = string.Empty;
            ConstructionEntities = false;
            FeatureTrees = false;
            BlackAndWhite = false;
            LineThickness = true;
            ShadedViews = false;
            CheckForMissingParts = false;
            RecursiveDirectorySearch = false;
            Attributes = true;
            HiddenObjects = false;
        }
        
        private bool hiddenEntities;
        
        public bool HiddenEntities
        {
            get { return hiddenEntities; }
            set { hiddenEntities = value; }
        }

        /// <summary>
        /// Configuration starts as ConfigurationTypes.Default; the setter stores any enum value as
        /// given, including one cast from an integer outside the declared members.
        /// </summary>
        private ConfigurationTypes configuration;
        
        public ConfigurationTypes Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }

        private string searchDirectories;
        
        public string SearchDirectories
        {
            get { return searchDirectories; }
            set { searchDirectories = value; }
        }
        
        private bool constructionEntities;
        
        public bool ConstructionEntities
        {
            get { return constructionEntities; }
            set { constructionEntities = value; }
        }

        private bool featureTrees;
        
        public bool FeatureTrees
        {
            get { return featureTrees; }
            set { featureTrees = value; }
        }

        /// <summary>
        /// BlackAndWhite, LineThickness and ShadedViews are independent flags, and LineThickness is
        /// the only one of the three that starts true.
        /// </summary>
        private bool blackAndWhite;
        
        public bool BlackAndWhite
        {
            get { return blackAndWhite; }
            set { blackAndWhite = value; }
        }

        private bool lineThickness;
        
        public bool LineThickness
        {
            get { return lineThickness; }
            set { lineThickness = value; }
        }

        private bool shadedViews;
        
        public bool ShadedViews
        {
            get { return shadedViews; }
            set { shadedViews = value; }
        }

        private bool checkForMissingParts;
        
        public bool CheckForMissingParts
        {
            get { return checkForMissingParts; }
            set { checkForMissingParts = value; }
        }

        private bool recursiveDirectorySearch;
        
        public bool RecursiveDirectorySearch
        {
            get { return recursiveDirectorySearch; }
            set { recursiveDirectorySearch = value; }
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
    }
}
