namespace SpinFire.Converter
{
    /// <summary>
    /// Names of the messages the converter sends to the main program, which looks each up by name
    /// in its language resources.
    /// </summary>
    internal static class SharedStrings
    {
        public static string FileDoesNotContain3DModel => nameof(FileDoesNotContain3DModel);

        public static string FileFormatIsNotSupported => nameof(FileFormatIsNotSupported);
    }
}
