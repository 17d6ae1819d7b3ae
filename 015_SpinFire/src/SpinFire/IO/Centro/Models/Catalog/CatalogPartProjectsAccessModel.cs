/*
 * Pairs a catalog part's read/write status, kept as a raw string, with the list of projects
 * returned alongside it; both come straight from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    /// POCO to represent SpinFire Arango 'CatalogPartProjectsAccessModel' document.
    /// </summary>
    public sealed class CatalogPartProjectsAccessModel
    {
        /// <summary>
        /// The status text is not mapped to an enum or checked against known values.
        /// </summary>
        private string _catalogPartReadWriteStatus;

        /// <summary>
        /// CatalogPartReadWriteStatus
        /// </summary>        
        [JsonProperty(PropertyName = "CatalogPartReadWriteStatus")]
        public string CatalogPartReadWriteStatus
        {
            get { return _catalogPartReadWriteStatus; }
            set { _catalogPartReadWriteStatus = value; }
        }

        /// <summary>
        /// Null when the JSON has no "Projects" entry.
        /// </summary>
        private List<ProjectModel> _projects;
        /// <summary>
        /// Projects.
        /// </summary>        
        [JsonProperty(PropertyName = "Projects")]
        public List<ProjectModel> Projects
        {
            get { return _projects; }
            set { _projects = value; }
        }
    }
}
