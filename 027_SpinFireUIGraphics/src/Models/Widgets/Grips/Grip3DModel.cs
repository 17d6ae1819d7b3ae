using HPS;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Widgets.Grips {
	/// <summary>
	/// Defines a single GripModel in a 3DView
	/// </summary>
	public class Grip3DModel : GripModel<SpinFire.UI.Graphics.Views.Interactive3DView> {
		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="segmentKey">The segment under which to create the grip model</param>
		/// <param name="gripPoint">The point at which to place the grip</param>
		/// <param name="gripColor">The grip color</param>
		public Grip3DModel(SegmentKey segmentKey, Point gripPoint, RGBAColor gripColor) :
			base(segmentKey, gripPoint, gripColor) {
		}
	}
}
