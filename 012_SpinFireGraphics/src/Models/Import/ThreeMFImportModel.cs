/*
 * Registers 3D Manufacturing Format files (.3mf) as an Exchange-based import named "3MF", with
 * settings built from a ThreeMFOptions object. After an option model changes, the base handling
 * runs and then UpdateOptions refreshes these options. Copy hands a new default-option instance to
 * the base Copy overload.
 */
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import;

public class ThreeMFImportModel : ExchangeImportModel
{
    private readonly ThreeMFOptions _threeMFOptions;

    public ThreeMFOptions Options => _threeMFOptions;

    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }

    public override ImportModel Copy() => Copy(new ThreeMFImportModel());

    public ThreeMFImportModel(ThreeMFOptions threeMFOptions) : base(
       "3MF",
       threeMFOptions,
       new("3MF", GetSettings(threeMFOptions)))
    {
        DisplayName = "3D Manufacturing Format";
        ContentTypes = new() { ZetaLongPaths.ZlpContentType.ThreeMF };
        Extensions = ".3mf";
        ExtensionRegexPattern = "\\.(3mf)$";
        _threeMFOptions = threeMFOptions;
    }

    public ThreeMFImportModel() : this(new()) { }
}
