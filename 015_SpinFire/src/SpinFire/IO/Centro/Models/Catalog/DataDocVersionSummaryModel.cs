/*
 * Summarizes one version of a data document: its validity range (TimeFrom to TimeTo), modification
 * time, author, resource id, version number, tags, comment, MIME type, file hashes, assembly
 * revisions and CentroType. Each property maps one JSON key to a private field with no logic of
 * its own. The three dates use UnixDateTimeConverter, and any value missing from the JSON keeps
 * its type's default.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SpinFire.IO.Centro.Converters;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    /// POCO to represent SpinFire Arango 'DataDocVersionSummaryModel' document.
    /// </summary>
    public sealed class DataDocVersionSummaryModel
    {
        /// <summary>
        /// TimeFrom and TimeTo are converted independently; nothing checks that TimeFrom precedes
        /// TimeTo.
        /// </summary>
        private DateTime _timeFrom;

        /// <summary>
        /// TimeFrom.
        /// </summary>
        [JsonProperty(PropertyName = "TimeFrom")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime TimeFrom
        {
            get { return _timeFrom; }
            set { _timeFrom = value; }
        }

        private DateTime _timeTo;
        /// <summary>
        /// TimeTo.
        /// </summary>
        [JsonProperty(PropertyName = "TimeTo")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime TimeTo
        {
            get { return _timeTo; }
            set { _timeTo = value; }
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

        private string _username;
        /// <summary>
        /// Username.
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        private string _resourceId;
        /// <summary>
        /// ResourceId.
        /// </summary>
        [JsonProperty(PropertyName = "ResourceId")]
        public string ResourceId
        {
            get { return _resourceId; }
            set { _resourceId = value; }
        }

        /// <summary>
        /// An int that reads as 0 when "Version" is absent.
        /// </summary>
        private int _version;
        /// <summary>
        /// Version.
        /// </summary>
        [JsonProperty(PropertyName = "Version")]
        public int Version
        {
            get { return _version; }
            set { _version = value; }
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

        /// <summary>
        /// Plain tag strings; this is kept apart from UserTagModels, and nothing synchronizes the
        /// two lists.
        /// </summary>
        private List<string> _userTags;
        /// <summary>
        /// UserTags.
        /// </summary>
        [JsonProperty(PropertyName = "UserTags")]
        public List<string> UserTags
        {
            get { return _userTags; }
            set { _userTags = value; }
        }

        /// <summary>
        /// Backs UserTagModels; each TagModel carries its text under the JSON key "Tag".
        /// </summary>
        private List<TagModel> _tags;
        /// <summary>
        /// UserTagModels.
        /// </summary>
        [JsonProperty(PropertyName = "UserTagModels")]
        public List<TagModel> UserTagModels
        {
            get { return _tags; }
            set { _tags = value; }
        }

        private string _versionComment;
        /// <summary>
        /// VersionComment.
        /// </summary>
        [JsonProperty(PropertyName = "VersionComment")]
        public string VersionComment
        {
            get { return _versionComment; }
            set { _versionComment = value; }
        }

        private string _mimeType;
        /// <summary>
        /// MimeType.
        /// </summary>
        [JsonProperty(PropertyName = "MimeType")]
        public string MimeType
        {
            get { return _mimeType; }
            set { _mimeType = value; }
        }

        /// <summary>
        /// Both hashes are opaque strings; no algorithm or comparison is applied here.
        /// </summary>
        private string _fileHash;
        /// <summary>
        /// FileHash.
        /// </summary>
        [JsonProperty(PropertyName = "FileHash")]
        public string FileHash
        {
            get { return _fileHash; }
            set { _fileHash = value; }
        }

        private string _sourceFileHash;
        /// <summary>
        /// SourceFileHash.
        /// </summary>
        [JsonProperty(PropertyName = "SourceFileHash")]
        public string SourceFileHash
        {
            get { return _sourceFileHash; }
            set { _sourceFileHash = value; }
        }

        /// <summary>
        /// Uses the same element type as CatalogPartModel.AssemblyRevisions, and is null when
        /// absent.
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
        /// Null when the JSON carries no "CentroType".
        /// </summary>
        private CentroTypeModel _centroType;
        /// <summary>
        /// CentroType.
        /// </summary>
        [JsonProperty(PropertyName = "CentroType")]
        public CentroTypeModel CentroType
        {
            get { return _centroType; }
            set { _centroType = value; }
        }
    }
}
