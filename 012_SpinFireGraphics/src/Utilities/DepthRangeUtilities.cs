using HPS;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// Pulls segments towards the viewer through their depth range, so that markups and widgets
    /// draw over the model: a segment drawn in [0, depth] wins over the model drawn in [0, 1].
    /// </summary>
    public static class DepthRangeUtilities
    {
        /// <summary>The depth of the first markup; each later markup lies a step nearer.</summary>
        public const float MarkupZDepth = 0.003f;
        public const float MarkupZDepthStep = 1e-7f;

        public static void SetZDepth(SegmentKey segmentKey, float zDepth)
        {
            segmentKey?.GetDrawingAttributeControl().SetDepthRange(0f, zDepth);
        }

        /// <summary>
        /// The depth of the markup with the given index: markups made later draw over earlier
        /// ones, never nearer than 0.
        /// </summary>
        public static float GetMarkupZDepth(int markupIndex)
        {
            float depth = MarkupZDepth - markupIndex * MarkupZDepthStep;
            return depth > 0f ? depth : 0f;
        }
    }
}
