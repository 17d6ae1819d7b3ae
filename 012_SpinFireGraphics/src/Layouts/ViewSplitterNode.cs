/*
 * Represents the crossing point of one horizontal and one vertical ViewSplitter, so both can be
 * dragged together. Its stored position mirrors the two splitter positions. Dragging the node
 * moves each splitter in turn, and a splitter moved on its own pushes its new coordinate back into
 * the node. Both splitters know about the node because the constructor registers it with them.
 */
using HPS;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Layouts
{
    public class ViewSplitterNode : IMovableLayoutElement
    {
        #region Private Fields

        private readonly ViewSplitter verticalSplitter;
        private readonly ViewSplitter horizontalSplitter;
        private readonly float offsetWidthInPixels;
        private Vector2D position;
        private readonly Layout graphicsLayout;
        private IMoveLayoutElementOperator moveLayoutElementOperator;

        #endregion

        #region Properties

        public Layout GraphicsLayout => graphicsLayout;

        public IMoveLayoutElementOperator MoveLayoutElementOperator { get => moveLayoutElementOperator; set => moveLayoutElementOperator = value; }

        #endregion

        #region Public Methods

        public void SetPosition(Point position)
        {
            // The horizontal splitter takes the y value and may clamp it through the ref. Passing
            // this stops the splitter from writing back to this node, so the node copies the
            // applied value only when the splitter actually moved.
            var updated = horizontalSplitter.SetPosition(ref position.y, this);
            if (updated)
                this.position.y = position.y;

            updated = verticalSplitter.SetPosition(ref position.x, this);
            if (updated)
                this.position.x = position.x;
        }

        public void SetHorizontalPosition(float position)
        {
            this.position.x = position;
        }

        public void SetVerticalPosition(float position)
        {
            this.position.y = position;
        }

        public bool CheckPoint(Point point)
        {
            // The hit box reaches four pixels each way on both axes, converted with the layout's
            // pixel sizes; points exactly on its edges miss.
            var offsetWidth = offsetWidthInPixels * GraphicsLayout.PixelWidth;
            var offsetHeight = offsetWidthInPixels * GraphicsLayout.PixelHeight;
          
            return point.x > this.position.x - offsetWidth && point.x < this.position.x + offsetWidth && point.y > this.position.y - offsetHeight && point.y < this.position.y + offsetHeight;
        }

        #endregion

        #region Constructors
        public ViewSplitterNode(Layout graphicsLayout, ViewSplitter horizontalSplitter, ViewSplitter verticalSplitter)
        {
            this.graphicsLayout = graphicsLayout;

            this.horizontalSplitter = horizontalSplitter;
            this.verticalSplitter = verticalSplitter;

            // x comes from the vertical splitter and y from the horizontal one.
            this.position = new Vector2D(this.verticalSplitter.GetPosition(), this.horizontalSplitter.GetPosition());

            this.offsetWidthInPixels = 4f;

            this.horizontalSplitter.ConnectViewSplitterNode(this);
            this.verticalSplitter.ConnectViewSplitterNode(this);
        }

        #endregion
    }
}
