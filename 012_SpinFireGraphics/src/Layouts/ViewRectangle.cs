using HPS;
using System.Collections.Generic;

namespace SpinFire.Graphics.Layouts
{
    /// <summary>
    /// Rectangle of one viewport in normalized window coordinates, where -1..1 spans the whole
    /// layout on each axis.
    /// </summary>
    public class ViewRectangle
    {
        /// <summary>
        /// Gets or sets the Graphics3DView that was created in this ViewRectangle
        /// </summary>
        public Graphics3DView Graphics3DView {  get; set;  }

        /// <summary>
        /// Gets or sets the Left coordinate of the ViewRectangle.
        /// </summary>
        public float Left {  get; set;  }

        /// <summary>
        /// Gets or sets the Right coordinate of the ViewRectangle.
        /// </summary>
        public float Right {  get; set;  }

        /// <summary>
        /// Gets or sets the Bottom coordinate of the ViewRectangle.
        /// </summary>
        public float Bottom {  get; set;  }

        /// <summary>
        /// Gets or sets the Top coordinate of the ViewRectangle.
        /// </summary>
        public float Top { get; set; }

        /// <summary>
        /// Gets the Width of the ViewRectangle.
        /// </summary>
        public float Width { get; private set; }

        /// <summary>
        /// Gets the Height of the ViewRectangle.
        /// </summary>
        public float Height { get; private set; }

        /// <summary>
        /// Gets the PixelWidth of the ViewRectangle
        /// </summary>
        public float PixelWidth { get; private set; }

        /// <summary>
        /// Gets the PixelHeight of the ViewRectangle
        /// </summary>
        public float PixelHeight { get; private set; }

        /// <summary>
        ///  Gets or sets the index of the view
        /// </summary>
        public int ViewIndex { get; set; }

        /// <summary>
        /// Gets the collection of connected ViewSplitter objects, key is the edge that this object is connected to.
        /// </summary>
        public Dictionary<RectangleEdge, ViewSplitter> ConnectedEdgeSplittersByRectangleEdge { get; private set; }

        public enum RectangleEdge
        {
            Left,
            Right,
            Top,
            Bottom,
        }

        #region Private Fields

        private readonly Layout graphicsLayout;

        #endregion

        #region Public Methods

        /// <summary>
        /// Pulls each edge back from its connected splitter before recomputing size, so sizes
        /// always follow current splitter positions.
        /// </summary>
        public void LayoutSizeChanged()
        {
            foreach (var view in ConnectedEdgeSplittersByRectangleEdge)
            {
                view.Value.UpdateViewRectangleEdge(view.Key, this);
            }
            UpdateSize();
        }

        public void UpdateSize()
        {
            // Normalized span is 2 wide, so half the span times layout pixels gives pixels; e.g.
            // Left -1, Right 0, layout 800 wide gives 400. Clamped to 1 so PixelWidth never
            // divides by zero.
            Width = graphicsLayout.Width * (Right - Left) / 2f;
            if (Width < 1f)
                Width = 1f;

            Height = graphicsLayout.Height * (Top - Bottom) / 2f;
            if (Height < 1f)
                Height = 1f;
 
            // Size of one pixel in normalized units; e.g. a 400-pixel width gives 0.005.
            PixelWidth = 2f / Width;
            PixelHeight = 2f / Height;

            // Until a view is attached, only the sizes are computed; engine position and view are
            // updated later by SetGraphicsView.
            if (Graphics3DView != null)
            {
                graphicsLayout.UpdateViewPosition(this);
                Graphics3DView.ViewSizeChanged();
            }
        }

        public void SetGraphicsView(Graphics3DView graphics3DView)
        {
            Graphics3DView = graphics3DView;

            graphics3DView.ViewSizeChanged();
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults cover the full layout. UpdateSize runs before the splitter dictionary exists,
        /// which is fine because it does not read it.
        /// </summary>
        public ViewRectangle(Layout graphicsLayout, float left = -1f, float right = 1f, float bottom = -1f, float top = 1f)
        {
            this.graphicsLayout = graphicsLayout;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;

            UpdateSize();

            ConnectedEdgeSplittersByRectangleEdge = new Dictionary<RectangleEdge, ViewSplitter>();
        }

        #endregion
    }
}
