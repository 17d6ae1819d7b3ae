/// <summary>
/// Holds two display flags; a new instance starts hidden but enabled.
/// </summary>
internal class StyleOptions
{
    #region Properties

    public bool Visible { get; set; }

    public bool Enabled { get; set; }

    #endregion

    public StyleOptions()
    {
        Visible = false;
        Enabled = true;
    }
}
