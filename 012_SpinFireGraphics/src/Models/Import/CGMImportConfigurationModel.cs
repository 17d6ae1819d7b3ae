namespace SpinFire.Graphics.Models.Import;

/// <summary>A layout of a CGM file, with the number of pages it holds.</summary>
public class CGMImportConfigurationModel : ImportConfigurationModel
{
    public CGMImportConfigurationModel(ImportConfigurationsModel importConfigurationsModel, DocumentType documentType, string[] configurations,
        string layoutKey, int layoutIndex, int pageCount)
        : base(importConfigurationsModel, documentType, configurations, layoutKey, layoutIndex)
    {
        PageCount = pageCount;
    }

    public int PageCount { get; }
}
