using SpinFire.IO.Graphics;

namespace SpinFire.Graphics.Models.Import
{
    /// <summary>A page of a PDF read as a 2D drawing, named as its document names it.</summary>
    public class PDFConfigurationModel : ImportConfigurationModel
    {
        public PDFConfigurationModel(ImportConfigurationsModel importConfigurationsModel, DocumentType documentType, string[] configurations,
            int pageIndex, DataKitDocument2D document)
            : base(importConfigurationsModel, documentType, configurations, document.Graphics[pageIndex], pageIndex)
        {
            Document = document;
        }

        public DataKitDocument2D Document { get; }
    }
}
