using SpinFire.Core.Diagnostics;

namespace SpinFire.Graphics.Models.Import;

/// <summary>A page of a TIFF file, with what the page listing reported for the file.</summary>
public class TIFFImportConfigurationModel : ImportConfigurationModel
{
    public TIFFImportConfigurationModel(ImportConfigurationsModel importConfigurationsModel, DocumentType documentType, string[] configurations,
        string pageName, int pageIndex, ErrorData errorData)
        : base(importConfigurationsModel, documentType, configurations, pageName, pageIndex)
    {
        ErrorData = errorData;
    }

    public ErrorData ErrorData { get; }
}
