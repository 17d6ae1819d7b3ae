// Stand-in for the HOOPS Visualize renderer (HPS): the members that the layouts, analysis, sectioning,
// views and widgets of SpinFire.Graphics call. Plain data that reads back; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace HPS
{
    public partial class Layout
    {
        // The window rectangle of each layer, kept with the layout's item.
        private static readonly ConditionalWeakTable<SprocketItem, List<Rectangle>> LayerPositions = new ConditionalWeakTable<SprocketItem, List<Rectangle>>();

        private List<Rectangle> Positions => LayerPositions.GetOrCreateValue(Live);

        /// <summary>Adds the view as the last layer, drawn in the given window rectangle.</summary>
        public void AppendLayer(View in_view, Rectangle in_position)
        {
            AttachViewBack(in_view);
            Positions.Add(in_position);
        }

        public void SetPosition(ulong in_layer, Rectangle in_position) { Positions[(int)in_layer] = in_position; }

    }

    public partial struct Vector2D
    {
        public float x, y;
        public Vector2D(float x, float y) { this.x = x; this.y = y; }
    }
}
