/*
 * Draws a leader from a markup's text position to an anchor point. Optional parts, all chosen once
 * in the constructor, are an arrow pattern, a dashed pattern, a short extended line and a circle
 * marker on the anchor. DrawLeader builds the line in item-local coordinates, with the text end at
 * the origin and the anchor at _anchorPointOffset. Translate then moves the whole item segment and
 * shifts that offset the opposite way on locked anchor axes, so the anchor can stay put while the
 * text end moves. SetDepthRange, Translate, the colour setters and Dispose use segments that
 * DrawLeader creates, so it must run first.
 */
using System;
using System.Windows.Media;


namespace SpinFire.Graphics.Models.Markups.Graphics
{
    using Interfaces;


    public class LeaderLineModel : MarkupGraphicItemModel, ILine, IArrow
    {
        /// <summary>
        /// These read-only flags are fixed at construction; they decide which parts DrawLeader
        /// creates and which ones SetDepthRange, UnsetDepthRange and Dispose touch.
        /// </summary>
        private readonly bool                    _showArrow;
        private readonly bool                    _showCircle;
        private readonly bool                    _showExtendedLine;
        private readonly bool                    _lockLineColor;
        private readonly bool                    _lockArrowColor;
        private readonly bool                    _isDashed;
        private          GraphicsModel           _graphicsModel;
        private          HPS.SegmentKey          _leaderSegment;
        private          HPS.SegmentKey          _extendedLineSegment;
        private          HPS.LineKey             _leaderLineKey;
        private          HPS.LineKey             _extendedLineKey;
        /// <summary>
        /// Anchor position in the item segment's local space, where the text end of the leader is
        /// the origin; Translate keeps it in step with the segment's modelling matrix.
        /// </summary>
        private          HPS.Point               _anchorPointOffset;
        private          System.Windows.Media.Color  _lineColor;
        /// <summary>
        /// Null means the shared leader pattern is used, and the constructor then locks the arrow
        /// colour.
        /// </summary>
        private          System.Windows.Media.Color? _arrowColor;
        private          CircleWithCircleMarkerModel _circleWithCircleMarker;

        private bool _lockAnchorX;
        private bool _lockAnchorY;
        private bool _lockAnchorZ;
        private bool _onlyLockBeforeNavArrow;

        /// <summary>
        /// When true, which the constructor sets as the default, the anchor keeps its position
        /// along X while the rest of the leader moves; LockAnchorY and LockAnchorZ do the same for
        /// Y and Z.
        /// </summary>
        public bool LockAnchorX
        {
            get { return this._lockAnchorX; }
            set { this._lockAnchorX = value; }
        }

        public bool LockAnchorY
        {
            get { return this._lockAnchorY; }
            set { this._lockAnchorY = value; }
        }

        public bool LockAnchorZ
        {
            get { return this._lockAnchorZ; }
            set { this._lockAnchorZ = value; }
        }

        /// <summary>
        /// When set, Translate constrains only the anchor to Arc1PerpendicularLine, while the text
        /// end follows the full move.
        /// </summary>
        public bool LockOnlyAnchorToVector
        {
            get { return this._onlyLockBeforeNavArrow; }
            set { this._onlyLockBeforeNavArrow = value; }
        }

        
        public void SetLineColor(System.Windows.Media.Color color)
        {
            if (!_lockLineColor && _lineColor != color)
            {
                _lineColor = color;
                _leaderSegment.GetMaterialMappingControl().SetLineColor(Utilities.ColorUtilities.RGBAColorFromColor(_lineColor));
            }
        }


        public void SetArrowColor(System.Windows.Media.Color color)
        {
            // The call is ignored when the arrow colour is locked, when arrows are off, or when
            // the colour is unchanged.
            if (!_lockArrowColor && _showArrow && (this._arrowColor != color))
            {
                this._arrowColor = color;
                this.SetArrowPattern();
            }
        }


        private void SetArrowPattern()
        {
            if (_showArrow)
            {
                // With no arrow colour, the shared leader pattern definition is used instead of a
                // colour-specific style from the graphics model's style manager.
                this._leaderSegment.GetLineAttributeControl().SetPattern(this._arrowColor.HasValue ? this._graphicsModel.StyleManager.GetLeaderLineStyle(_arrowColor.Value)
                                                                                                   : Managers.StyleManager.GetLinePatternDefinition(Managers.StyleManager.LinePatternDefinition.Leader));
            }
        }
        
        
        public void DrawLeader(HPS.Point insertPoint, HPS.Point anchorPoint)
        {
            // Each call creates a new child segment and line, and the fields keep only the latest
            // ones.
            this._leaderSegment = MarkupItemSegment.Subsegment();
            
            this._leaderSegment.GetMaterialMappingControl().SetLineColor(Utilities.ColorUtilities.RGBAColorFromColor(_lineColor));
            this._leaderSegment.GetSelectabilityControl().SetEverything(HPS.Selectability.Value.Off);

            HPS.Point textInsertionPoint = new HPS.Point(0,0,0); // the pivot is at 0 0 0, but at this point in the process the markup is not translated to the selection point yet so we're drawing it relative to 0, 0, 0.
            HPS.Vector inversePointShift = insertPoint - textInsertionPoint;
            // The anchor is stored relative to insertPoint: insert (4,1,0) and anchor (10,3,0)
            // give an offset of (6,2,0), so the line runs from (6,2,0) to the origin.
            _anchorPointOffset = anchorPoint - inversePointShift;

            _leaderLineKey = this._leaderSegment.InsertLine(_anchorPointOffset, textInsertionPoint);
            SetArrowPattern();
            // This is set after SetArrowPattern, so for a dashed leader the dashed pattern is the
            // one left on the segment.
            if (_isDashed)
                this._leaderSegment.GetLineAttributeControl().SetPattern(Managers.StyleManager.GetLinePatternDefinition(Managers.StyleManager.LinePatternDefinition.Dashed));

            if (_showExtendedLine)
            {
                _extendedLineSegment = this._leaderSegment.Subsegment();
                _extendedLineSegment.GetModellingMatrixControl()
                                    .Scale(0.01f, 0.01f, 0.01f);
                _extendedLineSegment.GetTransformMaskControl()
                                    .SetCameraScale(true);
                _extendedLineKey = this._extendedLineSegment.InsertLine(GetExtendedLinePoint(), textInsertionPoint);
            }

            if (_showCircle)
            {
                // The circle goes on the item segment rather than the leader segment, is moved
                // onto the anchor offset, and shows only markers.
                _circleWithCircleMarker = new CircleWithCircleMarkerModel(MarkupItemSegment, 5, new HPS.RGBAColor(0, 0, 0), 3, new HPS.RGBAColor(1, 1, 0));
                _circleWithCircleMarker.Draw(HPS.Selectability.Value.On);
                _circleWithCircleMarker.CircleSegment.GetModellingMatrixControl().Translate(_anchorPointOffset.x, _anchorPointOffset.y, _anchorPointOffset.z);
                _circleWithCircleMarker.CircleSegment.GetVisibilityControl()
                                       .SetEverything(false)
                                       .SetMarkers(true);
            }

            SetDepthRange();
        }


        public override void SetDepthRange()
        {
            Utilities.DepthRangeUtilities.SetZDepth(this._leaderSegment, 0.0031f);
            
            if (_showCircle)
            {
                Utilities.DepthRangeUtilities.SetZDepth(this._circleWithCircleMarker.CircleSegment, 0.00311f);
            }
        }
       
        
        public override void UnsetDepthRange()
        {
            Utilities.MarkupUtilities.UnsetZDepth(this._leaderSegment);
            
            if (_showCircle)
            {
                Utilities.MarkupUtilities.UnsetZDepth(this._circleWithCircleMarker.CircleSegment);
            }
        }
        
        
        private HPS.Point GetExtendedLinePoint()
        {
            // Returns the point 5 units from the origin in the direction from the anchor towards
            // the origin, beyond the text end; an anchor offset of (6,0,0) gives (-5,0,0).
            HPS.Vector anchor2Origin = HPS.Point.Origin() - _anchorPointOffset;
            HPS.Point origin     = HPS.Point.Origin();
            HPS.Point navigationArrowLine = origin + (anchor2Origin.Normalize() * 5);

            return navigationArrowLine;
        }
        
        
        private void MoveExtendedLine()
        {
            if (_extendedLineKey != null)
            {
                // Only index 0, the outer end, is replaced; the second point stays at the origin.
                _extendedLineKey.EditPointsByReplacement(0, new HPS.Point[] { GetExtendedLinePoint() });
            }
        }
        
        
        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
            HPS.Vector moveVect = new HPS.Vector(deltaX, deltaY, deltaZ);
            var savedMoveVect = moveVect;
            // Arc1PerpendicularLine must be set whenever either vector lock is on, since its point
            // at index 0 is read here.
            if (LockToVector || LockOnlyAnchorToVector)
            {
                HPS.Point projectedPoint;
                // The moved start point is snapped to the line, so diff is the part of the move
                // along it and savedMoveVect is the rest; for a line along X and a move of
                // (3,4,0), diff is (3,0,0) and the rest is (0,4,0).
                Utilities.Math3DUtilities.PointToClosestLine(Arc1PerpendicularLine[0] + moveVect, Arc1PerpendicularLine, out projectedPoint);
                HPS.Vector diff = new HPS.Vector(projectedPoint - Arc1PerpendicularLine[0]);
                deltaX = diff.x;
                deltaY = diff.y;
                deltaZ = diff.z;
                // non locked parts of original translation vector
                savedMoveVect = moveVect - diff;
            }
            else
            {
                // Per-axis locks zero the blocked components: with LockY set, a move of (1,2,3)
                // becomes (1,0,3).
                deltaX = !LockX ? deltaX : 0;
                deltaY = !LockY ? deltaY : 0;
                deltaZ = !LockZ ? deltaZ : 0;
            }
            
            if (_leaderLineKey != null)
            {
                // Continuing the example, the anchor offset loses (0,4,0) while the segment moves
                // by the full (3,4,0), so the anchor travels only (3,0,0) along the line and the
                // text end follows the whole move.
                if (LockOnlyAnchorToVector)
                {
                    // add unlocked part to deltaX, deltaY, deltaZ, which will be translation of other end
                    // subtract from point in point holder, so that it will not be translated with other end
                    this._anchorPointOffset.x -= savedMoveVect.x;
                    this._anchorPointOffset.y -= savedMoveVect.y;
                    this._anchorPointOffset.z -= savedMoveVect.z;
                    deltaX += savedMoveVect.x;
                    deltaY += savedMoveVect.y;
                    deltaZ += savedMoveVect.z;
                    _leaderLineKey.EditPointsByReplacement(0, new HPS.Point[] { this._anchorPointOffset });
                }
                else
                {
                    // Locked anchor axes get the opposite of the segment's move: with offset
                    // (6,2,0) and a move of (2,0,0), the offset becomes (4,2,0), and once the
                    // segment shifts by 2 the anchor is back where it was.
                    this._anchorPointOffset.x -= LockAnchorX ? deltaX : 0;
                    this._anchorPointOffset.y -= LockAnchorY ? deltaY : 0;
                    this._anchorPointOffset.z -= LockAnchorZ ? deltaZ : 0;
                    _leaderLineKey.EditPointsByReplacement(0, new HPS.Point[] { this._anchorPointOffset });
                }
                
                // The extended line points away from the anchor, so its outer end is recomputed
                // whenever the offset changes.
                MoveExtendedLine();
                
            }
            
            
            if (_circleWithCircleMarker != null)
            {
                // The circle is a child of the segment being moved, so this opposite translation
                // matches the anchor offset change and keeps the circle on the anchor.
                if (LockOnlyAnchorToVector)
                    _circleWithCircleMarker.CircleSegment.GetModellingMatrixControl().Translate(-savedMoveVect.x, -savedMoveVect.y, -savedMoveVect.z);
                else
                    _circleWithCircleMarker.CircleSegment.GetModellingMatrixControl().Translate(-deltaX, -deltaY, -deltaZ);
            }
            
            // The segment is moved last, by the adjusted deltas, after the anchor and circle have
            // been offset against it.
            MarkupItemSegment.GetModellingMatrixControl().Translate(deltaX, deltaY, deltaZ);
        }
        
        
        protected override void SetVisible(bool isVisible)
        {
            // The circle marker has its own visibility, so it is switched along with the item
            // segment; the null check covers leaders drawn without a circle.
            _circleWithCircleMarker?.SetVisible(isVisible);

            base.SetVisible(isVisible);
        }


        public override void Dispose()
        {
            // Parts are deleted before the segments that hold them, and the show flags decide
            // which parts exist.
            if (_showCircle)
            {
                _circleWithCircleMarker.Dispose();
            }

            if (_showExtendedLine)
            {
                this._extendedLineKey.Delete();
                this._extendedLineSegment.Delete();
            }

            this._leaderLineKey.Delete();
            this._leaderSegment.Delete();
            
            base.Dispose();
        }


        public LeaderLineModel(GraphicsModel          graphicsModel, 
                               HPS.SegmentKey         markupSegment, 
                               System.Windows.Media.Color lineColor, 
                               bool                   lockLineColor = false,
                               bool                   showArrow = true,
                               System.Windows.Media.Color? arrowColor = null,
                               bool                   lockArrowColor = false,
                               bool                   showCircle = true,
                               bool                   showExtendedLine = false,
                               bool                   isDashed = false)
            : base(markupSegment)
        {
            this._graphicsModel = graphicsModel;
            this._lineColor     = lineColor;
            this._lockLineColor = lockLineColor;
            this._showArrow     = showArrow;
            this._arrowColor    = arrowColor;
            // Passing no arrow colour forces the lock, whatever lockArrowColor says, so
            // SetArrowColor cannot replace the default pattern.
            this._lockArrowColor = lockArrowColor || (!this._arrowColor.HasValue);
            this._showCircle    = showCircle;
            this._showExtendedLine = showExtendedLine;
            this._isDashed = isDashed;
            // All anchor axes start locked, so by default a move leaves the anchor in place and
            // only the text end travels.
            LockAnchorX  = true;
            LockAnchorY  = true;
            LockAnchorZ  = true;
        }
    }
}
