/*
 * Base for exporters that take a 3D model. Subclasses override OnlyVisible and ExportFile, and the
 * default ExportFile returns false with an empty error message.
 */
using System.Threading;
using HPS;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.Graphics.Models.Export;

public abstract class ExchangeExportModel(string name, ImportExportOptionsModel importExportOptionsModel)
    : ExportModel(name, importExportOptionsModel)
{
    public abstract bool OnlyVisible { get; set; }
    
    public virtual bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
    {
        errorMessage = string.Empty;
        return false;
    }
}
