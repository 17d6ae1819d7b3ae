/*
 * One search criterion: a key, a value, a comparison function and a connective, written to JSON
 * with lowercase names. The constructor turns the function and connective enums into their name
 * strings, so the JSON holds text such as "GreaterThan" and "And".
 */
using System;
using Newtonsoft.Json;

namespace SpinFire.Centro.Models.Search
{
    public sealed class SearchOptionModel
    {
        /// <summary>
        /// CustomKey, IsCustom, Value and Connective have private setters, so the constructor is
        /// the way code outside the class fills them.
        /// </summary>
        private String m_CustomKey;
        private bool m_IsCustom;
        private String m_Key;
        private String m_Value;
        private String m_Func;
        private String m_Connective;

        #region Public Properties

        [JsonProperty(PropertyName = "customKey")]
        public String CustomKey
        {
            get { return m_CustomKey; }
            private set { m_CustomKey = value; }
        }

        [JsonProperty(PropertyName = "isCustom")]
        public Boolean IsCustom
        {
            get { return m_IsCustom; }
            private set { m_IsCustom = value; }
        }

        [JsonProperty(PropertyName = "key")]
        public String Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        [JsonProperty(PropertyName = "value")]
        public String Value
        {
            get { return m_Value; }
            private set { m_Value = value; }
        }

        [JsonProperty(PropertyName = "func")]
        public String Function
        {
            get { return m_Func; }
            set { m_Func = value; }
        }

        [JsonProperty(PropertyName = "connective")]
        public String Connective
        {
            get { return m_Connective; }
            private set { m_Connective = value; }
        }

        #endregion

        #region Enums

        /// <summary>
        /// Only the member names of these enums matter to the model, because the constructor stores
        /// each as its ToString text.
        /// </summary>
        public enum SearchFunction
        {
            Equal,
            Like,
            NotEqual,
            NotLike,
            GreaterThan,
            LessThan,
            GreaterThanOrEqual,
            LessThanOrEqual
        }

        public enum SearchConnective
        {
            And,
            Or,
            None
        }

        #endregion

        /// <summary>
        /// Example: ("Weight", "10", SearchFunction.GreaterThan) gives Function "GreaterThan",
        /// Connective "None", IsCustom false and CustomKey "".
        /// </summary>
        [JsonConstructor]
        public SearchOptionModel(
            String key, 
            String value, 
            SearchFunction func, 
            SearchConnective connective = SearchConnective.None, 
            Boolean isCustom = false,
            String customKey = "")
        {
            Key = key;
            Value = value;
            // Function has a public setter, so after construction it can hold any string, not only
            // a SearchFunction name.
            Function = func.ToString();
            Connective = connective.ToString();
            IsCustom = isCustom;
            CustomKey = customKey;
        }
    }
}
