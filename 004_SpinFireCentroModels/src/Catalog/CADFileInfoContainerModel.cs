using Newtonsoft.Json;
using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.Centro.Models.Catalog
{
    /// <summary>
    /// Wraps a resource file record together with the CAD data derived from it. Only the
    /// parameterless constructor creates empty PhysicalProperties and CadAttributesModel objects,
    /// so after the other constructors both stay null until they are set or filled by
    /// deserialization.
    /// </summary>
    [JsonObject]
    public sealed class CADFileInfoContainerModel : DataDocContainerModel<ResourceFileInfoModel>
    {
        /// <summary>
        /// Gets or sets the physical properties of the CAD file.
        /// </summary>
        [JsonProperty(PropertyName = "PhysicalProperties")]
        public PhysicalPropertiesModel PhysicalProperties { get; set; }
        
        /// <summary>
        /// Gets or sets the model containing all the CAD attributes.
        /// </summary>
        [JsonProperty(PropertyName = "CadAttributes")]
        public CadAttributesModel CadAttributesModel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CADFileInfoContainerModel"/> class.
        /// </summary>
        public CADFileInfoContainerModel() : base()
        {
            // Created here so that a container built for deserialization or filled by hand never
            // exposes null nested models when a key is absent.
            CadAttributesModel = new CadAttributesModel();
            PhysicalProperties = new PhysicalPropertiesModel();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CADFileInfoContainerModel"/> class using the provided name and mime type.
        /// </summary>
        /// <param name="name">The name to use for the inner data doc container.</param>
        /// <param name="mimeType">The mime type to use for the inner data doc container.</param>
        public CADFileInfoContainerModel(string name, string mimeType) : base(name, mimeType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CADFileInfoContainerModel"/> class using the provided data doc container.
        /// </summary>
        /// <param name="other">The data doc container to inherit arango attributes and create links from.</param>
        public CADFileInfoContainerModel(DataDocContainerModel<ResourceFileInfoModel> other) : base(other.Name, other.MimeType, other.Data)
        {
            // Copies the stored document identity and ownership fields, so the new container
            // refers to the same stored record and revision as the source. A field added to the
            // base class later has to be added here as well, or it is silently lost. Passing a
            // null source throws before this point.
            AnchorData = other.AnchorData;
            AppId = other.AppId;
            BucketKey = other.BucketKey;
            Id = other.Id;
            Key = other.Key;
            LocationKey = other.LocationKey;
            LocationModel = other.LocationModel;
            ReadOnly = other.ReadOnly;
            Revision = other.Revision;
            TimeFrom = other.TimeFrom;
            TimeTo = other.TimeTo;
            UserId = other.UserId;
            Username = other.Username;
        }
    }
}
