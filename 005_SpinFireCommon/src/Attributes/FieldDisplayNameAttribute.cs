namespace SpinFire.Common.Attributes
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Attribute used to set the display name of a field
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class FieldDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="displayName">The name of the field to be displayed</param>
        public FieldDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }
    }
}
