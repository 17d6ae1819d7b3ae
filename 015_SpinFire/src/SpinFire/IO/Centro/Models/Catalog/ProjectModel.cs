/*
 * Project catalog document built on ArangoDocumentModel that also acts as a favorite, with its
 * three dates stored as Unix millisecond numbers.
 */
using Newtonsoft.Json;
using SpinFire.IO.Centro.Converters;
using SpinFire.IO.Centro.Interfaces;
using System;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    /// Data model for projects
    /// </summary>
    public sealed class ProjectModel : ArangoDocumentModel, IFavoriteModel
    {
        #region properties
        /// <summary>
        /// Fixed at Project and excluded from JSON, so it is neither read nor written.
        /// </summary>
        [JsonIgnore]
        public FavoriteType Type => FavoriteType.Project;
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "LeadEngineer")]
        public string LeadEngineer { get; set; }
        /// <summary>
        /// Written as milliseconds since the Unix epoch, with a Local value first turned to UTC;
        /// one second past the epoch becomes 1000.
        /// </summary>
        [JsonProperty(PropertyName = "Created")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Created { get; set; }
        [JsonProperty(PropertyName = "Modified")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Modified { get; set; }
        [JsonProperty(PropertyName = "LastPartAdded")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime LastPartAdded { get; set; }
        [JsonProperty(PropertyName = "Active")]
        public bool Active { get; set; }
        [JsonProperty(PropertyName = "AllowPartAssignmentFromName")]
        public bool AllowPartAssignmentFromName { get; set; }
        [JsonProperty(PropertyName = "LocationKey")]
        public string LocationKey { get; set; }
        /// <summary>
        /// The nested object travels under the JSON key Location, not the C# property name.
        /// </summary>
        [JsonProperty(PropertyName = "Location")]
        public LocationModel LocationModel { get; set; }
        #endregion
    }
}
