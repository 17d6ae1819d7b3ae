// ReSharper disable UnusedMember.Global

namespace SpinFire.Controls.PropertyGrid
{
        //to create PropertyAttributeCollection element
    public struct PropertyAttributeStruct
    {
        /// <summary>
        /// The default value has a null Name and Value. The collection's indexer hands out copies,
        /// so setting a property on a copy leaves the stored entry unchanged.
        /// </summary>
        string name;
        public string Name
        {
            readonly get { return name; }
            set { name = value; }
        }
        object val;
        public object Value
        {
            readonly get { return val; }
            set { val = value; }
        }
    }
 
}
