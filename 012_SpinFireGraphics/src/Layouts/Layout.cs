using HPS;
using SpinFire.Graphics.Controls;
using SpinFire.Graphics.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Layouts
{
    /// <summary>
    /// Views of one graphics window, each in a ViewRectangle of the HPS layout, separated by
    /// draggable splitters. Coordinates are normalized window coordinates, -1..1 on each axis.
    /// </summary>
    public abstract class Layout
    {
        #region Private Fields

        // Half the gap between two views, in pixels, on each side of a splitter line.
        private const float SplitterOffsetInPixels = 2f;

        private readonly Graphics3DModel graphics3DModel;

        #endregion

        #region Properties

        public HPS.Layout HPSLayout { get; }

        public SprocketsControl ViewControl => graphics3DModel.ViewControl;

        /// <summary>
        /// Gets the layout size in pixels (at least 1).
        /// </summary>
        public float Width { get; private set; }

        public float Height { get; private set; }

        /// <summary>
        /// Gets the size of one pixel in normalized units.
        /// </summary>
        public float PixelWidth => 2f / Width;

        public float PixelHeight => 2f / Height;

        public float SplitterOffsetWidth => SplitterOffsetInPixels * PixelWidth;

        public float SplitterOffsetHeight => SplitterOffsetInPixels * PixelHeight;

        public List<ViewSplitter> ViewSplitters { get; } = new List<ViewSplitter>();

        public List<ViewSplitterNode> ViewSplitterNodes { get; } = new List<ViewSplitterNode>();

        /// <summary>
        /// Gets the views of the layout; the first one is the main view.
        /// </summary>
        public List<LayoutView> GraphicsLayoutViews { get; } = new List<LayoutView>();

        public LayoutView MainLayoutView => GraphicsLayoutViews.FirstOrDefault();

        public List<Graphics3DView> VisibleViews => GraphicsLayoutViews.Select(layoutView => layoutView.ViewRectangle.Graphics3DView).Where(view => view != null).ToList();

        /// <summary>
        /// Nodes come first so that they win where they overlap a splitter.
        /// </summary>
        private IEnumerable<(IMovableLayoutElement Element, IMoveLayoutElementOperator Operator)> MovableElements =>
            ViewSplitterNodes.Select(node => ((IMovableLayoutElement)node, node.MoveLayoutElementOperator))
                .Concat(ViewSplitters.Select(splitter => ((IMovableLayoutElement)splitter, splitter.MoveLayoutElementOperator)));

        #endregion

        #region Private Methods

        /// <summary>
        /// Every element's operator sees the event, so each keeps its hover and drag state;
        /// returns the first element that handled it, or null.
        /// </summary>
        private object HandleMouseEvent(MouseEvent mouseEvent, Func<IMoveLayoutElementOperator, MouseEvent, bool> handler)
        {
            object handledBy = null;
            foreach (var (element, moveOperator) in MovableElements.ToList())
            {
                if (moveOperator != null && handler(moveOperator, mouseEvent) && handledBy == null)
                    handledBy = element;
            }
            return handledBy;
        }

        #endregion

        #region Public Methods

        public void Activate()
        {
            ViewControl?.Canvas?.AttachLayout(HPSLayout);
            UpdateLayoutSize();
        }

        /// <summary>
        /// The control detaches the canvas itself; the layout keeps its views and splitters.
        /// </summary>
        public void Deactivate()
        {
        }

        public void UpdateLayoutSize()
        {
            if (ViewControl != null)
                UpdateLayoutSize(ViewControl.Width, ViewControl.Height);
        }

        public void UpdateLayoutSize(int width, int height)
        {
            Width = Math.Max(width, 1);
            Height = Math.Max(height, 1);

            foreach (var layoutView in GraphicsLayoutViews)
                layoutView.ViewRectangle.LayoutSizeChanged();
        }

        /// <summary>
        /// Moves the HPS layer of the rectangle's view to the rectangle.
        /// </summary>
        public void UpdateViewPosition(ViewRectangle viewRectangle)
        {
            if ((ulong)viewRectangle.ViewIndex < HPSLayout.GetLayerCount())
                HPSLayout.SetPosition((ulong)viewRectangle.ViewIndex, new Rectangle(viewRectangle.Left, viewRectangle.Right, viewRectangle.Bottom, viewRectangle.Top));
        }

        public ViewRectangle GetViewRectangleByPoint(Point point)
        {
            return GraphicsLayoutViews.Select(layoutView => layoutView.ViewRectangle)
                .FirstOrDefault(r => point.x >= r.Left && point.x <= r.Right && point.y >= r.Bottom && point.y <= r.Top);
        }

        public object OnMouseDown(MouseEvent mouseEvent) => HandleMouseEvent(mouseEvent, (o, e) => o.OnMouseDown(e));

        public object OnMouseMove(MouseEvent mouseEvent) => HandleMouseEvent(mouseEvent, (o, e) => o.OnMouseMove(e));

        public object OnMouseUp(MouseEvent mouseEvent) => HandleMouseEvent(mouseEvent, (o, e) => o.OnMouseUp(e));

        #endregion

        #region Constructors

        protected Layout(Graphics3DModel graphics3DModel, string name)
        {
            this.graphics3DModel = graphics3DModel;
            HPSLayout = Factory.CreateLayout(name);
            Width = 1f;
            Height = 1f;
        }

        #endregion
    }
}
