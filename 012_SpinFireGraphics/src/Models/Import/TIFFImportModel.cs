using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using SpinFire.Graphics.Managers;
using Caliburn.Micro;
using SpinFire.Common.Models;
using System.Runtime.CompilerServices;

namespace SpinFire.Graphics.Models.Import;
/// <summary>
/// Import handler for multi-page TIFF files; each page becomes a 2D configuration.
/// </summary>
public class TIFFImportModel : ImportModel
{
    public TIFFImportModel(TIFFOptions tiffOptions) : base("TIFF", new("TIFF", GetSettings(tiffOptions)))
    {
        DisplayName = TIFFName;
        RequiredLicenseFeatures = [LicenseFeature.TIFFImport];

        Extensions = ".tif, .tiff";
        // Matches ".tif" and ".tiff"; the optional "f" covers both spellings.
        ExtensionRegexPattern = @"\.(tif(f?))$";
        Options = tiffOptions;
    }

    public TIFFOptions Options { get; }

    private static bool ReadTIFF2DOutputEx(ImportModel importModel, string filePath, int pageId, Visualization2DOptions visualization2DOptions, out Graphics2DOutputEx graphics2DOutputEx, out string errorMessage)
    {
        return ExchangeUtilities.ReadTIFF2DOutputEx(importModel, pageId, filePath, visualization2DOptions, out graphics2DOutputEx, out errorMessage);
    }


    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        // Reading the pages needs this handler, so page handling can follow its options.
        if (!TIFFManager.GetPages(this, filePath, out var pages, out var errorData, out errorMessage))
        {
            importConfigurationsModel = null;
            return false;
        }

        importConfigurationsModel = new();
        // Any message from a successful page read is discarded here; errorData is passed to every
        // page configuration instead.
        errorMessage = string.Empty;

        // The loop index becomes the page id, so configurations keep the order returned by the
        // manager.
        for (int i = 0; i < pages.Count; i++)
            importConfigurationsModel.Configurations.Add(new TIFFImportConfigurationModel(importConfigurationsModel, DocumentType.Document2D, default,
                    pages[i], i, errorData));

        return true;
    }

    public override void UpdateOptionModel(Models.Options.OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }
    public override ImportModel Copy()
    {
        return Copy(new TIFFImportModel());
    }

    public TIFFImportModel() : this(new()) { }
}
