namespace SpinFire.Common.Attributes
{
    using System;

    /// <summary>
    /// Attribute used for specifying validation scope
    /// </summary>
    public class ValidationGroupAttribute : Attribute
    {
        /// <summary>
        /// Default name for a validation group
        /// </summary>
        public const string DefaultGroupName = "Default";

        /// <summary>
        /// Backing field for the name of the validation group
        /// </summary>
#pragma warning disable S3459 // Unassigned members should be removed
        private string groupName;

        /// <summary>
        /// Backing field for flag that shows if this validation group should be included in the errors validation collection.
        /// </summary>
        private bool includeInErrorsValidation;
#pragma warning restore S3459 // Unassigned members should be removed

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationGroupAttribute"/> class
        /// </summary>
        public ValidationGroupAttribute()
        {
            // Without a named group, a member falls into the Default group.
            this.GroupName = DefaultGroupName;
            // Groups take part in the errors validation collection unless a caller opts out by
            // setting this to false.
            this.IncludeInErrorsValidation = true;
        }

        /// <summary>
        /// Gets or sets the name of the validation group
        /// </summary>
        public string GroupName
        {
            // The setter can replace the default with any value, including null.
            get { return this.groupName; }
            set { this.groupName = value; }
        }

        /// <summary>
        /// Gets or sets a flag that shows if this validation group should be included in the errors validation collection.
        /// </summary>
        public bool IncludeInErrorsValidation
        {
            get { return this.includeInErrorsValidation; }
            set { this.includeInErrorsValidation = value; }
        }
    }
}
