/*
 * Registers Autodesk 3ds Max files (.3ds) as an Exchange-based import whose settings come from a
 * ThreeDSOptions object. After an option model changes, the base handling runs and then
 * UpdateOptions refreshes these options. Copy hands a new default-option instance to the base Copy
 * overload.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import;

public class ThreeDSImportModel : ExchangeImportModel
{
    private readonly ThreeDSOptions _threeDSOptions;

    public ThreeDSOptions Options => _threeDSOptions;

    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }

    public override ImportModel Copy() => Copy(new ThreeDSImportModel());

    public ThreeDSImportModel(ThreeDSOptions threeDSOptions) : base(
       ThreeDSName,
       threeDSOptions,
       new("ThreeDS", GetSettings(threeDSOptions)))
    {
        DisplayName = "Autodesk 3ds Max";
        ContentTypes = new() { ZetaLongPaths.ZlpContentType.ThreeDS };
        Extensions = ".3ds";
        ExtensionRegexPattern = "\\.3ds$";
        _threeDSOptions = threeDSOptions;
    }

    public ThreeDSImportModel() : this(new()) { }
}
