namespace SpinFire.Common.Utilities
{
    public static partial class ApplicationProperties
    {
        /// <summary>
        /// True while the program runs under automated tests, which skip the warnings that wait
        /// for a user.
        /// </summary>
        public static bool IsElraLorTest { get; set; }
    }
}
