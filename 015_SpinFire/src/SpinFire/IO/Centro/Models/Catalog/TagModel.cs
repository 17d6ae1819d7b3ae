/*
 * Maps a tag document whose text is stored in JSON as "Tag" but exposed in code as Name.
 */
using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Models.Catalog
{
    public sealed class TagModel : ArangoDocumentModel
    {
        private string _name;
        /// <summary>
        /// Name.
        /// </summary>
        [JsonProperty(PropertyName = "Tag")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
