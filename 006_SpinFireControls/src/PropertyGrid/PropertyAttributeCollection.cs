/*
 * Wraps a list of name/value entries so a property grid can show each entry as if it were a
 * property of one object. Through ICustomTypeDescriptor, GetProperties builds one
 * PropertyAttributeCollectionDescriptor per entry, bound to the entry's list position, and those
 * descriptors read names and values back through the indexer. The other descriptor queries fall
 * through to TypeDescriptor's default metadata for the class. The constructor fills the list from
 * a dictionary and stores each value in its string form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
// ReSharper disable UnusedMember.Global

namespace SpinFire.Controls.PropertyGrid
{
    public class PropertyAttributeCollection : ICustomTypeDescriptor
    {
        public string Title { get; private set; }
        
        /// <summary>
        /// Order matters: descriptors address entries by position, so adding or removing entries
        /// after GetProperties has run changes which entry an existing descriptor reads.
        /// </summary>
        readonly List<PropertyAttributeStruct> attributes;

        public void Add(PropertyAttributeStruct attributeStruct)
        {
            attributes.Add(attributeStruct);
        }
 
        public void Remove(PropertyAttributeStruct attributeStruct)
        {
            // Uses the struct's field-by-field equality, so only the first entry with an equal
            // Name and Value is removed; if no entry matches, the list is left as it is.
            attributes.Remove(attributeStruct);
        }

        public PropertyAttributeStruct this[int index]
        {
            get { return attributes[index]; }
        }

        public string GetClassName()
        {
            // Passing true as noCustomTypeDesc makes TypeDescriptor use plain class metadata
            // instead of calling back into this ICustomTypeDescriptor, which would otherwise
            // recurse; the same holds for the methods below.
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
            for (int i = 0; i < attributes.Count; i++)
            {
                PropertyAttributeCollectionDescriptor descriptor = new PropertyAttributeCollectionDescriptor(this, i);
                collection.Add(descriptor);
            }
            return collection;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, so every entry is returned whatever attributes are
            // asked for.
            return GetProperties();
        }
        
        public PropertyAttributeCollection(IDictionary<string, object> dictionary, string title = null)
        {
            attributes = new List<PropertyAttributeStruct>();
            if (dictionary != null)
            {
                foreach (KeyValuePair<string,object> keyValuePair in dictionary)
                {
                    // A null value stays null, while any other value is stored as its ToString
                    // result, so for example an int 10 becomes the string "10".
                    Add(new PropertyAttributeStruct { Name = keyValuePair.Key, Value = keyValuePair.Value?.ToString() });
                }
            }
            Title = title;
        }
    }
}
