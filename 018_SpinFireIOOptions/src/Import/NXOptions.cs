/*
 * Holds the NX import settings as plain mutable properties, layered on the PMI, B-rep and
 * tessellation settings of its base class. The base constructor runs first, so its PMI defaults
 * are already set when the body below assigns the NX-specific defaults. Callers then override
 * whichever properties they need.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class NXOptions : PMIBRepAndTessellationOptions
    {
        public bool FeatureTrees { get; set; }

        public bool ConstructionEntities { get; set; }

        public bool HiddenEntities { get; set; }

        public bool BlackAndWhite { get; set; }

        public bool LineThickness { get; set; }

        public bool ShadedViews { get; set; }

        public bool FittedCamera { get; set; }

        public bool ReferenceSets { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, like SearchDirectories, so both are non-null
        /// right after construction.
        /// </summary>
        public string PreferredReferenceSet { get; set; }

        public DocumentTypes DocumentTypes { get; set; }

        public bool CheckForMissingParts { get; set; }

        public bool RecursiveDirectorySearch { get; set; }

        public string SearchDirectories { get; set; }

        public bool Wireframes { get; set; }

        public bool Attributes { get; set; }

        public bool HiddenObjects { get; set; }

        public ConstructionAndReferences ConstructionAndReferences { get; set; }

        public bool ActiveFilter { get; set; }

        public NXOptions()
        {
            // Every property declared here gets an explicit default. HiddenEntities,
            // LineThickness, FittedCamera, Wireframes, Attributes and ActiveFilter start true, and
            // DocumentTypes starts at Both.
            ActiveFilter = true;
            ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
            HiddenObjects = false;
            Attributes = true;
            Wireframes = true;
            SearchDirectories = string.Empty;
            RecursiveDirectorySearch = false;
            CheckForMissingParts = false;
            DocumentTypes = DocumentTypes.Both;
            FittedCamera = true;
            BlackAndWhite = false;
            LineThickness = true;
            ShadedViews = false;
            HiddenEntities = true;
            ConstructionEntities = false;
            FeatureTrees = false;
            ReferenceSets = false;
            PreferredReferenceSet = string.Empty;
        }
    }
}
