namespace SpinFire.Graphics.Models.Import
{
    /// <summary>What a 2D (drawing) import reads of its file: the sheets (configurations) to load, null for all.</summary>
    public class Import2DSettings
    {
        public string[] Configurations { get; set; }
    }
}
