/*
 * Solid Edge import settings built directly on the B-rep and tessellation base, without the PMI
 * layer that the NX and Creo classes inherit, so no PMI defaults apply here.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class SolidEdgeOptions : BRepAndTessellationOptions
    {
        public bool Wireframes { get; set; }

        public string SearchDirectories { get; set; }

        public bool ConstructionEntities { get; set; }

        public bool RecursiveDirectorySearch { get; set; }

        public bool HiddenEntities { get; set; }

        public bool BlackAndWhite { get; set; }

        public bool LineThickness { get; set; }

        public bool Attributes { get; set; }

        public bool HiddenObjects { get; set; }

        public ConstructionAndReferences ConstructionAndReferences { get; set; }

        public SolidEdgeOptions()
        {
            // Each property declared here gets a default: construction entities and references
            // off, HiddenEntities and LineThickness on, and SearchDirectories an empty string with
            // recursive search off.
            ConstructionAndReferences = ConstructionAndReferences.DoNotImport;
            HiddenObjects = false;
            Attributes = true;
            Wireframes = true;
            BlackAndWhite = false;
            LineThickness = true;
            HiddenEntities = true;
            RecursiveDirectorySearch = false;
            ConstructionEntities = false;
            SearchDirectories = string.Empty;
        }
    }
}
