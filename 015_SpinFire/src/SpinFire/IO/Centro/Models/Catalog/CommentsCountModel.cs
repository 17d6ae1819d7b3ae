using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    ///  POCO to represent the number of comments.
    /// </summary>
    public sealed class CommentsCountModel
    {
        /// <summary>
        /// Zero when the JSON has no "Count" key.
        /// </summary>
        private int _count;

        /// <summary>
        /// Count Comments
        /// </summary>        
        [JsonProperty(PropertyName = "Count")]
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
    }
}
