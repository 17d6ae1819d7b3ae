namespace SpinFire.Centro.Models.Catalog
    {
        /// <summary>
        /// Represents the post file options of a stored file.
        /// </summary>
        public sealed class PostFileOptionsModel
        {
            /// <summary>
            /// Gets or sets the value indicating if the file should be stored as a thumbnail.
            /// </summary>
            public bool AsThumbnail { get; set; }

            /// <summary>
            /// Gets or sets the value indicating if the file should be stored as a graph.
            /// </summary>
            public bool ToShapeSearch { get; set; }

            /// <summary>
            /// Gets or sets the value indicating if the file should be cascaded updated to it's parents.
            /// </summary>
            public bool CascadeUpdates { get; set; }

            /// <summary>
            /// Gets or sets the value indicating if the file should be stored as a master file.
            /// </summary>
            public bool AsPrimary { get; set; }

            /// <summary>
            /// Gets or sets the value indicating if the source file should be preserved as a master file.
            /// </summary>
            public bool PreserveSource { get; set; }
        }
    }
