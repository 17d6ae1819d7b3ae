using System;

namespace SpinFire.IO.Centro.Interfaces
{
    /// <summary>
    /// An enumerated value referring to a kind of favorites
    /// </summary>
    public enum FavoriteType
    {
        /// <summary>
        /// Part Favorite
        /// </summary>
        Part,
        /// <summary>
        /// Project Favorite
        /// </summary>
        Project,
        /// <summary>
        /// Search Favorite
        /// </summary>
        Search,
        SearchFilter = Search
    }
    /// <summary>
    /// A common interface for favorites
    /// </summary>
    public interface IFavoriteModel
    {
        /// <summary>
        /// An indicated favorite type
        /// </summary>
        FavoriteType Type { get; }
        /// <summary>
        /// Name of favorite
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Description of favorite
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// A flag indicating whether a given favorite is active
        /// </summary>
        bool Active { get; set; }
        /// <summary>
        /// A database unique id
        /// </summary>
        string Id { get; set; }
        /// <summary>
        /// A database key
        /// </summary>
        string Key { get; set; }
    }
}
