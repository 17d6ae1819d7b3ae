/*
 * Wraps a typed payload Data of T together with the anchor fields it inherits, the owner's name
 * and id, and a time range. Assigning a non-null LocationModel copies its Key into the inherited
 * LocationKey, so the two match after deserialization or after a caller sets the location.
 * Newtonsoft builds instances through the constructor marked JsonConstructor.
 */
using System;
using System.Dynamic;
using SpinFire.IO.Centro.Converters;
using Newtonsoft.Json;
using System.Xml.Serialization;
using SpinFire.IO.Centro.Interfaces;

namespace SpinFire.IO.Centro.Models.Catalog
{
    [JsonObject]
    public class DataDocContainerModel<T> : DataDocAnchorModel where T : IArangoDoc, new()
    {
        /// <summary>
        /// Set only through LocationModel, whose setter also updates LocationKey.
        /// </summary>
        private LocationModel _locationModel;

        private string _username;
        /// <summary>
        /// Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        private string _userId;
        [JsonProperty(PropertyName = "UserId")]
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        private DateTime _timeFrom;
        /// <summary>
        /// TimeFrom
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
        /// TimeTo
        /// </summary>
        [JsonProperty(PropertyName = "TimeTo")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime TimeTo
        {
            get { return _timeTo; }
            set { _timeTo = value; }
        }



        /// <summary>
        /// A null value clears the model but leaves LocationKey as it was. Setting LocationKey
        /// directly later does not update this model.
        /// </summary>
        [JsonProperty(PropertyName = "Location")]
        public LocationModel LocationModel
        {
            get { return _locationModel; }
            set
            {
                _locationModel = value;
                if (_locationModel != null)
                {
                    LocationKey = _locationModel.Key;
                }
            }
        }


        /// <summary>
        /// Serialized under "Data"; its content depends on T.
        /// </summary>
        [JsonProperty]
        public T Data { get; set; }


        /// <summary>
        /// Newtonsoft matches the parameters name, mimeType and data to the "Name", "MimeType" and
        /// "Data" entries, ignoring case, then assigns the remaining properties through their
        /// setters, so the LocationModel setter still runs.
        /// </summary>
        [JsonConstructor]
        public DataDocContainerModel(string name, string mimeType, T data)
        {
            Name = name;
            MimeType = mimeType;
            Data = data;
            ReadOnly = false;
        }

        /// <summary>
        /// The new() constraint on T lets this create an empty payload, so Data is never null after
        /// this constructor.
        /// </summary>
        public DataDocContainerModel(string name, string mimeType)
        {
            Name = name;
            MimeType = mimeType;
            Data = new T();
            ReadOnly = false;
        }

        /// <summary>
        /// Data stays default(T), which is null for reference types.
        /// </summary>
        public DataDocContainerModel()
        {
        }

    }
}
