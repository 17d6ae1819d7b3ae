namespace SpinFire.Library.Models
{
    /// <summary>
    /// Which catalogue a Centro connection is chosen from: the projects or the favourites.
    /// </summary>
    public enum CatalogViewType
    {
        Projects,
        Favorites
    }
}
