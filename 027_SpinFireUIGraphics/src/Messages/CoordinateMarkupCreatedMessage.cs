namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes that a new coordniate markup has been created in the canvas.
    /// </summary>
    /// <seealso cref="CoordinateMarkupCreatedMessage"/>
    public class CoordinateMarkupCreatedMessage
    {
    }
}
