using System.Collections.Generic;
using Newtonsoft.Json;

namespace SpinFire.IO.Centro.Models.Catalog
{
    /// <summary>
    ///  POCO to represent a root comment with its child comments.
    /// </summary>
    public sealed class TopLevelCommentModel
    {
        /// <summary>
        /// The root is held apart from its replies; Children is null when the JSON has no
        /// "Children" key.
        /// </summary>
        private CommentModel _rootComment;

        /// <summary>
        /// Root.
        /// </summary>        
        [JsonProperty(PropertyName = "Root")]
        public CommentModel Root
        {
            get { return _rootComment; }
            set { _rootComment = value; }
        }

        private List<CommentModel> _childComments;

        /// <summary>
        /// Children.
        /// </summary>        
        [JsonProperty(PropertyName = "Children")]
        public List<CommentModel> Children
        {
            get { return _childComments; }
            set { _childComments = value; }
        }
    }
}
