namespace SpinFire.Library.Utilities
{
    /// <summary>
    /// What the library knows of this installation.
    /// </summary>
    public static class Utils
    {
        public static VersionInformation GetVersionInformation() => new VersionInformation();
    }

    /// <summary>
    /// The program has no way to tell a portable copy from an installed one, so every copy counts
    /// as portable and the portable licence check always applies.
    /// </summary>
    public class VersionInformation
    {
        public bool IsPortable => true;
    }
}
