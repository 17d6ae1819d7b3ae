/*
 * Adds PDF annotation, document-type and drawing-style flags to the inherited PMI, B-rep and
 * tessellation settings. The base constructor's PMI defaults are already applied when this body
 * runs.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class PDFOptions : PMIBRepAndTessellationOptions
    {
        public bool Annotations { get; set; }

        public DocumentTypes DocumentTypes { get; set; }

        public bool BlackAndWhite { get; set; }

        public bool LineThickness { get; set; }

        public PDFOptions()
        {
            DocumentTypes = DocumentTypes.Both;
            Annotations = false;
            BlackAndWhite = false;
            LineThickness = true;
        }
    }
}
