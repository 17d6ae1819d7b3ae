/*
 * Carries the advanced-search criteria that the API sends and receives as JSON. These are lists of
 * SearchOptionModel entries grouped by category, an optional creation-date range written through
 * UnixDateTimeConverter, and lists of project, role and user strings. IsEmpty decides whether any
 * criterion is set. It uses GetOptionsLists, which finds the option lists by reflection over
 * public properties whose type is exactly List<SearchOptionModel>, so adding such a property
 * includes it automatically. The two constructors leave different lists null, and IsEmpty treats a
 * null list the same as an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

using SpinFire.IO.Centro.Converters;

namespace SpinFire.Centro.Models.Search
{
    /// <summary>
    /// The object that returns/accepts search options in the API
    /// </summary>
    public sealed class CatalogSearchOptionsModel
    {
        #region Private Properties

        // Lists of options
        private List<SearchOptionModel> m_CatalogOptions;
        /// <summary>
        /// DateTime.MinValue, the unset default, is read by IsEmpty as "no start date given".
        /// </summary>
        private DateTime m_CreationDateStart;
        private DateTime m_CreationDateEnd;
        private List<SearchOptionModel> m_DataDocOptions;
        private List<SearchOptionModel> m_CadAttrOptions;
        private List<SearchOptionModel> m_PhysPropsOptions;
        private List<SearchOptionModel> m_ResourceOptions;
        /// <summary>
        /// The JSON constructor takes no parameter for TagOptions, so it is set only through its
        /// property setter.
        /// </summary>
        private List<SearchOptionModel> m_TagOptions;

        // Search parameters
        private List<String> m_SelectedProjects;
        /// <summary>
        /// SharedRoles and SharedUsers are not checked by IsEmpty, so filling them alone still
        /// leaves the model empty.
        /// </summary>
        private List<String> m_SharedRoles;
        private List<String> m_SharedUsers;

        #endregion

        #region Public Properties

        [JsonProperty(PropertyName = "CatalogOptions")]
        public List<SearchOptionModel> CatalogOptions
        {
            get { return m_CatalogOptions; }
            set { m_CatalogOptions = value; }
        }

        /// <summary>
        /// Converted to and from a Unix timestamp in JSON rather than a date string.
        /// </summary>
        [JsonProperty(PropertyName = "CreationDateStart")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime CreationDateStart
        {
            get { return m_CreationDateStart; }
            set { m_CreationDateStart = value; }
        }

        [JsonProperty(PropertyName = "CreationDateEnd")]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime CreationDateEnd
        {
            get { return m_CreationDateEnd; }
            set { m_CreationDateEnd = value; }
        }

        [JsonProperty(PropertyName = "DataDocOptions")]
        public List<SearchOptionModel> DataDocOptions
        {
            get { return m_DataDocOptions; }
            set { m_DataDocOptions = value; }
        }

        [JsonProperty(PropertyName = "CadAttrOptions")]
        public List<SearchOptionModel> CadAttrOptions
        {
            get { return m_CadAttrOptions; }
            set { m_CadAttrOptions = value; }
        }

        [JsonProperty(PropertyName = "PhysPropsOptions")]
        public List<SearchOptionModel> PhysPropsOptions
        {
            get { return m_PhysPropsOptions; }
            set { m_PhysPropsOptions = value; }
        }

        [JsonProperty(PropertyName = "ResourceOptions")]
        public List<SearchOptionModel> ResourceOptions
        {
            get { return m_ResourceOptions; }
            set { m_ResourceOptions = value; }
        }

        [JsonProperty(PropertyName = "TagOptions")]
        public List<SearchOptionModel> TagOptions
        {
            get { return m_TagOptions; }
            set { m_TagOptions = value; }
        }

        [JsonProperty(PropertyName = "SelectedProjects")]
        public List<String> SelectedProjects
        {
            get { return m_SelectedProjects; }
            set { m_SelectedProjects = value; }
        }

        [JsonProperty(PropertyName = "SharedRoles")]
        public List<String> SharedRoles
        {
            get { return m_SharedRoles; }
            set { m_SharedRoles = value; }
        }

        [JsonProperty(PropertyName = "SharedUsers")]
        public List<String> SharedUsers
        {
            get { return m_SharedUsers; }
            set { m_SharedUsers = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks if the search options contained within the object are empty
        /// </summary>
        /// <returns>True or false based on if there are no specified search options inside</returns>
        public bool IsEmpty()
        {
            // The reflected lists are CatalogOptions, DataDocOptions, CadAttrOptions,
            // PhysPropsOptions, ResourceOptions and TagOptions; a null or zero-count list counts
            // as empty.
            var areOptionsEmpty = GetOptionsLists().All(a => a == null || a.Count == 0);
            // Both dates must be unset; setting only CreationDateStart makes the model non-empty.
            var areDatesEmpty = CreationDateStart == DateTime.MinValue 
                && CreationDateEnd == DateTime.MinValue;
            var areProjectsEmpty = SelectedProjects == null || SelectedProjects.Count == 0;

            // Example: a model from the parameterless constructor has CatalogOptions and
            // SelectedProjects as empty lists, other lists null and both dates MinValue, so this
            // returns true; adding one project makes it false.
            return areOptionsEmpty
                && areDatesEmpty
                && areProjectsEmpty;
        }

        /// <summary>
        /// Gets the lists of options within this model
        /// </summary>
        public IEnumerable<List<SearchOptionModel>> GetOptionsLists()
        {
            // Get all reflected properties which are a list of options
            return GetType()
                .GetProperties()
                .Where(p => p.PropertyType == typeof(List<SearchOptionModel>))
                .Select(a => (List<SearchOptionModel>) a.GetValue(this));
        }

        #endregion

        /// <summary>
        /// Only CatalogOptions and SelectedProjects are created here; the other list properties
        /// stay null until assigned.
        /// </summary>
        public CatalogSearchOptionsModel()
        {
            CatalogOptions = new List<SearchOptionModel>();
            SelectedProjects = new List<string>();
        }

        /// <summary>
        /// Used by Json.NET for deserialization; parameters with no matching JSON value arrive as
        /// null, so any list may be null afterwards.
        /// </summary>
        [JsonConstructor]
        public CatalogSearchOptionsModel(
            List<SearchOptionModel> catOptions, 
            List<SearchOptionModel> dataDocOptions,
            List<SearchOptionModel> cadAttrOptions, 
            List<SearchOptionModel> physPropsOptions,
            List<SearchOptionModel> resOptions,
            List<String> selectedProjects, 
            List<String> sharedRoles, 
            List<String> sharedUsers)
        {
            CatalogOptions = catOptions;
            DataDocOptions = dataDocOptions;
            CadAttrOptions = cadAttrOptions;
            PhysPropsOptions = physPropsOptions;
            ResourceOptions = resOptions;

            SelectedProjects = selectedProjects;
            SharedRoles = sharedRoles;
            SharedUsers = sharedUsers;
        }
    }
}
