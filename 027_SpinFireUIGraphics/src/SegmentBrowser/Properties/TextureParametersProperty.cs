/*
 * Summarizes a set of validity flags and a parameter width as a read-only entry that the grid can
 * expand.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TextureParametersProperty
    {
        private UInt64 paramWidthValue;
        private readonly string quantityValue;

        [ReadOnly(true)]
        public string Quantity { get => quantityValue; }

        [ReadOnly(true)]
        public UInt64? ParamWidth
        {
            // A zero width is reported as null rather than 0.
            get => paramWidthValue != 0 ? paramWidthValue : null;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public TextureParametersProperty(bool[] validities, UInt64 paramWidth)
        {
            this.paramWidthValue = paramWidth;

            if (validities.Length == 0)
            {
                this.quantityValue = "None";
                return;
            }

            // Any false flag yields "Some"; for example, {true, false} gives Some and {true, true}
            // gives All.
            this.quantityValue = validities.Any(a => !a)
                ? "Some"
                : "All";
        }
    }
}
