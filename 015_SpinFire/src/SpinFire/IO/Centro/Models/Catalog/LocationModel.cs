/*
 * Catalog location document with a Uri and a Name, each under a JSON key matching its property
 * name.
 */
using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Models.Catalog
{
    public sealed class LocationModel : ArangoDocumentModel
    {
        #region properties
        [JsonProperty(PropertyName = "Uri")]
        public string Uri { get; set; }
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
        #endregion
    }
}
