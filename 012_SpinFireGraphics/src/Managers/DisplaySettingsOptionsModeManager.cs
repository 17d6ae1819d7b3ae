namespace SpinFire.Graphics.Managers
{
    /// <summary>The modes the display settings are applied in.</summary>
    public enum DisplayOptionsMode
    {
        Normal,
        Augmented,
    }

    /// <summary>Holds the mode the display settings are applied in (Normal until set).</summary>
    public static class DisplaySettingsOptionsModeManager
    {
        public static DisplayOptionsMode DisplayOptionsMode { get; set; } = DisplayOptionsMode.Normal;
    }
}
