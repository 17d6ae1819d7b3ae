namespace SpinFire.Graphics.Models.Import
{
    /// <summary>An import option that names the format it imports (see LinkedImportConfigurationModel).</summary>
    internal class LinkedImportOption
    {
        public LinkedImportOption(string format) => Format = format;

        public string Format { get; }
    }

    /// <summary>The enumerator a linked option's configurations were listed with.</summary>
    internal class LinkedImportEnumerator
    {
    }

    /// <summary>The option an extended import configuration comes from.</summary>
    internal class ExtendedImportOption
    {
    }

    /// <summary>The primary option of a composite import, naming the format it imports.</summary>
    internal class CompositeImportOption
    {
        public CompositeImportOption(string format) => Format = format;

        public string Format { get; }
    }

    /// <summary>The enumerator a composite option's configurations were listed with.</summary>
    internal class CompositeImportEnumerator
    {
    }
}
