using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    /// <summary>
    /// The object a property grid inspects for one kit or segment. It describes itself by the
    /// PropertySpec rows its subclass adds, and each row asks the GetValue handlers for its value
    /// when the grid reads it. Nested rows expand because of the converter.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DynamicProperty : ICustomTypeDescriptor
    {
        public List<PropertySpec> Properties { get; } = new List<PropertySpec>();

        public event PropertySpec.PropertySpecEventHandler GetValue;

        public event PropertySpec.PropertySpecEventHandler SetValue;

        public void OnGetValue(PropertySpecEventArgs e)
        {
            GetValue?.Invoke(this, e);
        }

        public void OnSetValue(PropertySpecEventArgs e)
        {
            SetValue?.Invoke(this, e);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var descriptors = new List<PropertyDescriptor>();
            foreach (var spec in Properties)
            {
                var attrs = new List<Attribute>();
                if (spec.Category != null)
                {
                    attrs.Add(new CategoryAttribute(spec.Category));
                }
                if (spec.IsReadOnly)
                {
                    attrs.Add(ReadOnlyAttribute.Yes);
                }
                if (spec.IsExpandable)
                {
                    attrs.Add(new TypeConverterAttribute(typeof(ExpandableObjectConverter)));
                }
                descriptors.Add(new PropertySpecDescriptor(spec, this, spec.Name, attrs.ToArray()));
            }
            return new PropertyDescriptorCollection(descriptors.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(this, true);

        public string GetClassName() => TypeDescriptor.GetClassName(this, true);

        public string GetComponentName() => TypeDescriptor.GetComponentName(this, true);

        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(this, true);

        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);

        public PropertyDescriptor GetDefaultProperty() => null;

        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);

        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(this, true);

        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);

        public object GetPropertyOwner(PropertyDescriptor pd) => this;
    }
}
