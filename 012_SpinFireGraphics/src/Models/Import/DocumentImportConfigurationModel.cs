/*
 * Holds one import configuration together with the ImportDocument it belongs to. Every other
 * argument goes unchanged to the base ImportConfigurationModel constructor, and the document
 * cannot be replaced after construction.
 */
namespace SpinFire.Graphics.Models.Import;

internal class DocumentImportConfigurationModel : ImportConfigurationModel
{
    private readonly ImportDocument _document;
    public ImportDocument Document => _document;

    public DocumentImportConfigurationModel(
        ImportConfigurationsModel importConfigurationsModel,
        DocumentType documentType,
        string[] configurations,
        string configurationDisplayName,
        int configurationIndex,
        ImportDocument document)
        : base(importConfigurationsModel, documentType, configurations, configurationDisplayName, configurationIndex)
    {
        _document = document;
    }
}
