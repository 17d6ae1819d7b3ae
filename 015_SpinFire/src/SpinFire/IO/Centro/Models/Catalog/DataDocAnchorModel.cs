/*
 * Anchors a data document by name, MIME type, read-only flag, application, bucket and location
 * keys, plus a free-form AnchorData map. Two constructors fill these: one sets the core fields and
 * the optional keys, and the other leaves all strings null. DataDocContainerModel<T> derives from
 * it to add a typed payload.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    /// Left unsealed so DataDocContainerModel&lt;T&gt; can extend it.
    /// </summary>
    public class DataDocAnchorModel : ArangoDocumentModel
    {
        private string _name;
        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _mimeType;
        [JsonProperty(PropertyName = "MimeType")]
        public string MimeType
        {
            get { return _mimeType; }
            set { _mimeType = value; }
        }

        private bool _readOnly;
        /// <summary>
        /// ReadOnly
        /// </summary>
        [JsonProperty(PropertyName = "ReadOnly")]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        private string _appId;
        [JsonProperty(PropertyName = "AppId")]
        public string AppId
        {
            get { return _appId; }
            set { _appId = value; }
        }

        private string _bucketKey;
        [JsonProperty(PropertyName = "BucketKey")]
        public string BucketKey
        {
            get { return _bucketKey; }
            set { _bucketKey = value; }
        }

        private string _locationKey;
        /// <summary>
        /// LocationKey
        /// </summary>
        [JsonProperty(PropertyName = "LocationKey")]
        public string LocationKey
        {
            get { return _locationKey; }
            set { _locationKey = value; }
        }

        /// <summary>
        /// The values are untyped objects, so callers must know what each key holds.
        /// </summary>
        private Dictionary<string, object> _anchorData;

        /// <summary>
        /// XmlIgnore keeps XmlSerializer, which cannot handle dictionaries, away from this
        /// property; JSON still carries it as "AnchorData".
        /// </summary>
        [JsonProperty(PropertyName = "AnchorData")]
        [XmlIgnore]
        public Dictionary<string, object> AnchorData
        {
            get { return _anchorData; }
            set { _anchorData = value; }
        }
        /// <summary>
        /// The type argument is stored as MimeType. AppId and AnchorData stay null, and the
        /// location and bucket keys default to null when omitted.
        /// </summary>
        public DataDocAnchorModel(string name, string type, bool readOnly, string locationKey = null, string bucketKey = null)
        {
            Name = name;
            MimeType = type;
            ReadOnly = readOnly;
            LocationKey = locationKey;
            BucketKey = bucketKey;
        }

        /// <summary>
        /// ReadOnly is already false by default; every string and the dictionary remain null.
        /// </summary>
        public DataDocAnchorModel()
        {
            ReadOnly = false;
        }
    }
}
