/*
 * Holds one configuration taken from an Exchange CADConfiguration and keeps it available
 * read-only. The display name is the configuration's Name, and the remaining arguments go to the
 * base constructor. A null cadConfiguration throws while those base arguments are evaluated.
 */
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Managers;
using SpinFire.IO;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Models.Import;

internal class STEPImportConfigurationModel : ImportConfigurationModel
{
    private readonly HPS.Exchange.CADConfiguration _cadConfiguration;
    public HPS.Exchange.CADConfiguration CADConfiguration => _cadConfiguration;

    public STEPImportConfigurationModel(
        ImportConfigurationsModel importConfigurationsModel,
        DocumentType documentType,
        string[] configurations,
        int configurationIndex,
        HPS.Exchange.CADConfiguration cadConfiguration)
        : base(importConfigurationsModel, documentType, configurations, cadConfiguration.Name, configurationIndex)
    {
        _cadConfiguration = cadConfiguration;
    }
}
