using SpinFire.IO.Data.Layouts;
using System.Collections.Generic;
using System.Linq;
using static SpinFire.Graphics.Graphics3DView;
using static SpinFire.Graphics.Layouts.ViewRectangle;
using static SpinFire.Graphics.Layouts.ViewSplitter;

namespace SpinFire.Graphics.Layouts
{
    /// <summary>
    /// A layout of one LayoutType: its rectangles, splitters and splitter nodes, built once; the
    /// document's views are placed in its rectangles by SetViews.
    /// </summary>
    public class CustomLayout : Layout
    {
        #region Properties

        public LayoutType LayoutType { get; }

        #endregion

        #region Private Methods

        private ViewRectangle AddView(CameraDirection defaultDirection, float left, float right, float bottom, float top)
        {
            var viewRectangle = new ViewRectangle(this, left, right, bottom, top) { ViewIndex = GraphicsLayoutViews.Count };
            GraphicsLayoutViews.Add(new LayoutView(viewRectangle, defaultDirection));
            return viewRectangle;
        }

        private ViewSplitter AddSplitter(ViewSplitterType splitterType, float position, float endPoint1Position, float endPoint2Position)
        {
            var viewSplitter = new ViewSplitter(splitterType, this, position, endPoint1Position, endPoint2Position);
            ViewSplitters.Add(viewSplitter);
            return viewSplitter;
        }

        /// <summary>
        /// Two views split by one splitter at the middle; the first is above or left of it.
        /// </summary>
        private void CreateTwoViews(ViewSplitterType splitterType)
        {
            var splitter = AddSplitter(splitterType, 0f, -1f, 1f);
            if (splitterType == ViewSplitterType.Horizontal)
            {
                splitter.ConnectViewRectangleEdge(RectangleEdge.Bottom, AddView(CameraDirection.Default, -1f, 1f, 0f, 1f));
                splitter.ConnectViewRectangleEdge(RectangleEdge.Top, AddView(CameraDirection.Front, -1f, 1f, -1f, 0f));
            }
            else
            {
                splitter.ConnectViewRectangleEdge(RectangleEdge.Right, AddView(CameraDirection.Default, -1f, 0f, -1f, 1f));
                splitter.ConnectViewRectangleEdge(RectangleEdge.Left, AddView(CameraDirection.Front, 0f, 1f, -1f, 1f));
            }
        }

        /// <summary>
        /// The main view on the left and three views stacked on the right; the two horizontal
        /// splitters start on the vertical one and follow it.
        /// </summary>
        private void CreateThreeOneViews()
        {
            const float third = 1f / 3f;
            var vertical = AddSplitter(ViewSplitterType.Vertical, third, -1f, 1f);
            var upper = AddSplitter(ViewSplitterType.Horizontal, third, third, 1f);
            var lower = AddSplitter(ViewSplitterType.Horizontal, -third, third, 1f);
            vertical.ConnectViewSplitterLineEnd(upper, 0);
            vertical.ConnectViewSplitterLineEnd(lower, 0);

            vertical.ConnectViewRectangleEdge(RectangleEdge.Right, AddView(CameraDirection.Default, -1f, third, -1f, 1f));
            var top = AddView(CameraDirection.Top, third, 1f, third, 1f);
            var middle = AddView(CameraDirection.Front, third, 1f, -third, third);
            var bottom = AddView(CameraDirection.Right, third, 1f, -1f, -third);
            foreach (var viewRectangle in new[] { top, middle, bottom })
                vertical.ConnectViewRectangleEdge(RectangleEdge.Left, viewRectangle);
            upper.ConnectViewRectangleEdge(RectangleEdge.Bottom, top);
            upper.ConnectViewRectangleEdge(RectangleEdge.Top, middle);
            lower.ConnectViewRectangleEdge(RectangleEdge.Bottom, middle);
            lower.ConnectViewRectangleEdge(RectangleEdge.Top, bottom);
        }

        /// <summary>
        /// Four quarters around a node where the two splitters cross.
        /// </summary>
        private void CreateFourViews()
        {
            var horizontal = AddSplitter(ViewSplitterType.Horizontal, 0f, -1f, 1f);
            var vertical = AddSplitter(ViewSplitterType.Vertical, 0f, -1f, 1f);
            ViewSplitterNodes.Add(new ViewSplitterNode(this, horizontal, vertical));

            var topLeft = AddView(CameraDirection.Default, -1f, 0f, 0f, 1f);
            var topRight = AddView(CameraDirection.Top, 0f, 1f, 0f, 1f);
            var bottomLeft = AddView(CameraDirection.Front, -1f, 0f, -1f, 0f);
            var bottomRight = AddView(CameraDirection.Right, 0f, 1f, -1f, 0f);
            horizontal.ConnectViewRectangleEdge(RectangleEdge.Bottom, topLeft);
            horizontal.ConnectViewRectangleEdge(RectangleEdge.Bottom, topRight);
            horizontal.ConnectViewRectangleEdge(RectangleEdge.Top, bottomLeft);
            horizontal.ConnectViewRectangleEdge(RectangleEdge.Top, bottomRight);
            vertical.ConnectViewRectangleEdge(RectangleEdge.Right, topLeft);
            vertical.ConnectViewRectangleEdge(RectangleEdge.Left, topRight);
            vertical.ConnectViewRectangleEdge(RectangleEdge.Right, bottomLeft);
            vertical.ConnectViewRectangleEdge(RectangleEdge.Left, bottomRight);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Places views[i] in the i-th rectangle and appends it as a layer of the HPS layout.
        /// </summary>
        public void SetViews(IList<Graphics3DView> views)
        {
            foreach (var layoutView in GraphicsLayoutViews)
            {
                var viewRectangle = layoutView.ViewRectangle;
                var view = views[viewRectangle.ViewIndex];
                HPSLayout.AppendLayer(view.HPSView.View, new HPS.Rectangle(viewRectangle.Left, viewRectangle.Right, viewRectangle.Bottom, viewRectangle.Top));
                viewRectangle.SetGraphicsView(view);
            }
        }

        /// <summary>
        /// Position and the two end points of each splitter, in splitter order.
        /// </summary>
        public float[] GetSplittersCoordinates()
        {
            return ViewSplitters.SelectMany(splitter => new[] { splitter.GetPosition(), splitter.GetEndPoint(0), splitter.GetEndPoint(1) }).ToArray();
        }

        /// <summary>
        /// Coordinates that do not fit this layout's splitters are ignored.
        /// </summary>
        public void SetSplittersCoordinates(float[] coordinates)
        {
            if (coordinates == null || coordinates.Length != ViewSplitters.Count * 3)
                return;

            for (var i = 0; i < ViewSplitters.Count; i++)
                ViewSplitters[i].InitializeStartupData(coordinates[i * 3], coordinates[i * 3 + 1], coordinates[i * 3 + 2]);

            foreach (var splitter in ViewSplitters)
                splitter.UpdateViewRectangleEdges();
        }

        #endregion

        #region Constructors

        public CustomLayout(Graphics3DModel graphics3DModel, LayoutType layoutType)
            : base(graphics3DModel, layoutType.ToString())
        {
            LayoutType = layoutType;
            switch (layoutType)
            {
                case LayoutType.TwoHorizontal:
                    CreateTwoViews(ViewSplitterType.Horizontal);
                    break;
                case LayoutType.TwoVertical:
                    CreateTwoViews(ViewSplitterType.Vertical);
                    break;
                case LayoutType.ThreeOne:
                    CreateThreeOneViews();
                    break;
                case LayoutType.Four:
                    CreateFourViews();
                    break;
                default:
                    AddView(CameraDirection.Default, -1f, 1f, -1f, 1f);
                    break;
            }
        }

        #endregion
    }
}
