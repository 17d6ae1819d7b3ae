namespace SpinFire.IO.Centro.Models
{
    using Newtonsoft.Json;
    using System;
    using Interfaces;

    /// <summary>
    /// Base for server documents; the _id, _key and _rev fields are mapped to Id, Key and Revision.
    /// </summary>
    [Serializable]
    public class ArangoDocumentModel : IArangoDoc
    {
        /// <summary>
        /// The Arango-unique document ID, consisting of a collection prefix and the Key.
        /// </summary>
        [JsonProperty(PropertyName = "_id")]
        public virtual String Id { get; set; }

        /// <summary>
        /// The unique key.
        /// </summary>
        [JsonProperty(PropertyName = "_key")]
        public virtual String Key { get; set; }

        /// <summary>
        /// Arango-managed state revision number.
        /// </summary>
        [JsonProperty(PropertyName = "_rev")]
        public virtual String Revision { get; set; }
    }
}
