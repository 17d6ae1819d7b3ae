/*
 * Registers Autodesk Revit files (.rvt, .rfa) as an Exchange-based import whose settings come from
 * a RevitOptions object. After an option model changes, the base handling runs and then
 * UpdateOptions refreshes the Revit options. Copy hands a new default-option instance to the base
 * Copy overload.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import;

public class RevitImportModel : ExchangeImportModel
{
    private readonly RevitOptions _revitOptions;

    public RevitOptions Options => _revitOptions;

    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }

    public override ImportModel Copy() => Copy(new RevitImportModel());

    public RevitImportModel(RevitOptions revitOptions) : base(
       RevitName,
       revitOptions,
       new("Revit", GetSettings(revitOptions)))
    {
        DisplayName = "Autodesk Revit";
        ContentTypes = new() { ZetaLongPaths.ZlpContentType.Revit };
        Extensions = ".rvt, .rfa";
        ExtensionRegexPattern = "\\.(rvt|rfa)$";
        _revitOptions = revitOptions;
    }

    public RevitImportModel() : this(new()) { }
}
