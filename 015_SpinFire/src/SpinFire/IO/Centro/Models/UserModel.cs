/*
 * Identifies a server user by ID, user name, email and display name, each bound to the JSON key of
 * the same name. AssemblyRevisionModel uses it for the user who created a revision. A missing key
 * leaves the matching property null.
 */
namespace SpinFire.IO.Centro.Models
{
    using System;

    public sealed class UserModel
    {
        private String mId;
        private String mUserName;
        private String mEmail;
        private String mDisplayName;

        [Newtonsoft.Json.JsonProperty(PropertyName = "Id")]
        public String Id
        {
            get => mId;
            set => mId = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "UserName")]
        public String UserName
        {
            get => mUserName;
            set => mUserName = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Email")]
        public String Email
        {
            get => mEmail;
            set => mEmail = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "DisplayName")]
        public String DisplayName
        {
            get => mDisplayName;
            set => mDisplayName = value;
        }
    }
}
