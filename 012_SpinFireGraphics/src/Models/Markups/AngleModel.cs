/*
 * Abstract base for angle markups. It keeps the angle data and builds the displayed name from the
 * angle. For each markup graphics model it keeps one locked angle graphic and rebuilds that
 * model's leader line on every update. Subclasses supply the three angle points and may adjust the
 * graphic just before it is drawn. Flipping the axis shows the angle's complement to a full turn,
 * sets AxisMultiplier to -1 and redraws everything. Overlay changes reach every item except the
 * angle graphic, which is always set to no overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public abstract class AngleModel : AngularDimensionModel
    {
        /// <summary>
        /// The same data object is passed to the base constructor; FlipAxis and Angle read from it
        /// directly.
        /// </summary>
        private readonly AngleData m_angleData;
        private GraphicsModel m_graphicsModel;

        /// <summary>
        /// 1 when not flipped and -1 when flipped; SetAxisMultiplier keeps it in step with
        /// FlipAxis.
        /// </summary>
        private float m_axisMultiplier;

        public bool FlipAxis
        {
            get { return m_angleData.FlipAxis; }

            set
            {
                // Assigning the current value again does nothing, so no redraw happens. The order
                // matters: the multiplier is set first, then the parameters, then the graphics,
                // which rebuild the name from Angle.
                if( m_angleData.FlipAxis != value )
                {
                    m_angleData.FlipAxis = value;

                    SetAxisMultiplier();

                    UpdateParameters();

                    UpdateGraphicsModels();
                }
            }
        }

        /// <summary>
        /// When flipped, the reflex angle is shown. For example, a stored angle of π/3 (60°)
        /// becomes 2π − π/3 = 5π/3 (300°).
        /// </summary>
        protected virtual double Angle => ( FlipAxis ? ( 2.0 * Math.PI - m_angleData.Angle ) : m_angleData.Angle );

        protected virtual bool AllowFlipAngleLine => true;

        public float AxisMultiplier
        {
            get { return m_axisMultiplier; }

            private set { m_axisMultiplier = value; }
        }

        private void SetAxisMultiplier()
        {
            AxisMultiplier = FlipAxis ? -1f : 1f;
        }

        /// <summary>
        /// The name and text box are refreshed first. Then each graphics model has its angle
        /// graphic redrawn and its leader rebuilt, with translation applied because the overload's
        /// default for translateLeader is false.
        /// </summary>
        protected override void UpdateGraphicsModels()
        {
            UpdateName();

            RedrawTextBox();

            foreach( MarkupGraphicsModel angleGraphicsModel in MarkupGraphicsModels )
            {
                UpdateAngleGraphicModel( angleGraphicsModel );
            }
        }

        /// <summary>
        /// Returns three zero points by default. Subclasses override it to give the start, center
        /// and end of the arc, in the order UpdateAngleGraphicModel passes them to Draw.
        /// </summary>
        protected virtual void GetAnglePoints( MarkupGraphicsModel markupGraphicsModel, out Point anglePoint1,
                                               out Point anglePoint2, out Point anglePoint3 )
        {
            anglePoint1 = Point.Zero();
            anglePoint2 = Point.Zero();
            anglePoint3 = Point.Zero();
        }

        protected virtual AngleGraphicModel CreateAngleGraphicModel( MarkupGraphicsModel markupGraphicsModel )
        {
            return new AngleGraphicModel( markupGraphicsModel.MarkupSegment );
        }

        /// <summary>
        /// Hook that runs on the angle graphic after the points are fetched and before it is drawn;
        /// it is empty here.
        /// </summary>
        protected virtual void UpdateAngleGraphicModel( AngleGraphicModel angleGraphicModel )
        {}

        /// <summary>
        /// Finds or creates the single angle graphic and draws it through the three angle points.
        /// It then replaces any existing leader with a new one aimed at the arc's offset middle
        /// point. Passing true for translateLeader skips the move by Translation. Creation passes
        /// true and updates pass false.
        /// </summary>
        protected void UpdateAngleGraphicModel( MarkupGraphicsModel markupGraphicsModel, bool translateLeader = false )
        {
            AngleGraphicModel angleGraphicModel =
                markupGraphicsModel.Items.OfType<AngleGraphicModel> ().FirstOrDefault();

            if( angleGraphicModel == null )
            {
                angleGraphicModel = CreateAngleGraphicModel( markupGraphicsModel ); 

                // A newly created graphic is locked on all three axes.
                angleGraphicModel.LockX = true;
                angleGraphicModel.LockY = true;
                angleGraphicModel.LockZ = true;

                markupGraphicsModel.Items.Add( angleGraphicModel );
            }

            GetAnglePoints( markupGraphicsModel, out Point angleStartPoint, out Point angleCenterPoint, out Point angleEndPoint );

            UpdateAngleGraphicModel( angleGraphicModel );

            // The arc is drawn flipped only when the subclass allows it and FlipAxis is set.
            angleGraphicModel.Draw( MarkupGroupModel.GraphicsModel, angleStartPoint, angleCenterPoint, angleEndPoint, AllowFlipAngleLine && FlipAxis );

            // The graphic is added only when it is not already in the list, so the list holds
            // it once.
            if( !markupGraphicsModel.Items.Contains( angleGraphicModel ) )
                markupGraphicsModel.Items.Add( angleGraphicModel );

            // The old leader is disposed and removed before the new one is added, so each update
            // leaves exactly one leader in the list.
            LeaderLineModel oldLeaderModel = markupGraphicsModel.Items.OfType<LeaderLineModel> ().FirstOrDefault();

            if( oldLeaderModel != null )
            {
                oldLeaderModel.Dispose();

                markupGraphicsModel.Items.Remove( oldLeaderModel );
            }

            LeaderLineModel leaderModel =
                new LeaderLineModel( m_graphicsModel, markupGraphicsModel.MarkupSegment, LineColor,
                                     lockLineColor: false, showArrow: true, arrowColor: null, 
                                     lockArrowColor: false, showCircle: true, showExtendedLine: false );

            // The leader is drawn from the origin to the arc's offset middle point; the
            // translation below moves it into place.
            leaderModel.DrawLeader( Point.Zero(), angleGraphicModel.OffsetMiddlePoint );

            if( !translateLeader )
            {
                // Translate just above the arc (leader start point)
                leaderModel.Translate( Translation );
            }

            markupGraphicsModel.Items.Add( leaderModel );

            // The rebuilt leader takes the markup's current visibility.
            leaderModel.IsVisible = Visible;
        }

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel( GraphicsView graphicsView )
        {
            MarkupGraphicsModel markupModel = new MarkupGraphicsModel( MarkupIndex, graphicsView );

            CreateMarkupNoteText( markupModel, graphicsView, null, true );

            // Passing true skips the leader translation on the first build.
            UpdateAngleGraphicModel( markupModel, true );

            return markupModel;
        }

        protected override void UpdateName()
        {
            Name = MarkupUtilities.FormatAngle( AngularUnit, DisplayUnits, Angle, DecimalPlaces );
        }

        public override void SetOverlay( bool enable )
        {
            // Enabling maps to the default overlay and disabling maps to none.
            HPS.Drawing.Overlay attribute = enable ? HPS.Drawing.Overlay.Default : HPS.Drawing.Overlay.None;

            foreach( MarkupGraphicsModel angleGraphicsModel in MarkupGraphicsModels )
            {
                foreach( MarkupGraphicItemModel angleGraphicItemModel in angleGraphicsModel.Items )
                {
                    // Never set the overlay attribute of an angle graphic model to on because the standard angle
                    // will always reveal itself and annoy the user
                    if( angleGraphicItemModel is AngleGraphicModel )
                    {
                        // Still need to set the attribute to off explicitly in order to make its gone
                        angleGraphicItemModel.MarkupItemSegment.GetDrawingAttributeControl().SetOverlay( HPS.Drawing.Overlay.None );

                        continue;
                    }

                    // Only transfer to the other markup graphic items.
                    angleGraphicItemModel.MarkupItemSegment.GetDrawingAttributeControl().SetOverlay( attribute );
                }
            }
        }

        protected AngleModel( MarkupType markupType, GraphicsModel graphicsModel, AngleData angleData, bool canBeRelativeToCoordinateSystem = false, CoordinateSystemModel relativeCoordinateSystem = null ) :
            base( markupType, graphicsModel, angleData, canBeRelativeToCoordinateSystem, relativeCoordinateSystem )
        {
            m_graphicsModel = graphicsModel;

            m_angleData = angleData;

            // This call must come after m_angleData is assigned, because FlipAxis reads from it.
            SetAxisMultiplier();
        }
    }
}
