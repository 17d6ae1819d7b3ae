using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Views;
using System;
using SpinFire.Graphics.Models;

namespace SpinFire.UI.Graphics.Models.Widgets.Grips {
	/// <summary>
	/// Defines a single GripModel in a 2DView
	/// </summary>
	public class Grip2DModel : GripModel<Interactive2DView> {
		/// <summary>
		/// Occurs when this grip was moved
		/// </summary>
		private event EventHandler<Grip2DMovedEventArgs> GripMoved;

		/// <inheritdoc />
		public override void StartDragging(HPS.Point startPoint, Interactive2DView interactive2DView) {
			//the GripMoveModel finds the start point by projecting the startPoint onto the plane that intersects this point and is perpendicular to movement direction
			//for 2D we drag along the view, so we use startPoint as is
			this.LastPoint = startPoint;
			// Both points start equal, so a press and release with no movement between them makes
			// DoneDragging report no change.
			this.StartPoint = startPoint;
		}

		/// <inheritdoc />
		public override bool DoneDragging(ref TransformModel transformModel) {
			// Compares the first and the latest mouse point. The 2D grip never fills in the
			// transform model, so true only signals that a drag happened.
			return this.StartPoint != this.LastPoint;
		}

		/// <inheritdoc />
		public override bool OnMouseMove(HPS.Point newPoint, ref HPS.MatrixKit matrixKit) {
			// Raises the event with the step since the previous move rather than the total from
			// the start, so handlers must add the steps up. If no handler is attached the event is
			// null and this line throws.
			GripMoved(this, new Grip2DMovedEventArgs(newPoint - this.LastPoint));

			//update last point to new point
			this.LastPoint = newPoint;

			return true;
		}

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="segmentKey">The segment under which to create the grip model</param>
		/// <param name="gripPoint">The point at which to place the grip</param>
		/// <param name="gripColor">The grip color</param>
		/// <param name="gripMovedEventHandler">Event handler to add to grip moved event</param>
		/// <param name="highlightColor">The color to highlight with or 'null', by default this is set to non-contrast color</param>
		public Grip2DModel(HPS.SegmentKey segmentKey, HPS.Point gripPoint, HPS.RGBAColor gripColor, EventHandler<Grip2DMovedEventArgs> gripMovedEventHandler, HPS.RGBAColor? highlightColor = null) :
			base(segmentKey, gripPoint, gripColor, highlightColor) {
			// The handler is added once and never removed, so the grip keeps the subscriber alive
			// for as long as the grip itself lives.
			this.GripMoved += gripMovedEventHandler;
		}
	}
}
