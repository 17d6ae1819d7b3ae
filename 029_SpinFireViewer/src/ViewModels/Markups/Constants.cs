namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Labels of the line widths offered in the 2D line properties.
    /// </summary>
    public static class Constants
    {
        public const string _1 = "1";
        public const string _2 = "2";
        public const string _3 = "3";
        public const string _4 = "4";
        public const string _6 = "6";
        public const string _8 = "8";
        public const string _16 = "16";
    }
}
