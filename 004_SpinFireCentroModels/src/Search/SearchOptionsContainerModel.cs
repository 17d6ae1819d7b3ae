/*
 * Document that pairs a name with a CatalogSearchOptionsModel, written to JSON as "name" and
 * "advancedSearchOptions".
 */
using System;

using Newtonsoft.Json;

using SpinFire.IO.Centro.Models;

namespace SpinFire.Centro.Models.Search
{
    public sealed class SearchOptionsContainerModel : ArangoDocumentModel
    {
        #region Private Members

        private String m_Name;
        private CatalogSearchOptionsModel m_AdvancedSearchOptions;

        #endregion

        #region Public Properties

        [JsonProperty(PropertyName = "name")]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [JsonProperty(PropertyName = "advancedSearchOptions")]
        public CatalogSearchOptionsModel AdvancedSearchOptions
        {
            get { return m_AdvancedSearchOptions; }
            set { m_AdvancedSearchOptions = value; }
        }


        #endregion

        /// <summary>
        /// The only constructor; both values are stored as given, so a null options model stays
        /// null.
        /// </summary>
        [JsonConstructor]
        public SearchOptionsContainerModel(String name, CatalogSearchOptionsModel advancedSearchOptions)
        {
            Name = name;
            AdvancedSearchOptions = advancedSearchOptions;
        }
    }
}
