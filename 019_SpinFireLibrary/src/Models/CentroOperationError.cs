using System.ComponentModel;

namespace SpinFire.Library.Models
{
    /// <summary>
    /// The Centro operation that failed; its description is the message CentroErrorModel shows
    /// (looked up as a resource key first, shown as written otherwise).
    /// </summary>
    public enum CentroOperationError
    {
        [Description("Could not check out the resource.")]
        CheckOut,
        [Description("Could not download the resource.")]
        DownloadResource,
        [Description("Could not run the advanced search.")]
        GetAdvancedSearch,
        [Description("Could not get the default searches.")]
        GetDefaultSearches,
        [Description("Could not get the favourite parts.")]
        GetFavoriteParts,
        [Description("Could not get the favourite projects.")]
        GetFavoriteProjects,
        [Description("Could not get the favourite searches.")]
        GetFavoriteSearches,
        [Description("Could not get the part.")]
        GetPart,
        [Description("Could not get the parts.")]
        GetParts,
        [Description("Could not get the projects.")]
        GetProjects,
        [Description("Could not get the project access rights.")]
        GetProjectsAccess,
        [Description("Could not get the quick searches.")]
        GetQuickSearches,
        [Description("Could not get the resources.")]
        GetResources,
        [Description("Could not get the top level parts.")]
        GetTopLevelParts,
        [Description("Could not get the version history.")]
        GetVersionHistory,
        [Description("You have no permission to read this resource.")]
        ReadResourcePermission,
        [Description("Could not update the resource file information.")]
        UpdateResourceFileInformation,
        [Description("You have no permission to update this resource.")]
        UpdateResourcePermission,
        [Description("Could not upload the resource.")]
        UploadResource
    }
}
