/*
 * Shows a copy of a shell as a markup that can be highlighted. The shell's points are shifted by
 * the insert point, the transform becomes the segment's modelling matrix, and the shell is
 * inserted into the markup item segment. Highlighting pushes the style manager's highlight segment
 * onto the segment holding the shell, or flushes it off again.
 */
using HPS;
using SpinFire.Graphics.Managers;
using System.Linq;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class HighlightedShellModel :  MarkupGraphicItemModel
    {
        #region Properties

        private ShellKey _shell;

        private readonly GraphicsModel _graphicsModel;
        #endregion

        #region Overrides

        /// <summary>
        /// Only face visibility is toggled, and the base behavior is not called.
        /// </summary>
        protected override void SetVisible(bool isVisible)
        {
            MarkupItemSegment.GetVisibilityControl().SetFaces(isVisible);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// CreateHighlightedShellModel must have run first, since _shell is used directly.
        /// </summary>
        public void SetHighlight(bool enable)
        {
            if (enable)
            {
                _shell.Up().GetStyleControl()
                    .PushSegment(_graphicsModel.StyleManager.HighlightSegmentKey);
            }
            else
            {
                _shell.Up().GetStyleControl().Flush(_graphicsModel.StyleManager.HighlightSegmentKey);
            }
        }

        public void CreateHighlightedShellModel(ShellKit shellKit, MatrixKit transformMatrix, Point insertPoint)
        {
            shellKit.ShowPoints(out var shellPoints);
            // Points are moved so that insertPoint becomes the origin: with insertPoint (10,0,0),
            // a point (12,1,0) becomes (2,1,0). The caller's kit is changed in place.
            shellKit.SetPoints(shellPoints.Select(p => new Point(p - insertPoint)).ToArray());

            // Flushing first means each call replaces the earlier shell and its matrix.
            MarkupItemSegment.Flush();
            MarkupItemSegment.GetVisibilityControl().SetLights(true);

            MarkupItemSegment.SetModellingMatrix(transformMatrix);
            _shell = MarkupItemSegment.InsertShell(shellKit);
        }

        #endregion

        #region Virtual Members

        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {

        }

        #endregion

        public override void SetDepthRange()
        {
            MarkupItemSegment.GetDrawingAttributeControl().SetDepthRange(0f, 1f);
        }
        public override void UnsetDepthRange()
        {
            MarkupItemSegment.GetDrawingAttributeControl().UnsetDepthRange();
        }

        public HighlightedShellModel(GraphicsModel graphicsModel, SegmentKey segmentKey) : base(segmentKey)
        {
            _graphicsModel = graphicsModel;
        }
    }
}
