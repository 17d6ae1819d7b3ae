namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>A metadata entry of a component, by the kind of value it holds.</summary>
    public class MetadataEntry
    {
        public MetadataEntry(MetadataEntryType type) => Type = type;

        public MetadataEntryType Type { get; }
    }

    /// <summary>The kinds of value a metadata entry holds.</summary>
    public enum MetadataEntryType
    {
        String,
        Integer,
        UnsignedInteger,
        Double
    }
}
