namespace SpinFire.IO.Centro.Models.Catalog
{
    using System;

    /// <summary>
    /// Result of adding a comment; only Id comes from the server, and Key is derived from it.
    /// </summary>
    public sealed class AddCommentResultModel
    {
        private String mId;

        /// <summary>
        /// The Arango-unique document ID, consisting of a collection prefix and the unique key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Id")]
        public String Id
        {
            get => mId;
            set => mId = value;
        }

        /// <summary>
        /// Arango-managed unique key
        /// </summary>
        public String Key
        {
            get
            {
                // Returns a null or empty Id unchanged.
                if (!string.IsNullOrEmpty(Id))
                {
                    // Drops the first nine characters of Id, which are taken to be the collection
                    // prefix; an Id shorter than nine characters throws.
                    return  Id.Substring(9);
                }
                return Id;
            }
        }
    }
}
