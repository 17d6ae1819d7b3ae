/*
 * Serializable data contract holding a named option's current, new and initial values as strings;
 * the constructor sets all four without validating or converting them.
 */
using System.Runtime.Serialization;

namespace SpinFire.Common.Models
{
    [DataContract]
    public class OptionModelData
    {
        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string NewValue { get; set; }

        [DataMember]
        public string InitialValue { get; set; }

        [DataMember]
        public string OptionName { get; set; }

        public OptionModelData(string value, string newValue, string initialValue, string optionName)
        {
            Value = value;
            NewValue = newValue;
            InitialValue = initialValue;
            OptionName = optionName;
        }
    }
}
