/*
 * Presents one entry of a PropertyAttributeCollection as a property and looks the entry up by list
 * position on every read, so it always reflects the name and value currently at that position.
 */
using System;
using System.ComponentModel;
// ReSharper disable UnusedMember.Global

namespace SpinFire.Controls.PropertyGrid
{
    //to bind to an object
    public class PropertyAttributeCollectionDescriptor : PropertyDescriptor
    {
        readonly PropertyAttributeCollection attributeCollection;
        readonly int index;
 
        public override AttributeCollection Attributes => new AttributeCollection(null);

        public override Type ComponentType => attributeCollection.GetType();

        public override string DisplayName
        {
            get { return attributeCollection[index].Name; }
        }

        /// <summary>
        /// For an entry with Name "Width" and Value "10", this gives "Width : 10".
        /// </summary>
        public override string Description => attributeCollection[index].Name + " : " +
                                              attributeCollection[index].Value;

        public override bool IsReadOnly => false;

        /// <summary>
        /// Names are "#0", "#1" and so on, and are unique by position; DisplayName carries the
        /// entry's own name, which may repeat.
        /// </summary>
        public override string Name => string.Format("#{0}", index);

        /// <summary>
        /// Taken from the runtime value; a null value gives object.
        /// </summary>
        public override Type PropertyType => attributeCollection[index].Value?.GetType() ?? typeof(object);

        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override object GetValue(object component)
        {
            // The component argument is ignored, and the value always comes from the collection
            // passed to the constructor.
            return attributeCollection[index].Value;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override void SetValue(object component, object value)
        {
        }

        public PropertyAttributeCollectionDescriptor(PropertyAttributeCollection coll, int idx)
            : base(string.Format("#{0}", idx), null)
        {
            attributeCollection = coll;
            index = idx;
        }
    }
}
