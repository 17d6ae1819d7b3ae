namespace SpinFire.UI.Graphics.Properties
{
    /// <summary>
    /// Names of the string resources the operators look up in the language dictionaries
    /// (Application.TryFindResource); callers take them with nameof.
    /// </summary>
    public static class Resources
    {
        public const string ArcDiameter = nameof(ArcDiameter);
        public const string ArcRadius = nameof(ArcRadius);
        public const string PickCircleOrArcToMeasure = nameof(PickCircleOrArcToMeasure);
        public const string PickVertexOrEnterCoordinatesToAttachNote = nameof(PickVertexOrEnterCoordinatesToAttachNote);
        public const string Vertex2DNote = nameof(Vertex2DNote);
        public const string Vertex3DNote = nameof(Vertex3DNote);
    }
}
