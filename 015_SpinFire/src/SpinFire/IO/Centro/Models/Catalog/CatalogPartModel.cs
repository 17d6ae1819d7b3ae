/*
 * Represents one catalog part record that Newtonsoft.Json reads and writes through the
 * JsonProperty names below, on top of the shared fields inherited from ArangoDocumentModel. Most
 * members simply store a value in a private field. The dates go through UnixDateTimeConverter.
 * CatalogIdWithoutPrefix is the one derived value: it is computed from CatalogId and
 * CatalogIdPrefix, so the prefix must be assigned before that property is read if it is to be
 * stripped.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SpinFire.IO.Centro.Converters;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    /// POCO to represent SpinFire Arango 'CatalogPartModel' document.
    /// </summary>
    public sealed class CatalogPartModel : ArangoDocumentModel
    {
        /// <summary>
        /// Null unless JSON or a caller supplies a list; nothing here creates an empty one.
        /// </summary>
        private List<AssemblyRevisionModel> _assemblyRevisions;

        /// <summary>
        /// AssemblyRevisions.
        /// </summary>
        [JsonProperty(PropertyName = "AssemblyRevisions")]
        public List<AssemblyRevisionModel> AssemblyRevisions
        {
            get { return _assemblyRevisions; }
            set { _assemblyRevisions = value; }
        }


        /// <summary>
        /// Drops the prefix plus one separator character from CatalogId; for example, CatalogId
        /// "abc:123" with prefix "abc" gives Substring(4), which is "123". When a prefix is set,
        /// CatalogId must be non-null and at least prefix length plus one characters long, or
        /// Substring throws.
        /// </summary>
        public string CatalogIdWithoutPrefix
        {
            get
            {
                // A null or empty prefix returns CatalogId unchanged, including a null CatalogId.
                if (!String.IsNullOrEmpty(CatalogIdPrefix))
                    return CatalogId.Substring(CatalogIdPrefix.Length + 1);

                return CatalogId;
            }
            // Anything assigned here is discarded; the getter always recomputes the value from
            // CatalogId and CatalogIdPrefix.
            set { } // NOTE: Have to have this here to make deserialization work from JSON.
        }
        private string _catalogIdPrefix;
        /// <summary>
        /// Has no JsonProperty name and no default; in this class only CatalogIdWithoutPrefix reads
        /// it.
        /// </summary>
        public string CatalogIdPrefix
        {
            get
            {
                    return _catalogIdPrefix;
            }
            set { _catalogIdPrefix = value; }
        }

        private string _catalogId;
        /// <summary>
        /// CatalogId.
        /// </summary>
        [JsonProperty(PropertyName = "CatalogId")]
        public string CatalogId
        {
            get { return _catalogId; }
            set { _catalogId = value; }
        }

        private string _name;
        /// <summary>
        /// Name.
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _thumbnailResourceKey;
        /// <summary>
        /// ThumbnailResourceKey.
        /// </summary>
        [JsonProperty(PropertyName = "ThumbnailResourceKey")]
        public string ThumbnailResourceKey
        {
            get { return _thumbnailResourceKey; }
            set { _thumbnailResourceKey = value; }
        }

        private string _thumbnailResourceVersion;
        /// <summary>
        /// ThumbnaiResourceVersion.
        /// </summary>
        [JsonProperty(PropertyName = "ThumbnailResourceVersion")]
        public string ThumbnailResourceVersion
        {
            get { return _thumbnailResourceVersion; }
            set { _thumbnailResourceVersion = value; }
        }

        /// <summary>
        /// Backs PrimaryResourceKey despite its shorter name; the JSON key is "PrimaryResourceKey".
        /// </summary>
        private string _resourceKey;
        /// <summary>
        /// PrimaryResourceKey.
        /// </summary>
        [JsonProperty(PropertyName = "PrimaryResourceKey")]
        public string PrimaryResourceKey
        {
            get { return _resourceKey; }
            set { _resourceKey = value; }
        }

        /// <summary>
        /// Like the other bool fields, this stays false when the JSON omits it.
        /// </summary>
        private bool _useNoGeometryThumbnail;
        /// <summary>
        /// UseNoGeometryThumbnail.
        /// </summary>
        [JsonProperty(PropertyName = "UseNoGeometryThumbnail")]
        public bool UseNoGeometryThumbnail
        {
            get { return _useNoGeometryThumbnail; }
            set { _useNoGeometryThumbnail = value; }
        }

        private string _defaultConfigName;
        /// <summary>
        /// DefaultConfigName.
        /// </summary>
        [JsonProperty(PropertyName = "DefaultConfigName")]
        public string DefaultConfigName
        {
            get { return _defaultConfigName; }
            set { _defaultConfigName = value; }
        }

        /// <summary>
        /// The configurations come as one raw string; this class does not parse or split it.
        /// </summary>
        private string _configurations;
        /// <summary>
        /// Configurations.
        /// </summary>
        [JsonProperty(PropertyName = "Configurations")]
        public string Configurations
        {
            get { return _configurations; }
            set { _configurations = value; }
        }

        /// <summary>
        /// When "CreatedAt" or "Modified" is missing from the JSON, the field keeps
        /// default(DateTime).
        /// </summary>
        private DateTime _createdAt;
        /// <summary>
        /// CreatedAt.
        /// </summary>
        [JsonProperty(PropertyName = "CreatedAt")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime CreatedAt
        {
            get { return _createdAt; }
            set { _createdAt = value; }
        }

        private DateTime _modified;
        /// <summary>
        /// Modified.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        private string _userId;
        /// <summary>
        /// UserId.
        /// </summary>
        [JsonProperty(PropertyName = "UserId")]
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        private string _fileName;
        /// <summary>
        /// FileName.
        /// </summary>
        [JsonProperty(PropertyName = "FileName")]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        private bool _isMonolithic;
        /// <summary>
        /// IsMonolithic.
        /// </summary>
        [JsonProperty(PropertyName = "IsMonolithic")]
        public bool IsMonolithic
        {
            get { return _isMonolithic; }
            set { _isMonolithic = value; }
        }

        private bool _isHidden;
        /// <summary>
        /// IsHidden.
        /// </summary>
        [JsonProperty(PropertyName = "IsHidden")]
        public bool IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

    }
}
