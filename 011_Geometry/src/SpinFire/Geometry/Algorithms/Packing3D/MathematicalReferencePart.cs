namespace SpinFire.Geometry.Algorithms.Packing3D
{
    /// <summary>
    /// A part as the packers see it: its box, its shape and the free room (margin) to keep on
    /// each side. Width runs along X (margin left/right), Height along Y (up/down), Depth along Z
    /// (front/back).
    /// </summary>
    public partial class MathematicalReferencePart
    {
        public MathematicalReferencePart(Box3D box, double marginLeftRight, double marginUpDown, double marginFrontBack)
        {
            BoxMinMaxPoints = box;
            LocalBounds = box;
            MarginLeftRight = marginLeftRight;
            MarginUpDown = marginUpDown;
            MarginFrontBack = marginFrontBack;
        }

        public MathematicalReferencePart(MathematicalReferencePart other)
            : this(other.BoxMinMaxPoints, other.MarginLeftRight, other.MarginUpDown, other.MarginFrontBack)
        {
            LocalBounds = other.LocalBounds;
            CopyShape(other);
        }

        /// <summary>The box the packers place; callers may widen it by the margins.</summary>
        public Box3D BoxMinMaxPoints { get; set; }

        /// <summary>The bounds of the part's own geometry.</summary>
        public Box3D LocalBounds { get; }

        public double MarginLeftRight { get; }

        public double MarginUpDown { get; }

        public double MarginFrontBack { get; }

        public double Width => BoxMinMaxPoints.Width;

        public double Height => BoxMinMaxPoints.Height;

        public double Depth => BoxMinMaxPoints.Depth;

        /// <summary>The box volume with each margin added on both sides.</summary>
        public double BoxVolumeWithMargins =>
            (Width + 2 * MarginLeftRight) * (Height + 2 * MarginUpDown) * (Depth + 2 * MarginFrontBack);

        partial void CopyShape(MathematicalReferencePart other);
    }
}
