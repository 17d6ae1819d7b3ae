/*
 * Holds one configuration together with the ImportSource it came from. All other arguments go
 * unchanged to the base ImportConfigurationModel constructor, and the source is fixed after
 * construction.
 */
namespace SpinFire.Graphics.Models.Import;

internal class SourceImportConfigurationModel : ImportConfigurationModel
{
    private readonly ImportSource _source;
    public ImportSource Source => _source;

    public SourceImportConfigurationModel(
        ImportConfigurationsModel importConfigurationsModel,
        DocumentType documentType,
        string[] configurations,
        string configurationDisplayName,
        int configurationIndex,
        ImportSource source)
        : base(importConfigurationsModel, documentType, configurations, configurationDisplayName, configurationIndex)
    {
        _source = source;
    }
}
