/*
 * Collects the Pro/Engineer and Creo import settings on top of the inherited PMI, B-rep and
 * tessellation settings, as plain mutable properties that a caller can change after construction.
 * The base constructor sets the PMI defaults first. This constructor then gives each property
 * declared here a starting value, including the three enum-typed choices for family-table source,
 * session color and construction-entities mode.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class ProEngineerCreoOptions : PMIBRepAndTessellationOptions
    {
        public ProEngineerCreoFamilyTableSource FamilyTableSource { get; set; }

        public ProEngineerCreoSessionColor SessionColor { get; set; }

        public ProEngineerCreoConstructionEntitiesMode ConstructionEntitiesMode { get; set; }

        public bool Attributes { get; set; }

        public bool Wireframes { get; set; }

        public string SearchDirectories { get; set; }

        public bool RecursiveDirectorySearch { get; set; }

        public bool CheckForMissingParts { get; set; }

        public bool Datum { get; set; }

        public bool DimensionTolerance { get; set; }

        public bool ExplodedViews { get; set; }

        public bool HomeView { get; set; }

        public bool MissingBoolean { get; set; }

        public bool MissingFlexibleComponent { get; set; }

        public bool Skeletons { get; set; }

        public bool SubpartPMI { get; set; }

        public bool BlackAndWhite { get; set; }

        public bool LineThickness { get; set; }

        public bool RandomColors { get; set; }

        public bool HiddenEntities { get; set; }

        public bool ConstructionEntities { get; set; }

        public bool FeatureTrees { get; set; }

        public bool HiddenObjects { get; set; }

        public ProEngineerCreoOptions()
        {
            HiddenObjects = false;
            Attributes = true;
            Wireframes = true;
            // SearchDirectories is a single string, not a collection, and it starts empty rather
            // than null.
            SearchDirectories = string.Empty;
            RecursiveDirectorySearch = false;
            CheckForMissingParts = false;
            ConstructionEntitiesMode = ProEngineerCreoConstructionEntitiesMode.Off;
            Datum = false;
            DimensionTolerance = false;
            ExplodedViews = false;
            FamilyTableSource = ProEngineerCreoFamilyTableSource.BRepOrTessellation;
            HomeView = false;
            MissingBoolean = false;
            MissingFlexibleComponent = false;
            SessionColor = ProEngineerCreoSessionColor.LastCreoVersion;
            // Among the boolean flags assigned from Datum through SubpartPMI, only Skeletons
            // starts true.
            Skeletons = true;
            SubpartPMI = false;
            BlackAndWhite = false;
            LineThickness = true;
            RandomColors = false;
            // HiddenEntities starts true while HiddenObjects starts false, and each is set on its
            // own.
            HiddenEntities = true;
            ConstructionEntities = false;
            FeatureTrees = false;
        }
    }
}
