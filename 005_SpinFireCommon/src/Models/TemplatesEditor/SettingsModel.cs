namespace SpinFire.Common.Models.TemplatesEditor
{
    /// <summary>
    /// The spreadsheet grid a template page is laid onto, in the page's pixels: a default row is 15 points
    /// (20 pixels) high and a default column 8.43 characters (64 pixels) wide.
    /// </summary>
    public static class SettingsModel
    {
        public const float DefaultRowHeight = 20f;

        public const float DefaultColumnWidth = 64f;
    }
}
