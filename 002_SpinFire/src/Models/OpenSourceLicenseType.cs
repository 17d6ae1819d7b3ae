/*
 * Lists license kinds, each tagged through FieldDisplayName with its display text, and attaches
 * EnumToStringTypeConverter so TypeDescriptor-based conversions of these values go through that
 * converter.
 */
using SpinFire.Common.Attributes;
using SpinFire.Common.Converters;
using System.ComponentModel;

namespace SpinFire.Models
{
    [TypeConverter(typeof(EnumToStringTypeConverter))]
    public enum OpenSourceLicenseType
    {
        [FieldDisplayName("MIT")]
        MIT,

        /// <summary>
        /// The identifier drops the hyphen, which C# names cannot contain, while the attribute
        /// keeps it.
        /// </summary>
        [FieldDisplayName("Ms-PL")]
        MsPl,

        [FieldDisplayName("MIT/X11")]
        MITX11,

        [FieldDisplayName("LGPL 2.1")]
        LGPL21,

        [FieldDisplayName("LGPL 3")]
        LGPL3,

        [FieldDisplayName("Apache 2")]
        Apache2,

        [FieldDisplayName("BSD")]
        BSD,

        [FieldDisplayName("Boost")]
        Boost,

        [FieldDisplayName("Python Software Foundation")]
        PythonSoftwareFoundation
    }
}
