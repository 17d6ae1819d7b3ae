/*
 * Holds the server's description of the signed-in user: identity, role keys, permission lists,
 * free-form preferences, and flags for authentication and superuser status. Most properties map to
 * JSON keys of the same name. Permissions and AppVirtualPath are marked JsonIgnore, so they are
 * neither read from JSON nor written to it, and they stay null until other code sets them.
 */
namespace SpinFire.IO.Centro.Models
{
    using System;
    using System.Collections.Generic;

    public sealed class CurrentUserPropertiesModel
    {
        private bool mIsAuthenticated;
        private String mUsername;
        private String mId;
        private String mDisplayName;
        private List<String> mRoleKeys;
        private Dictionary<String, bool> mPermissions;
        private List<String> mHiddenPermissions;
        /// <summary>
        /// Declared as Object, so Json.NET stores whatever JSON it finds under Preferences as a
        /// JToken tree (a JObject for a JSON object) rather than as a typed model.
        /// </summary>
        private Object mPreferences;
        private String mAppVirtualPath;
        private bool mIsSuperuser;

        [Newtonsoft.Json.JsonProperty(PropertyName = "IsAuthenticated")]
        public bool IsAuthenticated
        {
            get => mIsAuthenticated;
            set => mIsAuthenticated = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public String Username
        {
            get => mUsername;
            set => mUsername = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Id")]
        public String Id
        {
            get => mId;
            set => mId = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "DisplayName")]
        public String DisplayName
        {
            get => mDisplayName;
            set => mDisplayName = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "RoleKeys")]
        public List<String> RoleKeys
        {
            get => mRoleKeys;
            set => mRoleKeys = value;
        }

        /// <summary>
        /// Because this property is JsonIgnore, a round trip through serialize and deserialize
        /// drops it; it has to be copied separately if it must survive.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<String, bool> Permissions
        {
            get => mPermissions;
            set => mPermissions = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "HiddenPermissions")]
        public List<String> HiddenPermissions
        {
            get => mHiddenPermissions;
            set => mHiddenPermissions = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Preferences")]
        public Object Preferences
        {
            get => mPreferences;
            set => mPreferences = value;
        }

        [Newtonsoft.Json.JsonIgnore]
        public String AppVirtualPath
        {
            get => mAppVirtualPath;
            set => mAppVirtualPath = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "IsSuperuser")]
        public bool IsSuperuser
        {
            get => mIsSuperuser;
            set => mIsSuperuser = value;
        }
    }
}
