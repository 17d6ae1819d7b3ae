/*
 * Models a draggable divider line in normalized layout coordinates. A horizontal splitter's
 * position is a y value and a vertical one's is an x value, while its two end points give its
 * extent along the other axis. A move first clamps the new position so no attached rectangle is
 * inverted. It then snaps the connected rectangle edges, resizes those rectangles, pushes the
 * coordinate to crossing nodes and moves the line ends of splitters that end on this one.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using System.Collections.Generic;
using static SpinFire.Graphics.Layouts.ViewRectangle;

namespace SpinFire.Graphics.Layouts
{
    public class ViewSplitter : IMovableLayoutElement
    {
        public enum ViewSplitterType
        {
            Horizontal,
            Vertical,
        }

        #region Private Fields

        /// <summary>
        /// Each connected rectangle is mapped to its own edge that sits on this line; because the
        /// rectangle is the key, it can attach to only one edge of a given splitter.
        /// </summary>
        private readonly Dictionary<ViewRectangle, RectangleEdge> connectedViewRectangles;
        private readonly List<ViewSplitterNode> connectedViewSplitterNodes;
        /// <summary>
        /// Splitters whose line ends on this one, each mapped to which of its two end points (0 or
        /// 1) follows this position.
        /// </summary>
        private readonly Dictionary<ViewSplitter, int> connectedViewSplitterLineEnds;

        private readonly float offsetWidthInPixels;

        /// <summary>
        /// Extent of the line along the perpendicular axis; CheckPoint treats index 0 as the lower
        /// bound.
        /// </summary>
        private readonly float [] endPoints;
        private float position;

        private readonly Layout graphicsLayout;
        private IMoveLayoutElementOperator moveLayoutElementOperator;
        private readonly ViewSplitterType splitterType;

        #endregion

        #region Properties

        public Layout GraphicsLayout => graphicsLayout;

        public IMoveLayoutElementOperator MoveLayoutElementOperator { get => moveLayoutElementOperator; set => moveLayoutElementOperator = value; }

        public ViewSplitterType SplitterType => splitterType;

        #endregion

        #region Private Methods

        // Prevent moving the splitter line onto a ViewRectangle connected to another edge of the splitter.
        private void EnsureMinimumMoveDistance(ref float position)
        {
            // Example: a rectangle attached by its Left edge lies to the right of the line, so the
            // line is capped at that rectangle's Right minus the offset. With Right 1 and offset
            // 0.01 the cap is 0.99, which puts the rectangle's Left at 1, and UpdateSize then
            // clamps its width to one pixel.
            foreach (var viewRectangleConnection in connectedViewRectangles)
            {
                switch (viewRectangleConnection.Value)
                {
                    case RectangleEdge.Left:
                        var maxPosition = viewRectangleConnection.Key.Right - GraphicsLayout.SplitterOffsetWidth;
                        if (position > maxPosition)
                            position = maxPosition;
                        break;
                    case RectangleEdge.Right:
                        var minPosition = viewRectangleConnection.Key.Left + GraphicsLayout.SplitterOffsetWidth;
                        if (position < minPosition)
                            position = minPosition;
                        break;
                    case RectangleEdge.Top:
                        minPosition = viewRectangleConnection.Key.Bottom + GraphicsLayout.SplitterOffsetHeight;
                        if (position < minPosition)
                            position = minPosition;
                        break;
                    case RectangleEdge.Bottom:
                        maxPosition = viewRectangleConnection.Key.Top - GraphicsLayout.SplitterOffsetHeight;
                        if (position > maxPosition)
                            position = maxPosition;
                        break;
                }
            }
        }

        private void UpdateConnectedNodes(ViewSplitterNode source)
        {
            foreach (var node in connectedViewSplitterNodes)
            {
                // The node that started the move is skipped because it stores the applied value
                // itself after SetPosition returns; a null source updates every node.
                if (node == source) continue;

                // A horizontal line's position is a y value, so nodes take it as their vertical
                // coordinate; a vertical line feeds their x.
                if (SplitterType == ViewSplitterType.Horizontal)
                    node.SetVerticalPosition(position);
                else
                    node.SetHorizontalPosition(position);
            }
        }

        private void SetLineEndPoint(float newPoint, int index)
        {
            endPoints[index] = newPoint;
        }

        private void UpdateViewSplitters()
        {
            // Iterate through connected splitters and update the connected end to the new position.
            // Update the respective splitters too.
            foreach (var connection in connectedViewSplitterLineEnds)
            {
                // Only the end point is set, so the change does not carry on to splitters that end
                // on that splitter.
                connection.Key.SetLineEndPoint(position, connection.Value);
            }
        }

        #endregion

        #region Public Methods

        public void ConnectViewRectangleEdge(RectangleEdge rectangleEdge, ViewRectangle viewRectangle)
        {
            // Both Add calls throw ArgumentException on a duplicate: the rectangle is already
            // attached to this splitter, or its edge already has a splitter.
            connectedViewRectangles.Add(viewRectangle, rectangleEdge);
            viewRectangle.ConnectedEdgeSplittersByRectangleEdge.Add(rectangleEdge, this);
            UpdateViewRectangleEdge(rectangleEdge, viewRectangle);
            viewRectangle.UpdateSize();
        }

        public void ConnectViewSplitterNode(ViewSplitterNode viewSplitterNode)
        {
            connectedViewSplitterNodes.Add(viewSplitterNode);
        }

        public void ConnectViewSplitterLineEnd(ViewSplitter viewSplitter, int lineEndIndex)
        {
            connectedViewSplitterLineEnds.Add(viewSplitter, lineEndIndex);
        }

        public void UpdateViewRectangleEdge(RectangleEdge rectangleEdge, ViewRectangle viewRectangle)
        {
            switch (rectangleEdge)
            {
                case RectangleEdge.Left:
                    // The rectangle lies on the far side of the line, so its edge sits one offset
                    // away: position 0 with offset 0.01 gives Left 0.01, leaving a gap of twice
                    // the offset between neighbouring rectangles.
                    viewRectangle.Left = position + GraphicsLayout.SplitterOffsetWidth;
                    break;
                case RectangleEdge.Right:
                    viewRectangle.Right = position - GraphicsLayout.SplitterOffsetWidth;
                    break;
                case RectangleEdge.Top:
                    viewRectangle.Top = position - GraphicsLayout.SplitterOffsetHeight;
                    break;
                case RectangleEdge.Bottom:
                    viewRectangle.Bottom = position + GraphicsLayout.SplitterOffsetHeight;
                    break;
            }
        }

        public void UpdateViewRectangleEdges()
        {
            foreach (var connection in connectedViewRectangles)
            {
                UpdateViewRectangleEdge(connection.Value, connection.Key);
                connection.Key.UpdateSize();
            }
        }

        public void SetPosition(Point position)
        {
            var value = SplitterType == ViewSplitterType.Horizontal ? position.y : position.x;

            // The clamped value lands in a local copy, and a null node means every connected node
            // is updated.
            SetPosition(ref value,  null);
        }

        public void InitializeStartupData(float position, float endPoint1Position, float endPoint2Position)
        {
            // Sets the values directly, with no clamping and no move of attached rectangle edges,
            // but still pushes the position to all nodes and connected line ends.
            this.position = position;
            this.endPoints[0] = endPoint1Position;
            this.endPoints[1] = endPoint2Position;
            UpdateConnectedNodes(null);
            UpdateViewSplitters();
        }

        public bool SetPosition(ref float position, ViewSplitterNode splitterNode)
        {
            // Clamping comes first, so the caller's variable, passed by ref, ends up holding the
            // value actually applied.
            EnsureMinimumMoveDistance(ref position);

            // An unchanged position returns false and notifies nothing, so callers can skip their
            // own update.
            if (Math3DUtilities.Equal(position, this.position,0.000000001f))
                return false;

            // Stored before the updates below because each of them reads this field.
            this.position = position;

            UpdateViewRectangleEdges();

            UpdateConnectedNodes(splitterNode);

            UpdateViewSplitters();

            return true;
        }

        public float GetPosition()
        {
            return position;
        }

        public float GetEndPoint(int index)
        {
            return endPoints[index];
        }

        public bool CheckPoint(Point point)
        {
            float offsetHeight;

            if (SplitterType == ViewSplitterType.Horizontal)
            {
                offsetHeight = offsetWidthInPixels * GraphicsLayout.PixelHeight;
                // Strict comparisons mean a point exactly on an end point or on the band edge
                // misses; if PixelHeight were 0.004, the band would reach 0.012 on each side of
                // the line.
                return point.x > endPoints[0] && point.x < endPoints[1] && point.y > position - offsetHeight && point.y < position + offsetHeight;
            }
            else
            {
                var offsetWidth = offsetWidthInPixels * GraphicsLayout.PixelWidth;
                return point.y > endPoints[0] && point.y < endPoints[1] && point.x > position - offsetWidth && point.x < position + offsetWidth;
            }
        }

        #endregion

        #region Constructors

        public ViewSplitter(ViewSplitterType splitterType, Layout graphicsLayout, float position, float endPoint1Position, float endPoint2Position)
        {
            this.splitterType = splitterType;
            this.graphicsLayout = graphicsLayout;

            this.offsetWidthInPixels = 3f;

            this.position = position;
            endPoints = new[] { endPoint1Position, endPoint2Position };

            connectedViewRectangles = new Dictionary<ViewRectangle, RectangleEdge>();
            connectedViewSplitterNodes = new List<ViewSplitterNode>();
            connectedViewSplitterLineEnds = new Dictionary<ViewSplitter, int>();
        }

        #endregion
    }
}
