namespace SpinFire.UI.Graphics.Operators.Focus
{
    /// <summary>
    /// Enum that defines the focus type.
    /// </summary>
    public enum FocusType
    {
        /// <summary>
        /// Annotation is declared first, so it is the default value.
        /// </summary>
        Annotation,
        AnnotationPlane
    }
}
