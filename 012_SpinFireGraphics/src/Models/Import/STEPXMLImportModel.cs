/*
 * Registers STEP-XML files (.stpx, .stpxz) as an Exchange import with B-rep and PMI support. It
 * exposes hidden-object and wireframe switches that read and write the shared STEPXMLOptions. The
 * settings group is named "STEP".
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import;

public class STEPXMLImportModel : ExchangeImportWithBRepAndPMIModel, IImportHiddenObjects, IImportWireframes
{
    private readonly STEPXMLOptions _stepXMLOptions;

    public STEPXMLOptions Options => _stepXMLOptions;

    public bool ImportHiddenObjects
    {
        get => Options.HiddenObjects;
        set => Options.HiddenObjects = value;
    }

    public bool ImportWireframes
    {
        get => Options.Wireframes;
        set => Options.Wireframes = value;
    }

    /// <summary>
    /// The kit chains these settings onto the base kit's values. Construction and reference
    /// geometry is turned on whenever ImportConstructionAndReferences differs from its default
    /// value.
    /// </summary>
    public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit() => base.GetImportOptionsKit()
        .SetAttributes(Options.Attributes)
        .SetConstructionAndReferences(ImportConstructionAndReferences != default)
        .SetHiddenObjects(ImportHiddenObjects)
        .SetWireframes(ImportWireframes);

    public override ImportModel Copy() => Copy(new STEPXMLImportModel());

    public STEPXMLImportModel(STEPXMLOptions stepXMLOptions) : base(
        STEPXMLName,
        stepXMLOptions,
        new("STEP", GetSettings(stepXMLOptions)))
    {
        DisplayName = "STEP-XML";
        ContentTypes = new() { ZetaLongPaths.ZlpContentType.STEPXML };
        Extensions = ".stpx, .stpxz";
        ExtensionRegexPattern = "\\.(stpx|stpxz)$";
        _stepXMLOptions = stepXMLOptions;
    }

    public STEPXMLImportModel() : this(new()) { }
}
