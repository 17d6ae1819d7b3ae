/*
 * Describes one file type the server knows, by extension and MIME type, with flags saying which
 * processing paths support it. Json.NET fills every property from the JSON key of the same name,
 * while the XML serializer sees every property except Flags. GetHashCode builds a hash from the
 * extension, the MIME type and the five support booleans.
 */
namespace SpinFire.IO.Centro.Models
{
    using System;
    using System.Collections.Generic;

    public sealed class CentroTypeModel
    {
        private String mExtension;
        private String mMimeType;
        /// <summary>
        /// Holds whatever sequence Json.NET assigns from the JSON array; it stays null when the key
        /// is absent, and it plays no part in GetHashCode.
        /// </summary>
        private IEnumerable<String> mFlags;
        private Boolean mSupportsShatteredAssembly;
        private Boolean mIsHoopsSupported;
        private Boolean mIsSpinFireSupported;
        private Boolean mIsGenerateSupported;
        private Boolean mIsGenerateCadSupported;

        [Newtonsoft.Json.JsonProperty(PropertyName = "Extension")]
        public String Extension
        {
            get => mExtension;
            set => mExtension = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "MimeType")]
        public String MimeType
        {
            get => mMimeType;
            set => mMimeType = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Flags")]
        [System.Xml.Serialization.XmlIgnore]
        public IEnumerable<String> Flags
        {
            get => mFlags;
            set => mFlags = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "SupportsShatteredAssembly")]
        public Boolean SupportsShatteredAssembly
        {
            get => mSupportsShatteredAssembly;
            set => mSupportsShatteredAssembly = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IsHoopsSupported")]
        public Boolean IsHoopsSupported
        {
            get => mIsHoopsSupported;
            set => mIsHoopsSupported = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IsSpinFireSupported")]
        public Boolean IsSpinFireSupported
        {
            get => mIsSpinFireSupported;
            set => mIsSpinFireSupported = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IsGenerateSupported")]
        public Boolean IsGenerateSupported
        {
            get => mIsGenerateSupported;
            set => mIsGenerateSupported = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IsGenerateCadSupported")]
        public Boolean IsGenerateCadSupported
        {
            get => mIsGenerateCadSupported;
            set => mIsGenerateCadSupported = value;
        }

        /// <summary>
        /// Folds the fields into the hash in a fixed order, starting from seed 31: Extension,
        /// MimeType, SupportsShatteredAssembly, IsHoopsSupported, IsSpinFireSupported,
        /// IsGenerateSupported, then IsGenerateCadSupported. The innermost call runs first, so
        /// changing the nesting order changes every hash value; a new field goes in by wrapping one
        /// more call around the outside.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return
                HashCodeUtilities.CombineValue<Boolean>(
                    HashCodeUtilities.CombineValue<Boolean>(
                        HashCodeUtilities.CombineValue<Boolean>(
                            HashCodeUtilities.CombineValue<Boolean>(
                                HashCodeUtilities.CombineValue<Boolean>(
                                    HashCodeUtilities.CombineObject(HashCodeUtilities.CombineObject(31, Extension), MimeType),
                                    SupportsShatteredAssembly),
                                IsHoopsSupported),
                            IsSpinFireSupported),
                        IsGenerateSupported),
                    IsGenerateCadSupported);

        }
    }
}
