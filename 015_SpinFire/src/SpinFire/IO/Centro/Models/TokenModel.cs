/*
 * Holds the token endpoint's reply, mapping the snake_case JSON keys to properties.
 * CentroHttpClient.GetAuthenticationToken reads Type and Token from it to build the Authorization
 * header for later requests.
 */
namespace SpinFire.IO.Centro.Models
{
    using System;

    public sealed class TokenModel
    {
        private String mToken;
        private String mType;
        private String mExpires;
        private String mUserId;
        private String mUserDisplayName;

        [Newtonsoft.Json.JsonProperty(PropertyName = "access_token")]
        public String Token
        {
            get => mToken;
            set => mToken = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "token_type")]
        public String Type
        {
            get => mType;
            set => mType = value;
        }

        /// <summary>
        /// The lifetime is kept as a string, so callers must parse it before doing any arithmetic
        /// on it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "expires_in")]
        public String Expires
        {
            get => mExpires;
            set => mExpires = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "user_id")]
        public String UserId
        {
            get => mUserId;
            set => mUserId = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "user_display_name")]
        public String UserDisplayName
        {
            get => mUserDisplayName;
            set => mUserDisplayName = value;
        }
    }
}
