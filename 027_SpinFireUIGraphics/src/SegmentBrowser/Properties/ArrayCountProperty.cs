/*
 * Exposes only an array's length to a property grid, as an expandable, read-only Count.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using System;
    using System.ComponentModel;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ArrayCountProperty<T>
    {
        private readonly T[] m_array;

        [ReadOnly(true)]
        public int Count { get { return m_array.Length; } }

        public override string ToString()
        {
            // The blank text leaves the collapsed row empty, and Count shows once the row is
            // expanded.
            return String.Empty;
        }

        public ArrayCountProperty(T[] array)
        {
            m_array = array;
        }
    }
}
