namespace SpinFire.Library.Models
{
    /// <summary>
    /// What a library connection or tree node stands for: a local folder, or a Centro project,
    /// favourites group or part.
    /// </summary>
    public enum ConnectionType
    {
        Folder,
        Project,
        Favorite,
        Part
    }
}
