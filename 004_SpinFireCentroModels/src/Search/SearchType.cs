namespace SpinFire.Centro.Models.Search
{
    /// <summary>
    /// Represents the available search types when searching in Centro.
    /// </summary>
    public enum SearchType
    {
        /// <summary>
        /// Performs a default search in Centro.
        /// </summary>
        Default,

        /// <summary>
        /// Performs an advanced search in Centro.
        /// </summary>
        Advanced,

        /// <summary>
        /// Performs a quick search in Centro.
        /// </summary>
        Quick,

        /// <summary>
        /// A search kept for one project; it is told apart by its SearchId.
        /// </summary>
        IndividualProject
    }
}
