using SpinFire.Visualize;

namespace SpinFire.Graphics.Models.Import;

/// <summary>A layout of an open AutoCAD drawing, named after the layout.</summary>
public class AutoCADImportConfigurationModel : ImportConfigurationModel
{
    public readonly AutoCADLayout layout;

    public readonly AutoCADDatabase database;

    public AutoCADImportConfigurationModel(ImportConfigurationsModel importConfigurationsModel, DocumentType documentType, string[] configurations,
        int layoutIndex, AutoCADLayout layout, AutoCADDatabase database)
        : base(importConfigurationsModel, documentType, configurations, layout.Name, layoutIndex)
    {
        this.layout = layout;
        this.database = database;
    }
}
