/*
 * Makes a string-keyed dictionary that is also an Arango document carrying _id, _key and _rev, and
 * derives CustomPropertiesModel from it. CustomPropertiesModel hands JSON handling to
 * CustomPropertiesConverter. The hiding Add strips bracket, dot and apostrophe characters from
 * keys before storing them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SpinFire.IO.Centro.Converters;
using SpinFire.IO.Centro.Interfaces;
using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    /// The JsonConverter attribute replaces Newtonsoft's default handling for this type with
    /// CustomPropertiesConverter.
    /// </summary>
    [JsonConverter(typeof(CustomPropertiesConverter))]
    [System.Serializable]
    public class CustomPropertiesModel : DictionaryDataDocModel
    {
        /// <summary>
        /// The serialization constructor that [Serializable] dictionaries need for binary
        /// deserialization.
        /// </summary>
        protected CustomPropertiesModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public CustomPropertiesModel(IDictionary<string, object> props) : base(props)
        {
        }

        public CustomPropertiesModel()
        {
        }
    }

    /// <summary>
    /// JsonObject makes Newtonsoft treat the type as an object with properties rather than as a
    /// plain key/value map.
    /// </summary>
    [JsonObject]
    [System.Serializable]
    public abstract class DictionaryDataDocModel : Dictionary<string, object>, IArangoDoc
    {
        private string _id;
        [JsonProperty(PropertyName = "_id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _key;
        [JsonProperty(PropertyName = "_key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private string _rev;

        /// <summary>
        /// Revision
        /// </summary>
        [JsonProperty(PropertyName = "_rev")]
        public string Revision
        {
            get { return _rev; }
            set { _rev = value; }
        }

        /// <summary>
        /// Hides Dictionary.Add, so it runs only when called through this type; the indexer, the
        /// initializer constructor, and calls through a Dictionary or IDictionary reference keep
        /// the original key. For example, "a.b[0]" is stored as "ab0". The key must not be null,
        /// and two keys that clean to the same text (such as "a.b" and "ab") make base.Add throw
        /// ArgumentException.
        /// </summary>
        public new void Add(string key, object value)
        {
            // Skips the Replace chain when none of the characters is present; the result would be
            // the same either way.
            if (key.Contains("[") || key.Contains("]") || key.Contains(".") || key.Contains("'"))
            {
                key = key.Replace("[", string.Empty).Replace("]", string.Empty)
                         .Replace(".", string.Empty).Replace("'", string.Empty);
            }
            base.Add(key, value);
        }

        protected DictionaryDataDocModel(IDictionary<string, object> initializer) : base(initializer)
        {
        }

        protected DictionaryDataDocModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected DictionaryDataDocModel()
        {
        }
    }
}
