using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using SpinFire.IO.Centro.Models.Catalog;

namespace SpinFire.IO.Centro.Converters
{
    /// <summary>
    /// Maps a dictionary-backed document to and from JSON. Entries whose keys match a JsonProperty
    /// name on DictionaryDataDocModel are treated as typed properties rather than free custom
    /// entries.
    /// </summary>
    class CustomPropertiesConverter : JsonConverter
    {
        #region overrides
        /// <summary>
        /// A method that can convert the said type
        /// </summary>
        /// <param name="type">Incoming type to check against</param>
        /// <returns>True if we can convert</returns>
        public override bool CanConvert(Type type)
        {
            // Only the exact type matches; subclasses are not picked up.
            return type == typeof(CustomPropertiesModel);
        }
        /// <summary>
        /// A method that can convert input json to a given object
        /// </summary>
        /// <param name="reader">Incoming json stream reader</param>
        /// <param name="objectType">The type of object in question</param>
        /// <param name="existingValue">The value prior to the deserialization</param>
        /// <param name="serializer">Incoming serializer</param>
        /// <returns>Deserialized object</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            IDictionary<string, dynamic> deserializedValues;
            DictionaryDataDocModel objectInstance;

            // Any failure while reading or constructing ends here without rethrowing.
            try
            {
                // The whole JSON object is read as a loose dictionary first. The instance is then
                // built through a constructor that takes that dictionary.
                deserializedValues = serializer.Deserialize<IDictionary<string, dynamic>>(reader);
                objectInstance = (DictionaryDataDocModel)Activator.CreateInstance(objectType, deserializedValues);
            }
            catch
            {
                return new Dictionary<string, dynamic>() as DictionaryDataDocModel;
            }
            // Only properties declared or inherited on DictionaryDataDocModel are scanned,
            // whatever the actual objectType is.
            var objectProperties = typeof(DictionaryDataDocModel).GetProperties();
            foreach (var objectProperty in objectProperties)
            {
                var objectPropertyAttribute = objectProperty.GetCustomAttribute(typeof(JsonPropertyAttribute)) as JsonPropertyAttribute;
                if (objectPropertyAttribute != null && objectInstance.TryGetValue(objectPropertyAttribute.PropertyName, out var customPropertyValue))
                {
                    // The value is moved into the typed property and then removed from the
                    // dictionary, so it is not kept twice.
                    objectProperty.SetValue(objectInstance, customPropertyValue);
                    objectInstance.Remove(objectPropertyAttribute.PropertyName);
                }
            }
            return objectInstance;
        }
        /// <summary>
        /// A specialized method for writing json
        /// </summary>
        /// <param name="writer">Incoming json writer</param>
        /// <param name="value">Incoming value to serialize</param>
        /// <param name="serializer">Incoming serializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dataDocument = value as DictionaryDataDocModel;
            // A copy is serialized, so the entries added below do not change the document itself.
            var serializedDictionary = new Dictionary<string, dynamic>((IDictionary<string, dynamic>)value);

            if (dataDocument != null)
            {
                // Non-null values of attributed properties are written under their property name,
                // overwriting any copied entry.
                var dictionaryProperties = typeof(DictionaryDataDocModel).GetProperties();
                foreach (var dictionaryProperty in dictionaryProperties)
                {
                    var dictionaryPropertyAttribute = dictionaryProperty.GetCustomAttribute(typeof(JsonPropertyAttribute)) as JsonPropertyAttribute;
                    if (dictionaryPropertyAttribute != null)
                    {
                        var propertyValue = dictionaryProperty.GetValue(dataDocument);
                        if (propertyValue != null)
                        {
                            serializedDictionary[dictionaryPropertyAttribute.PropertyName] = propertyValue;
                        }
                    }
                }
            }
            // Written as a plain dictionary, which keeps this converter from being invoked again
            // on the same type.
            serializer.Serialize(writer, serializedDictionary);
        }
        #endregion
    }
}
