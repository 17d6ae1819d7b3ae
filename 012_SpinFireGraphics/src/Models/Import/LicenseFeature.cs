namespace SpinFire.Graphics.Models.Import
{
    /// <summary>The licence features that import formats name as the ones their import needs.</summary>
    public enum LicenseFeature
    {
        ACT3DImport,
        AutoCADImport,
        AutoCAD2DImport,
        AutoCAD3DImport,
        CGMImport,
        EMFImport,
        ImageImport,
        TIFFImport,
    }
}
