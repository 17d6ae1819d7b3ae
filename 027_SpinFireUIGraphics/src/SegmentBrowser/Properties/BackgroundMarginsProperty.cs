/*
 * Holds a text background margin size and its units for an expandable property-grid entry. Both
 * values are fixed at construction and exposed through getters only.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    using System.ComponentModel;

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BackgroundMarginsProperty
    {
        private readonly float m_size;
        private readonly HPS.Text.MarginUnits m_units;

        public float Size { get { return m_size; } }

        public HPS.Text.MarginUnits Units { get { return m_units; } }

        public override string ToString()
        {
            // The blank summary leaves the two values to show when the row is expanded.
            return string.Empty;
        }

        public BackgroundMarginsProperty(float size, HPS.Text.MarginUnits units)
        {
            m_size = size;
            m_units = units;
        }
    }
}
