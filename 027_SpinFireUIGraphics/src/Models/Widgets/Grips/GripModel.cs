using HPS;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Utilities;
using SpinFire.Common.Properties;
using System.Diagnostics.CodeAnalysis;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Widgets.Grips {
	/// <summary>
	/// Base model of a single grip in an interactive view
	/// </summary>
	public class GripModel<TInteractiveView> where TInteractiveView : InteractiveView {
		/// <summary>
		/// Radius of arrow head graphics
		/// </summary>
		public const float ArrowHeadRadius = 1.5f;
		
		/// <summary>
		/// Grip geometry attributes
		/// </summary>
		SegmentKey m_MarkerSegment = null;//Grip marker geometry
		SegmentKey m_BackgroundMarkerSegment = null;//Grip background marker geometry
		MarkerKey m_MarkerKey = null;//Grip marker geometry key
		MarkerKey m_BackgroundMarkerKey = null;//Grip background marker geometry key
		RGBAColor m_Color = new RGBAColor();//Color that this model contains at any given time.
		bool m_Highlight = false;//Highlight state
		SegmentKey m_HighlightSegment = null;//Geometry highlight
		SegmentKey m_MovableSegment = null;//Movable widget geometry
		SegmentKey m_ScalingSegment = null;//Widget scaling
		readonly SegmentKey m_IndicatorGraphicsSegment = null;//Indicator geometry
		readonly SegmentKey m_WidgetGraphicsSegment = null;//Interactive widget geometry
		readonly RGBAColor m_HighlightColor;//Highlight color
		readonly SegmentKey m_SegmentKey = null;//Segment used to identify the model
		Point m_LastPoint;//Last point moved to
		Point m_StartPoint;//Point where dragging started

		/// <summary>
		/// Geometry that represents an indicator arrow, used for moving and rotating
		/// </summary>
		/// <remarks>
		/// IMPORTANT: This segment will have a cameraScale applied to it,
		/// any geometry inserted will have the assumption that it is being displayed a consistent distance from the camera at all times
		/// </remarks>
		public SegmentKey IndicatorGraphicsSegment {
			get { return m_IndicatorGraphicsSegment; }
		}
		/// <summary>
		/// Geometry that represents the user interactive part of the widget
		/// </summary>
		public SegmentKey WidgetGraphicsSegment {
			get { return m_WidgetGraphicsSegment; }
		}
		/// <summary>
		/// The highlight color
		/// </summary>
		public RGBAColor HighlightColor {
			get { return this.m_HighlightColor; }
		}
		/// <summary>
		/// Segment key used to identify the model on upcoming select
		/// </summary>
		public SegmentKey SegmentKey {
			get { return this.m_SegmentKey; }
		}
		/// <summary>
		/// The last point that was moved to
		/// </summary>
		public Point LastPoint {
			get { return this.m_LastPoint; }
			set { this.m_LastPoint = value; }
		}
		/// <summary>
		/// The point at which start dragging was initiated
		/// </summary>
		public Point StartPoint {
			get { return this.m_StartPoint; }
			protected set { this.m_StartPoint = value; }
		}
		/// <summary>
		/// The marker key
		/// </summary>
		public MarkerKey MarkerKey {
			get { return m_MarkerKey; }
		}
		/// <summary>
		/// True to highlight, false to not highlight
		/// </summary>
		public bool Highlight {
			get { return this.m_Highlight; }
			set {
				// Repeat sets with the same value do nothing. Only the inner background marker is
				// recolored, so the black outer square keeps its color.
				if (value != this.m_Highlight) {
					this.m_Highlight = value;

					// Update the color
					this.m_BackgroundMarkerSegment.GetMaterialMappingControl().SetMarkerColor(
						this.m_Highlight ? HighlightColor : this.m_Color);
				}
			}
		}
		/// <summary>
		/// Adjusts the widget scale to maintain a consistent size on screen given the current canvas
		/// </summary>
		/// <param name="interactiveView"></param>
		void UpdateWidgetScale(TInteractiveView interactiveView)
		{
			GraphicsView graphicsView = interactiveView.GraphicsView;
			// The scale is derived from the canvas pixel size so that the widget keeps a steady
			// on-screen size. It is recomputed on every mouse enter because the window may have
			// been resized since the last hover.
			float scale = graphicsView.PixelWidth * graphicsView.WindowAspectRatio + graphicsView.PixelHeight;
			this.m_ScalingSegment.SetModellingMatrix(HPS.MatrixKit.GetDefault().Scale(scale, scale, scale));
		}
		/// <summary>
		/// When the mouse enters the bounds of the grip
		/// </summary>
		public virtual void OnMouseEnter(TInteractiveView interactiveView)
		{
			this.Highlight = true;
			UpdateWidgetScale(interactiveView);
			// Highlight geometry stays hidden until hover. Only faces and lines are turned on, and
			// markers stay off.
			this.m_HighlightSegment.GetVisibilityControl().SetFaces(true).SetLines(true);
		}
		/// <summary>
		/// When the mouse leaves the bounds of the grip
		/// </summary>
		public virtual void OnMouseLeave()
		{
			this.Highlight = false;
			// Mirrors OnMouseEnter. The widget scale is left as it is and is refreshed on the next
			// enter.
			this.m_HighlightSegment.GetVisibilityControl().SetFaces(false).SetLines(false);
		}
		/// <summary>
		/// Perform actions when start dragging this grip 
		/// </summary>
		/// <param name="startPoint">The point under the mouse where dragging was started</param>
		/// <param name="interactiveView">The view in which the grip is manipulated</param>
		public virtual void StartDragging(Point startPoint, TInteractiveView interactiveView) {
		}
		/// <summary>
		/// When the mouse moves
		/// </summary>
		/// <param name="newPoint">The new point</param>
		/// <param name="matrixKit">The cumulative transform being performed while dragging this grip, if grip shape requires it, should be updated to reflect the transform, when there is no transform, identity matrix should be used</param>
		/// <returns>True if the move was performed, false if not</returns>
		public virtual bool OnMouseMove(Point newPoint, ref HPS.MatrixKit matrixKit) {
			return false;
		}
		/// <summary>
		/// When done dragging
		/// </summary>
		/// <param name="transformModel">The transform, if any, to perform on underlying geometry</param>
		/// <returns>True if a transform should be performed, false otherwise</returns>
		public virtual bool DoneDragging(ref TransformModel transformModel) {
			return false;
		}
		/// <summary>
		/// Apply the currently accumulated TransformModel to the grip paramaters
		/// </summary>
		/// <param name="matrixKit"></param>
		public virtual void ApplyTransform(HPS.MatrixKit matrixKit) {
		}
		/// <summary>
		/// Sets the new position of the grip
		/// </summary>
		/// <param name="newPoint"></param>
		public virtual void SetPoint(Point newPoint) {
			// Both markers must move together, otherwise the colored fill drifts off its black
			// outline.
			this.m_MarkerKey.SetPoint(newPoint);
			this.m_BackgroundMarkerKey.SetPoint(newPoint);
			// Update the position of our model to play 'nicely' with the existing markup database
			this.m_MovableSegment.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(newPoint.x, newPoint.y, newPoint.z));
		}

		/// <summary>
		/// Retrieves the current grip position
		/// </summary>
		/// <returns></returns>
		public Point GetPoint()
		{
			Point point;
			// Only the outer marker is read. It is assumed to match the background marker because
			// SetPoint always sets both.
			this.m_MarkerKey.ShowPoint(out point);
			return point;
		}
		/// <summary>
		/// Destroys all geometry and markups, for safety
		/// </summary>
		public void Dispose() {
			// The two markers are deleted, along with the root segments and the grip subsegment
			// created in the constructor.
			this.m_MarkerKey.Delete();
			this.m_BackgroundMarkerKey.Delete();
			this.m_WidgetGraphicsSegment.Delete();
			this.m_IndicatorGraphicsSegment.Delete();
			this.m_ScalingSegment.Delete();
			this.m_MovableSegment.Delete();
			this.m_SegmentKey.Delete();
		}
		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="parentSegmentKey">The segment under which to create the grip model</param>
		/// <param name="gripPoint">The point at which to place the grip</param>
		/// <param name="gripColor">The grip color</param>
		/// <param name="highlightColor">The color to highlight with or 'null', by default this is set to non-contrast color</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public GripModel(SegmentKey parentSegmentKey, Point gripPoint, RGBAColor gripColor, RGBAColor? highlightColor = null)
		{
			// Each grip owns a fresh subsegment, and selection results are matched against this
			// key to find the grip.
			this.m_SegmentKey = parentSegmentKey.Subsegment();
			this.m_Color = gripColor;
			if (highlightColor.HasValue) {
				this.m_HighlightColor = highlightColor.GetValueOrDefault();
			}
			else {
				this.m_HighlightColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.HighlightColorOption);
			}
			this.m_Highlight = false;

			// The outer marker is an 8 pixel black square. The 6 pixel child inherits the symbol
			// and draws the colored fill inside it, which leaves a 1 pixel border on each side.
			m_MarkerSegment = SegmentKey.Subsegment();
			m_MarkerSegment.GetMarkerAttributeControl()
				.SetSymbol(GlyphUtilities.GetName(GlyphUtilities.Glyph.SolidBox));
			m_MarkerSegment.GetMarkerAttributeControl()
				.SetSize(8.0f, Marker.SizeUnits.Pixels);
			m_MarkerSegment.GetMaterialMappingControl()
				.SetMarkerColor(ColorUtilities.RGBA.Black);
			m_MarkerKey = m_MarkerSegment.InsertMarker(gripPoint);

			this.m_BackgroundMarkerSegment = m_MarkerSegment.Subsegment();
			this.m_BackgroundMarkerSegment.GetMarkerAttributeControl()
				.SetSize(6.0f, Marker.SizeUnits.Pixels);
			this.m_BackgroundMarkerSegment.GetMaterialMappingControl()
				.SetMarkerColor(this.m_Color);
			// Make sure to handle our own select, below our background is sure to have todo the same with its markups
			this.m_BackgroundMarkerSegment.GetSelectabilityControl()
				.SetMarkers(Selectability.Value.Off);
			this.m_BackgroundMarkerKey = this.m_BackgroundMarkerSegment.InsertMarker(gripPoint);

			// The highlight graphics always use the settings color, even when a custom
			// highlightColor was passed.
			RGBAColor highlightLineColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.HighlightColorOption);
			this.m_HighlightSegment = SegmentKey.Subsegment();
			this.m_HighlightSegment.GetVisibilityControl()
				.SetEverything(false);
			this.m_HighlightSegment.GetSelectabilityControl()
				.SetEverything(Selectability.Value.Off);
			this.m_HighlightSegment.GetLineAttributeControl()
				.SetWeight(2.0f);
			this.m_HighlightSegment.GetMaterialMappingControl()
				.SetFaceColor(highlightLineColor)
				.SetLineColor(highlightLineColor);

			// These are root segments that are pulled in through includes, so the same graphics
			// can be shared and transformed apart from the grip's own subsegment.
			this.m_MovableSegment = HPS.Database.CreateRootSegment();
			this.m_MovableSegment.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(gripPoint.x, gripPoint.y, gripPoint.z));
			// The include chain is highlight, then movable (translation), then scaling (screen
			// size), then indicator (camera scale). Each level adds its own transform, so changing
			// the order changes the result.
			this.m_HighlightSegment.IncludeSegment(this.m_MovableSegment);

			this.m_ScalingSegment = HPS.Database.CreateRootSegment();
			this.m_MovableSegment.IncludeSegment(this.m_ScalingSegment);

			this.m_IndicatorGraphicsSegment = HPS.Database.CreateRootSegment();
			// Camera scale makes the indicator geometry sized in screen terms. See the remarks on
			// IndicatorGraphicsSegment.
			this.IndicatorGraphicsSegment.GetTransformMaskControl()
				.SetCameraScale(true);
			this.m_ScalingSegment.IncludeSegment(this.IndicatorGraphicsSegment);

			// Faces use half alpha so that the geometry behind stays visible, while lines and
			// markers stay opaque.
			RGBAColor highlightFaceColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.HighlightColorOption, 0.5f);
			this.m_WidgetGraphicsSegment = HPS.Database.CreateRootSegment();
			// Hidden and unselectable here. The widget models given this segment decide when it is
			// shown.
			this.WidgetGraphicsSegment.GetVisibilityControl()
				.SetEverything(false);
			this.WidgetGraphicsSegment.GetSelectabilityControl()
				.SetEverything(Selectability.Value.Off);
			this.WidgetGraphicsSegment.GetLineAttributeControl()
				.SetWeight(2.0f);
			this.WidgetGraphicsSegment.GetMaterialMappingControl()
				.SetFaceColor(highlightFaceColor)
				.SetLineColor(highlightLineColor)
				.SetMarkerColor(highlightLineColor);
			// The widget is pulled forward in depth so it draws over the geometry it overlaps.
			DepthRangeUtilities.SetZDepth(this.WidgetGraphicsSegment, 0.0032f);
		}
	}
}
