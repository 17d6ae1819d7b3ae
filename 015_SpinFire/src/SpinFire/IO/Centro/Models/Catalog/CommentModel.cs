/*
 * Describes a comment record and the snapshot it can carry. CommentModel keeps its identity in the
 * "_id" and "_key" document fields, its place in a thread through IsRoot and ParentId, and two
 * Unix-converted timestamps. SnapshotModel holds an image string and a view-state string. Neither
 * class checks that its flags agree with the data it holds.
 */
using System;
using Newtonsoft.Json;
using SpinFire.IO.Centro.Converters;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    /// Snapshot for a comment.
    /// </summary>
    public sealed class SnapshotModel
    {
        /// <summary>
        /// The image is kept as an opaque string; its encoding is not interpreted here.
        /// </summary>
        private string _image;

        /// <summary>
        /// Image
        /// </summary>
        [JsonProperty(PropertyName = "Image")]
        public string Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Named for view state, but it is exposed and serialized as "SnapshotData".
        /// </summary>
        private string _state;
        /// <summary>
        /// View state
        /// </summary>
        [JsonProperty(PropertyName = "SnapshotData")]
        public string SnapshotData
        {
            get { return _state; }
            set { _state = value; }
        }

    }

    /// <summary>
    ///  POCO to represent comment info.
    /// </summary>
    public sealed class CommentModel
    {
        /// <summary>
        /// "_id" and "_key" are ArangoDB's document identifier fields; they are stored here as
        /// given.
        /// </summary>
        private string _id;

        /// <summary>
        /// Id
        /// </summary>        
        [JsonProperty(PropertyName = "_id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _key;

        /// <summary>
        /// Key
        /// </summary>        
        [JsonProperty(PropertyName = "_key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private string _userId;

        /// <summary>
        /// UserId
        /// </summary>        
        [JsonProperty(PropertyName = "UserId")]
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        private string _displayName;

        /// <summary>
        /// DisplayName
        /// </summary>        
        [JsonProperty(PropertyName = "DisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        private string _target;

        /// <summary>
        /// Target
        /// </summary>        
        [JsonProperty(PropertyName = "Target")]
        public string Target
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// Backs Timestamp, which is read and written as a Unix time through UnixDateTimeConverter.
        /// </summary>
        private DateTime _created;

        /// <summary>
        /// Timestamp
        /// </summary>        
        [JsonProperty(PropertyName = "Timestamp")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Timestamp
        {
            get { return _created; }
            set { _created = value; }
        }

        /// <summary>
        /// Backs UpdateTime, and uses the same Unix conversion as Timestamp.
        /// </summary>
        private DateTime _modified;

        /// <summary>
        /// UpdateTime
        /// </summary>        
        [JsonProperty(PropertyName = "UpdateTime")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime UpdateTime
        {
            get { return _modified; }
            set { _modified = value; }
        }

        /// <summary>
        /// IsRoot and ParentId are set independently; nothing here keeps a root comment's ParentId
        /// empty.
        /// </summary>
        private bool _isRoot;

        /// <summary>
        /// IsRoot
        /// </summary>        
        [JsonProperty(PropertyName = "IsRoot")]
        public bool IsRoot
        {
            get { return _isRoot; }
            set { _isRoot = value; }
        }

        private string _parentId;

        /// <summary>
        /// ParentId
        /// </summary>        
        [JsonProperty(PropertyName = "ParentId")]
        public string ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        private string _message;

        /// <summary>
        /// Message
        /// </summary>        
        [JsonProperty(PropertyName = "Message")]
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// May be null; IsSnapshot is a separate flag and is not derived from whether this is set.
        /// </summary>
        private SnapshotModel _snapshot;

        /// <summary>
        /// Snapshot
        /// </summary>        
        [JsonProperty(PropertyName = "Snapshot")]
        public SnapshotModel Snapshot
        {
            get { return _snapshot; }
            set { _snapshot = value; }
        }

        private bool _isSnapshot;

        /// <summary>
        /// IsSnapshot
        /// </summary>        
        [JsonProperty(PropertyName = "IsSnapshot")]
        public bool IsSnapshot
        {
            get { return _isSnapshot; }
            set { _isSnapshot = value; }
        }

    }
}
