namespace SpinFire.IO.Centro.Models.Catalog
{
    using System;

    /// <summary>
    /// Represents an AssemblyRevision on the server
    /// </summary>
    public sealed class AssemblyRevisionModel
    {
        /// <summary>
        /// A revision of an assembly: its label, when it was created and who created it.
        /// </summary>
        private String mLabel;
        private DateTime mTimestamp;
        private UserModel mUser;

        /// <summary>
        /// The assembly's user-defined label/name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Label")]
        public String Label
        {
            get => mLabel;
            set => mLabel = value;
        }

        /// <summary>
        /// The time that this revision was created on the server.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Timestamp")]
        [Newtonsoft.Json.JsonConverter(typeof(Converters.UnixDateTimeConverter))]
        public DateTime Timestamp
        {
            get => mTimestamp;
            set => mTimestamp = value;
        }

        /// <summary>
        /// User information for the user that created the revision.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "User")]
        public UserModel User
        {
            get => mUser;
            set => mUser = value;
        }
    }
}
