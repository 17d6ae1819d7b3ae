/*
 * Stores a saved search as a document with a name, description, active and hidden flags, a search
 * type and a search id. It also reports itself to favorites handling as a search filter. Its JSON
 * shape comes from Json.NET attributes on plain get/set properties.
 */
using System;

using Newtonsoft.Json;

using SpinFire.IO.Centro.Models;
using SpinFire.IO.Centro.Interfaces;
using Newtonsoft.Json.Converters;

namespace SpinFire.Centro.Models.Search
{
    public sealed class SearchModel : ArangoDocumentModel, IFavoriteModel
    {
        #region Private Members

        private String m_Name;
        private String m_Description;
        private bool m_Active;
        private SearchType m_Type;
        private String m_SearchId;
        private bool m_Hidden = false;

        #region IFavoriteModel Members

        /// <summary>
        /// Fixed to SearchFilter and left out of JSON, so the JSON key "Type" is used only by
        /// SearchType below.
        /// </summary>
        [JsonIgnore]
        public FavoriteType Type
        {
            get { return FavoriteType.SearchFilter; }
        }

        #endregion

        #endregion

        #region Public Properties

        [JsonProperty(PropertyName = "Name")]
        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [JsonProperty(PropertyName = "Description")]
        public String Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        [JsonProperty(PropertyName = "Active")]
        public Boolean Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }

        /// <summary>
        /// StringEnumConverter writes and reads the SearchType enum by member name rather than by
        /// number.
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SearchType SearchType
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        [JsonProperty(PropertyName = "SearchId")]
        public String SearchId
        {
            get { return m_SearchId; }
            set { m_SearchId = value; }
        }

        [JsonProperty(PropertyName = "Hidden")]
        public Boolean Hidden
        {
            get { return m_Hidden; }
            set { m_Hidden = value; }
        }

        #endregion
    }
}
