/*
 * Wraps an HPS glyph point so a property grid shows its two signed-byte coordinates as read-only
 * child entries under one expandable row.
 */
using HPS;
using System.ComponentModel;
using System.Drawing;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GlyphPointProperty
    {
        private HPS.GlyphPoint glyphPoint_;

        [ReadOnly(true)]
        public sbyte X
        {
            get
            {
                return glyphPoint_.x;
            }
        }

        [ReadOnly(true)]
        public sbyte Y
        {
            get
            {
                return glyphPoint_.y;
            }
        }

        /// <summary>
        /// The expandable row displays this fixed label rather than the coordinates or the type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return "GlyphPoint";
        }


        public GlyphPointProperty(HPS.GlyphPoint point)
        {
            this.glyphPoint_ = point;
        }
    }
}
