namespace SpinFire.Centro.Models.Catalog
    {
        /// <summary>
        /// Represents the model used when storing a new file into the Centro infrastructure.
        /// </summary>
        public sealed class PostFileControllerModel
        {
            /// <summary>
            /// Gets or sets the model containing the options of storing the file.
            /// </summary>
            public PostFileOptionsModel PostFileOptionsModel { get; set; }

            /// <summary>
            /// Gets or sets the name of the file to be stored.
            /// </summary>
            public string ResourceName { get; set; }
        }
    }
