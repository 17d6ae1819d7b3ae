/*
 * Carries a tenant's ID and its license level. In the JSON the level arrives as a nested
 * LicenseLevel object holding three feature booleans.
 */
namespace SpinFire.IO.Centro.Models
{
    using System;

    public sealed class TenantInfoModel
    {
        private String mTenantId;
        private TenantLicenseLevelModel mLicenseLevelModel;

        [Newtonsoft.Json.JsonProperty(PropertyName = "TenantId")]
        public String TenantId
        {
            get => mTenantId;
            set => mTenantId = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "LicenseLevel")]
        public TenantLicenseLevelModel LicenseLevelModel
        {
            get => mLicenseLevelModel;
            set => mLicenseLevelModel = value;
        }
    }

    public sealed class TenantLicenseLevelModel
    {
        private Boolean mAccelerate;
        private Boolean mCoordinate;
        private Boolean mVisualize;


        [Newtonsoft.Json.JsonProperty(PropertyName = "Accelerate")]
        public Boolean Accelerate
        {
            get => mAccelerate;
            private set => mAccelerate = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Coordinate")]
        public Boolean Coordinate
        {
            get => mCoordinate;
            private set => mCoordinate = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Visualize")]
        public Boolean Visualize
        {
            get => mVisualize;
            private set => mVisualize = value;
        }

        /// <summary>
        /// There is no parameterless constructor, so Json.NET has to call this one. Its parameter
        /// names match no JSON key, so each argument arrives as false. The real values are then
        /// written through the private setters, which the JsonProperty attributes let Json.NET use.
        /// </summary>
        public TenantLicenseLevelModel (Boolean licenseAccelerate, Boolean licenseCoordinate, Boolean licenseVisualize)
        {
            Accelerate = licenseAccelerate;
            Coordinate = licenseCoordinate;
            Visualize = licenseVisualize;
        }
    }
}
