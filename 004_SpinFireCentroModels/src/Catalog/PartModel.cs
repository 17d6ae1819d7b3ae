using Newtonsoft.Json;
using SpinFire.IO.Centro.Converters;
using SpinFire.IO.Centro.Models;
using SpinFire.IO.Centro.Models.Catalog;
using System;

namespace SpinFire.Centro.Models.Catalog
{
    /// <summary>
    /// A catalog part record. Modified and Created are stored as Unix timestamps and converted to
    /// DateTime on reading and writing, so any precision finer than the converter keeps is dropped.
    /// A missing timestamp leaves the value at DateTime.MinValue.
    /// </summary>
    public sealed class PartModel : ArangoDocumentModel
    {
        /// <summary>
        /// Gets or sets the catalog part model associated with the part.
        /// </summary>
        [JsonProperty(PropertyName = "CatPart")]
        public CatalogPartModel CatPart { get; set; }

        /// <summary>
        /// Gets or sets the date when the part was modified.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Modified { get; set; }

        /// <summary>
        /// Gets or sets the date when the part was created.
        /// </summary>
        [JsonProperty(PropertyName = "Created")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the name of the creator of the part.
        /// </summary>
        [JsonProperty(PropertyName = "Creator")]
        public string Creator { get; set; }
    }
}
