/*
 * Describes one stored resource file, holding its JSON-mapped file metadata alongside a catalog
 * part key and a file path that never reach JSON. Equality and hashing fold all seventeen
 * properties declared here into one number, so both ignored properties take part in comparisons.
 */
using Newtonsoft.Json;
using SpinFire.IO.Centro.Converters;
using System;

namespace SpinFire.IO.Centro.Models.Catalog
{
    [JsonObject]
    public class ResourceFileInfoModel : ArangoDocumentModel
    {
        #region properties
        /// <summary>
        /// Skipped by the serializer, so it is null after a read until code sets it, yet it still
        /// changes the hash.
        /// </summary>
        [JsonIgnore]
        public string CatalogPartKey { get; set; }
        [JsonIgnore]
        public string Filepath { get; set; }
        [JsonProperty(PropertyName = "Filename")]
        public string Filename { get; set; }
        [JsonProperty(PropertyName = "PublicUrl")]
        public string PublicUrl { get; set; }
        [JsonProperty(PropertyName = "IsUploaded")]
        public bool IsUploaded { get; set; }
        /// <summary>
        /// Read and written as milliseconds since the Unix epoch; a Local value is shifted to UTC
        /// before writing.
        /// </summary>
        [JsonProperty(PropertyName = "Modified")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Modified { get; set; }
        [JsonProperty(PropertyName = "Version")]
        public long Version { get; set; }
        [JsonProperty(PropertyName = "PendingChanges")]
        public bool PendingChanges { get; set; }
        [JsonProperty(PropertyName = "IsInRecycleBin")]
        public bool IsInRecycleBin { get; set; }
        [JsonProperty(PropertyName = "Size")]
        public long Size { get; set; }
        [JsonProperty(PropertyName = "MimeType")]
        public string MimeType { get; set; }
        [JsonProperty(PropertyName = "ShapeSearchUri")]
        public string ShapeSearchUri { get; set; }
        [JsonProperty(PropertyName = "CentroType")]
        public CentroTypeModel CentroType { get; set; }
        [JsonProperty(PropertyName = "FileHash")]
        public string FileHash { get; set; }
        [JsonProperty(PropertyName = "SourceFileHash")]
        public string SourceFileHash { get; set; }
        [JsonProperty(PropertyName = "IsShatteredACT3D")]
        public bool IsShatteredACT3D { get; set; }
        [JsonProperty(PropertyName = "VersionComment")]
        public string VersionComment  { get; set; }
        #endregion

        #region equality overrides
        /// <summary>
        /// Equality rests only on the hash below, so it tracks the seventeen properties folded
        /// there and none inherited from ArangoDocumentModel.
        /// </summary>
        public override bool Equals(object compareObject)
        {
            return compareObject != null && compareObject.GetHashCode() == GetHashCode();
        }
        public override int GetHashCode()
        {
            // Lets the repeated multiplications wrap around on overflow instead of throwing in a
            // checked build.
            unchecked
            {
                // Each step multiplies the running value by 31 and adds one property's hash; a
                // null reference adds 0, so with CatalogPartKey null the first step gives 31 * 31
                // + 0 = 961.
                var hash = 31;
                hash = (hash * 31) + (CatalogPartKey?.GetHashCode() ?? 0);
                hash = (hash * 31) + (Filepath?.GetHashCode() ?? 0);
                hash = (hash * 31) + (Filename?.GetHashCode() ?? 0);
                hash = (hash * 31) + (PublicUrl?.GetHashCode() ?? 0);
                hash = (hash * 31) + IsUploaded.GetHashCode();
                hash = (hash * 31) + Modified.GetHashCode();
                hash = (hash * 31) + Version.GetHashCode();
                hash = (hash * 31) + PendingChanges.GetHashCode();
                hash = (hash * 31) + IsInRecycleBin.GetHashCode();
                hash = (hash * 31) + Size.GetHashCode();
                hash = (hash * 31) + (MimeType?.GetHashCode() ?? 0);
                hash = (hash * 31) + (ShapeSearchUri?.GetHashCode() ?? 0);
                hash = (hash * 31) + (CentroType?.GetHashCode() ?? 0);
                hash = (hash * 31) + (FileHash?.GetHashCode() ?? 0);
                hash = (hash * 31) + (SourceFileHash?.GetHashCode() ?? 0);
                hash = (hash * 31) + IsShatteredACT3D.GetHashCode();
                hash = (hash * 31) + (VersionComment?.GetHashCode() ?? 0);
                return hash;
            }
        }
        #endregion
    }
}
