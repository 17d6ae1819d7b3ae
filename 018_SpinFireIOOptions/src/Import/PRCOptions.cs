/*
 * Adds PRC-specific flags to the inherited PMI, B-rep and tessellation settings, and the base
 * constructor's PMI defaults apply first.
 */
namespace SpinFire.IO.Options.Import
{
    public sealed class PRCOptions : PMIBRepAndTessellationOptions
    {
        public ConstructionAndReferences ConstructionAndReferences { get; set; }

        public bool HiddenObjects { get; set; }

        public bool Wireframes { get; set; }

        public bool GenerateMissingEdges { get; set; }

        public bool FeatureTrees { get; set; }

        public bool RecursiveDirectorySearch { get; set; }

        public string SearchDirectories { get; set; }

        public PRCOptions()
        {
            // GenerateMissingEdges is not assigned here, so it keeps the bool default of false.
            // SearchDirectories starts as an empty string rather than null.
            SearchDirectories = string.Empty;
            RecursiveDirectorySearch = false;
            Wireframes = true;
            HiddenObjects = false;
            FeatureTrees = false;
            ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
        }
    }
}
