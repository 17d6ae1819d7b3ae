/*
 * Draws an angle markup as two straight legs that meet at a shared middle point, with an arc
 * between them drawn by an AngleLineModel, all under one subsegment of the markup item segment.
 * Draw caches the last three points and the flip flag. It redraws only the legs whose points
 * moved, and it rebuilds the arc whenever a leg or the flip changed. The legs and the arc are
 * created on the first Draw, so the color, depth and removal calls depend on Draw having run.
 * Subclasses restyle a leg through ApplyLine1Style and ApplyLine2Style, which run once, when that
 * leg is created.
 */
using System;
using System.Windows;
using System.Windows.Media;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class AngleGraphicModel : MarkupGraphicItemModel, ILine, IArrow
    {
        #region Fields

        /// <summary>
        /// Subsegment that owns both legs and the arc; it is created on the first Draw and deleted
        /// in Dispose, so deleting it clears everything this model drew.
        /// </summary>
        private SegmentKey _angleSegment;

        /// <summary>
        /// Points from the last Draw; they are null before the first call, so the first Draw always
        /// draws both legs.
        /// </summary>
        private Point? _point1;
        private Point? _middlePoint;
        private Point? _point2;

        /// <summary>
        /// Draws the arc between the legs; it is created the first time Draw redraws, which
        /// includes the very first Draw.
        /// </summary>
        private AngleLineModel _angleLineModel;

        /// <summary>
        /// Last flip value; a change in flip alone redraws the arc even when no point moved.
        /// </summary>
        private bool _flip;

        #endregion

        #region Properties

        protected UniversalLineModel Line1 { get; private set; }

        protected UniversalLineModel Line2 { get; private set; }

        public Point OffsetEndPoint1 { get; private set; }

        public Point OffsetMiddlePoint { get; private set; }

        public Point OffsetEndPoint2 { get; private set; }

        #endregion


        /// <summary>
        /// Default leg look: the markup line color, weight 2, and at each end a size 5 black circle
        /// behind a size 3 circle in RGBA (1,1,0).
        /// </summary>
        private static void DefaultApplyLineStyle(GraphicsModel graphicsModel, UniversalLineModel lineModel)
        {
            lineModel.SetLineColor(graphicsModel.MarkupLineColor.RGBAColorFromColor());
            var circleParams = new CircleWithCircleMarkerModel.Parameters(5,
                new RGBAColor(0, 0, 0), 3, new RGBAColor(1, 1, 0));
            lineModel.SetStartCircle(circleParams);
            lineModel.SetEndCircle(circleParams);
            lineModel.SetWeight(2);
        }

        #region Public Members
        /// <summary>
        /// When true, SetLineColor leaves Line2 unchanged; DraftAngleGraphicModel sets it so that
        /// its axis color is kept.
        /// </summary>
        protected bool _lockLine2Color;
        /// <summary>
        /// Recolors the arc and both legs; Draw must have run first, because the arc model is used
        /// without a null check.
        /// </summary>
        public void SetLineColor(Color color)
        {
            _angleLineModel.SetLineColor(color);
            Line1.SetLineColor(color.RGBAColorFromColor());
            if (!_lockLine2Color)
                Line2.SetLineColor(color.RGBAColorFromColor());
        }

        public void SetArrowColor(Color color)
        {
            _angleLineModel.SetArrowColor(color);
        }

        protected virtual void ApplyLine1Style(GraphicsModel graphicsModel, UniversalLineModel lineModel)
        {
            DefaultApplyLineStyle(graphicsModel, lineModel);
        }

        protected virtual void ApplyLine2Style(GraphicsModel graphicsModel, UniversalLineModel lineModel)
        {
            DefaultApplyLineStyle(graphicsModel, lineModel);
        }

        public virtual void Draw(GraphicsModel graphicsModel, Point endPoint1, Point middlePoint, Point endPoint2, bool flip = false)
        {
            if (_angleSegment == null)
                _angleSegment = MarkupItemSegment.Subsegment();

            var checkLine1 = false;
            var checkLine2 = false;

            // A moved end point redraws only its own leg, but a moved middle point redraws both
            // legs, since both end there.
            if (!_point1.HasValue || _point1.Value != endPoint1)
            {
                _point1 = endPoint1;
                checkLine1 = true;
            }

            if (!_middlePoint.HasValue || _middlePoint.Value != middlePoint)
            {
                _middlePoint = middlePoint;
                checkLine1 = true;
                checkLine2 = true;
            }

            if (!_point2.HasValue || _point2.Value != endPoint2)
            {
                _point2 = endPoint2;
                checkLine2 = true;
            }

            var redraw = false;
            if (checkLine1 || checkLine2)
            {
                if (checkLine1)
                {
                    // Style is applied only when a leg is first created, and later Draw calls
                    // reuse that leg, so the style hooks run once per leg.
                    if (Line1 == null)
                    {
                        Line1 = new UniversalLineModel(_angleSegment);
                        ApplyLine1Style(graphicsModel, Line1);
                    }
                    Line1.Draw(new [] { endPoint1, middlePoint });
                }

                if (checkLine2)
                {
                    if (Line2 == null)
                    {
                        Line2 = new UniversalLineModel(_angleSegment);
                        ApplyLine2Style(graphicsModel, Line2);
                    }
                    Line2.Draw(new [] { endPoint2, middlePoint });
                }
                redraw = true;
            }

            if (_flip != flip)
            {
                _flip = flip;
                redraw = true;
            }

            if (redraw)
            {
                if (_angleLineModel == null)
                {
                    _angleLineModel = new AngleLineModel(graphicsModel, _angleSegment, graphicsModel.MarkupLineColor, graphicsModel.MarkupArrowColor);
                    _angleLineModel.SetLineWeight(2);
                }

                // The flip sign only decides which side of the middle point the arc bulges toward;
                // the arc's distance from the middle point stays the same.
                var signFlip = _flip ? -1f : 1f;
                var lhsVector = endPoint2 - middlePoint;
                var rhsVector = endPoint1 - middlePoint;

                // The arc sits at a third of the shorter leg: legs of length 6 and 9 give an
                // offset of 2, so the arc's ends lie 2 units from the middle point along each leg.
                var offset = (float)(rhsVector.Length() < lhsVector.Length() ? rhsVector.Length() / 3.0 :
                    lhsVector.Length() / 3.0);

                OffsetEndPoint1 = middlePoint + rhsVector.Normalize() * offset;
                OffsetEndPoint2 = middlePoint + lhsVector.Normalize() * offset;
                // If the legs point in opposite directions their sum is zero and cannot be
                // normalized, so the arc's middle point is put square to the legs instead.
                var bisector = rhsVector.Normalize() + lhsVector.Normalize();
                // The fallback crosses the first leg with the X axis, or with the Y axis when that
                // leg's x component is at least 0.9 in size; for example, a leg along (1,0,0) uses
                // the Y axis and gives (0,0,1).
                if (bisector.Length() < 1e-5f)
                    bisector = rhsVector.Cross(Math.Abs(rhsVector.x) < 0.9f ? HPS.Vector.XAxis() : HPS.Vector.YAxis());
                // The normalized bisector places the arc's middle point inside the angle, and flip
                // negates it to put that point on the opposite side.
                OffsetMiddlePoint = middlePoint + bisector.Normalize() * offset * signFlip;

                _angleLineModel.DrawLine(OffsetEndPoint1, OffsetMiddlePoint, OffsetEndPoint2);
            }

            // Reapplies the current visibility so that legs created in this call match the model's
            // state.
            SetVisible(IsVisible);
        }

        #endregion

        #region Protected Members

        protected override void SetVisible(bool isVisible)
        {
            base.SetVisible(isVisible);
            Line1?.SetVisible(isVisible);
            Line2?.SetVisible(isVisible);
        }

        #endregion

        #region Virtual Functions

        /// <summary>
        /// Both legs and the arc must exist here, so a Draw must have created all three.
        /// </summary>
        public override void SetDepthRange()
        {
            _angleLineModel.SetDepthRange();
            Line1.SetDepthRange();
            Line2.SetDepthRange();
        }

        public override void UnsetDepthRange()
        {
            _angleLineModel.UnsetDepthRange();
            Line1.UnsetDepthRange();
            Line2.UnsetDepthRange();
        }

        /// <summary>
        /// Removes the drawn geometry but keeps the objects and the cached points; the null checks
        /// let it run before any Draw.
        /// </summary>
        public void Remove()
        {
            Line1?.Remove();
            Line2?.Remove();
            _angleLineModel?.RemoveLine();
        }

        /// <summary>
        /// The children are disposed before their shared subsegment is deleted, and the base runs
        /// last; fields are nulled so a repeated call skips them.
        /// </summary>
        public override void Dispose()
        {
            if (Line1 != null)
            {
                Line1.Dispose();
                Line1 = null;
            }

            if (Line2 != null)
            {
                Line2.Dispose();
                Line2 = null;
            }

            if (_angleLineModel != null)
            {
                _angleLineModel.Dispose();
                _angleLineModel = null;
            }

            if (_angleSegment != null)
            {
                _angleSegment.Delete();
                _angleSegment = null;
            }

            base.Dispose();
        }

        #endregion

        public AngleGraphicModel(SegmentKey segmentKey) : base(segmentKey)
        {
        }
    }
}
