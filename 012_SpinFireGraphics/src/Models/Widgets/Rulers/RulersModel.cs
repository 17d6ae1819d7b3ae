/*
 * Places horizontal and vertical ruler strips plus a blank corner patch in subwindows along the
 * top and left edges of a graphics view. Strip thickness comes from a fixed 50-unit size divided
 * by the view's Width and Height, less any overlay margins. The same subwindow ratios choose which
 * camera axis decides the spacing of major divisions. That spacing starts at a power of ten and is
 * halved, quartered or tenthed while labels still have room. For screenshots the camera extents
 * are rescaled to the screenshot's aspect. SetupBlankCorner must run before calls that touch the
 * corner segment.
 */
using System;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options;

namespace SpinFire.Graphics.Models.Widgets.Rulers
{
	public abstract class RulersModel : WidgetModel
	{
		public const float TextSize = 8f;
		/// <summary>
		/// Minimum pixels per division before a finer division is tried; values of 99999999 and
		/// above use MinScientificTextSize instead.
		/// </summary>
		public const int MinScaleTextSize = 75;
		/// <summary>
		/// Fraction of the horizontal strip's height that the blank corner covers, measured up from
		/// the strip's bottom.
		/// </summary>
		public const float LineRatio = 0.55f;
		public const int MinScientificTextSize = 80;
		/// <summary>
		/// Opposite corners of window space, which runs from -1 to 1; GetWorldCorners maps both to
		/// world points.
		/// </summary>
		private readonly WindowPoint _topLeftWindow = new WindowPoint(new Point(1f, -1f, 0f));
		private readonly WindowPoint _bottomRightWindow = new WindowPoint(new Point(-1f, 1f, 0f));
		private bool _enabled;
		private SegmentKey _cornerSegmentKey;

		protected GraphicsView GraphicsView { get; set; }
		protected RulerModel Horizontal { get; set; }
		protected RulerModel Vertical { get; set; }

		public override bool Enabled
		{
			get { return _enabled; }
			set
			{
				// The setter refreshes the window through Update; SetEnabled only updates
				// properties.
				if (value != _enabled)
				{
					_enabled = value;
					UpdateVisibility();
					Update();
				}
			}
		}

		public Single Width { get; protected set; }

		public Single Height { get; protected set; }

		private static float MajorDivisionScale(float scale)
		{
			// Converts a view size into a strip thickness in window units. Example: a Width of
			// 1000 gives 0.05.
			return 50f / scale;
		}

		private static void ExpandExtents(ref float startX, ref float endX, float expansion)
		{
			// Recenters the pair at ±expansion and keeps its direction. Example: start 2, end 6
			// with expansion 10 become -6 and 14; start 6, end 2 become 14 and -6.
			float center = (endX + startX) / 2f;
			if (startX < center)
			{
				startX = center - expansion;
				endX = center + expansion;
				return;
			}

			startX = center + expansion;
			endX = center - expansion;
		}

		private float ComputeMajorDivision(float topWidth, float sideWidth, float startX, float startY, float endX, float endY)
		{
			float selectedWindowWidth, selectedWindowDistanceAcross;
			int selectedPixelDisplayWidth;
			ComputeSelectedRangeAndWindowWidth(topWidth, sideWidth, startX, startY, endX, endY,
				out selectedWindowDistanceAcross, out selectedWindowWidth, out selectedPixelDisplayWidth);
			// Orders the pair so the first value is the lower bound, keeping the span positive.
			if (selectedWindowDistanceAcross > selectedWindowWidth)
			{
				(selectedWindowDistanceAcross, selectedWindowWidth) = (selectedWindowWidth, selectedWindowDistanceAcross);
			}

			Horizontal.GetRangeConversionForTheModelUnit(ref selectedWindowDistanceAcross, ref selectedWindowWidth);
			// The normalization factor divides the final result, undoing this scaling.
			float normalizationFactor = RulerModel.GetWholeNumberMultiplier(
				ref selectedWindowDistanceAcross, ref selectedWindowWidth
				, 15f, selectedWindowWidth - selectedWindowDistanceAcross);

			// and round to the nearest power of 10
			long exactRatio = (long)Math.Pow(10d, Math.Floor(Math.Log10(Math.Abs(selectedWindowWidth - selectedWindowDistanceAcross))));
			// Spans below 1 give a power of ten below 1, which becomes 0 as a long; it is clamped
			// so the divisions below do not divide by zero.
			if (exactRatio < 1f)
			{
				exactRatio = 1L;
			}

			long lastDivision = (long)(selectedWindowDistanceAcross / exactRatio) * exactRatio;
			long firstDivision = (long)(selectedWindowWidth / exactRatio) * exactRatio;

			long pixelsPerDivision = (long)(exactRatio * selectedPixelDisplayWidth * 2f / (selectedWindowWidth - selectedWindowDistanceAcross));
			long minScaleTextSize = exactRatio < 99999999 ? MinScaleTextSize : MinScientificTextSize;
			long first = exactRatio;
			// A finer step is tried only while each division still has more pixels than the label
			// threshold and fewer than five divisions cover the span.
			if (exactRatio > 2 && pixelsPerDivision > minScaleTextSize && (firstDivision - lastDivision) / exactRatio < 5)
			{
				exactRatio = first / 2;
				lastDivision = (long)(selectedWindowDistanceAcross / exactRatio) * exactRatio;
				firstDivision = (long)(selectedWindowWidth / exactRatio) * exactRatio;

				pixelsPerDivision = (long)(exactRatio * selectedPixelDisplayWidth * 2f / (selectedWindowWidth - selectedWindowDistanceAcross));
				minScaleTextSize = exactRatio < 99999999 ? MinScaleTextSize : MinScientificTextSize;
				if (exactRatio > 2 && pixelsPerDivision > minScaleTextSize && (firstDivision - lastDivision) / exactRatio < 5)
				{
					exactRatio = first / 4;
					lastDivision = (long)(selectedWindowDistanceAcross / exactRatio) * exactRatio;
					firstDivision = (long)(selectedWindowWidth / exactRatio) * exactRatio;

					// The last refinement uses a 2.5 factor and needs a step above 3 before it
					// jumps to a tenth of the original.
					pixelsPerDivision = (long)(exactRatio * selectedPixelDisplayWidth * 2.5f / (selectedWindowWidth - selectedWindowDistanceAcross));
					minScaleTextSize = exactRatio < 99999999 ? MinScaleTextSize : MinScientificTextSize;
					if (exactRatio > 3 && pixelsPerDivision > minScaleTextSize && (firstDivision - lastDivision) / exactRatio < 5)
					{
						exactRatio = first / 10;
					}
				}
			}

			return exactRatio / normalizationFactor;
		}

		private void ComputeSelectedRangeAndWindowWidth(float topWidth, float sideWidth, float startX, float startY, float endX, float endY
			, out float selectedWindowDistanceAcross, out float selectedWindowWidth, out int selectedPixelDisplayWidth)
		{
			selectedWindowDistanceAcross = startX;
			selectedWindowWidth = endX;
			selectedPixelDisplayWidth = (int)Math.Round(GraphicsView.Width);
			// The two widths are 50/Width and 50/Height, so the vertical extents and the pixel
			// height are used when the view is taller than it is wide.
			if (sideWidth < topWidth)
			{
				selectedWindowDistanceAcross = startY;
				selectedWindowWidth = endY;
				selectedPixelDisplayWidth = (int)Math.Round(GraphicsView.Height);
			}
		}

		/// <summary>
		/// Gets the world space extents of the 2D view when ignoring margins in measured units.
		/// </summary>
		protected void GetWorldCorners(out Point worldBottomRight, out Point worldTopLeft)
		{
			worldBottomRight = GraphicsView.GetWorldPointFromWindowPoint(_topLeftWindow);
			worldTopLeft = GraphicsView.GetWorldPointFromWindowPoint(_bottomRightWindow);
		}

		protected abstract void GetCameraExtents(out float startX, out float startY, out float endX, out float endY);

		protected void UpdateRangesForScreenshot(ref float startX, ref float startY, ref float endX, ref float endY)
		{
			GraphicsModel graphicsModel = GraphicsView.GraphicsModel;
			// Example: display 1000×500 and screenshot 2000×500 give ratios 1 and 0.5, so ratio is
			// 2.
			var heightRatio = graphicsModel.DisplayViewSize.Height / (double)graphicsModel.ScreenshotHeight;
			var widthRatio = graphicsModel.DisplayViewSize.Width / (double)graphicsModel.ScreenshotWidth;
			var ratio = heightRatio / widthRatio;
			GraphicsView.SegmentKey.GetCameraControl().ShowWidth(out float cameraWidth);
			// If the scaled X span exceeds the camera width, only X is scaled about its center.
			// Example: 0 to 10 with ratio 2 becomes -5 to 15.
			if (Math.Abs(endX - startX) * ratio > cameraWidth)
			{
				var centerX = (endX + startX) / 2f;
				startX = centerX + (float)((startX - centerX) * ratio);
				endX = centerX + (float)((endX - centerX) * ratio);
			}
			else
			{
				var cameraWidthHalf = cameraWidth / 2;
				ExpandExtents(ref startX, ref endX, cameraWidthHalf);
				// Half-height follows the screenshot aspect. Example: camera width 20 and a
				// 2000×1000 screenshot give 5, so Y spans 10.
				var cameraHeight = cameraWidthHalf * graphicsModel.ScreenshotHeight / graphicsModel.ScreenshotWidth;
				ExpandExtents(ref startY, ref endY, cameraHeight);
			}
		}

		protected void SetupBlankCorner(GraphicsView graphicsView, SubwindowKit subwindowKit)
		{
			// Placeholder rectangle (left, right, bottom, top) at the top-left corner;
			// UpdateSubWindowSizes later resizes it to match the strips.
			subwindowKit.SetSubwindow(new Rectangle(-1f, -0.95f, 0.95f, 1f), Subwindow.Type.Standard)
				.SetBackground(Subwindow.Background.SolidColor);

			_cornerSegmentKey = graphicsView.SegmentKey.Subsegment("PellenixRulersBlankArea");
			_cornerSegmentKey.SetSubwindow(subwindowKit);
			_cornerSegmentKey.SetCamera(CameraKit.GetDefault());
		}

		protected void UpdateSubWindowSizes(out float widthWindowRatio, out float heightWindowRatio)
		{
			// Each strip's thickness comes from the view size along the strip's own edge: the
			// horizontal strip from Height, the vertical strip from Width.
			widthWindowRatio = MajorDivisionScale(Width);
			heightWindowRatio = MajorDivisionScale(Height);

			float leftViewportMargin = 0f;
			float topViewportMargin = 0f;
			
			// If there is no screenshot occurring (or the ruler is currently being prepared for one) check to see if there is
			// a view container overlay adjusting the boundaries of the viewport which in turn requires us to
			// reduce the size of the ruler.
			if (!GraphicsView.GraphicsModel.CreatingScreenshot)
			{
				GraphicsView.ComputePrintRegionOffsets(out leftViewportMargin, out topViewportMargin);
			}

			// Example: Height 500 with no margin gives a top strip from 0.9 to 1.
			var horizontalSubwindow = new Rectangle(-1f, 1.0f,
				1.0f - (heightWindowRatio + topViewportMargin), 1.0f - topViewportMargin);
			var verticalSubwindow = new Rectangle(
				-1.0f + leftViewportMargin, -1.0f + leftViewportMargin + widthWindowRatio,
				-1.0f, 1.0f);

			Horizontal.SetSubWindowSize(horizontalSubwindow);
			Vertical.SetSubWindowSize(verticalSubwindow);
			// With the 0.9–1 strip, the corner spans 0.9 to 0.955 vertically and matches the
			// vertical strip's width.
			var cornerBottom = horizontalSubwindow.bottom + (horizontalSubwindow.top - horizontalSubwindow.bottom) * LineRatio;
			_cornerSegmentKey.GetSubwindowControl().SetSubwindow(
				new Rectangle(verticalSubwindow.left, verticalSubwindow.right, horizontalSubwindow.bottom, cornerBottom));
		}

		protected void SetupWindowSizesAndScale(out float startX, out float startY, out float endX, out float endY, out float majorDivision)
		{
			float windowB, windowC;
			// Sizes are computed first because their ratios feed the axis choice in
			// ComputeMajorDivision.
			UpdateSubWindowSizes(out windowB, out windowC);
			GetCameraExtents(out startX, out startY, out endX, out endY);
			majorDivision = ComputeMajorDivision(windowB, windowC, startX, startY, endX, endY);
		}

		protected void SetSubWindowPriorities(GraphicsView graphicsView, int overlayPriority)
		{
			// The ordering is vertical, then horizontal, then corner, each below the overlay's
			// priority.
			Vertical.SetPriority(overlayPriority - 3);
			Horizontal.SetPriority(overlayPriority - 2);
			graphicsView.Overlay.OverlaySegmentKey.SetPriority(overlayPriority);
			_cornerSegmentKey.SetPriority(overlayPriority - 1);
		}
		protected void SetRulerColors(RGBAColor markingsColor, RGBAColor backgroundColor)
		{
			Horizontal.SetColors(markingsColor, backgroundColor);
			Vertical.SetColors(markingsColor, backgroundColor);
			_cornerSegmentKey.GetMaterialMappingControl().SetWindowColor(backgroundColor);
		}

		protected void UpdateVisibility()
		{
			// Horizontal, Vertical and the corner segment must already exist, so the Enabled
			// setter and SetEnabled need SetupBlankCorner to have run.
			Horizontal.SetVisibility(_enabled);
			Vertical.SetVisibility(_enabled);
			_cornerSegmentKey.GetVisibilityControl().SetWindows(_enabled);
		}

		public virtual void Dispose()
		{
			Horizontal.Dispose();
			Vertical.Dispose();
			// The corner segment is flushed of its contents and then deleted.
			_cornerSegmentKey.Flush();
			_cornerSegmentKey.Delete();
		}

		public void UpdateColors()
		{
			var markingsColor = ColorUtilities.RGBAColorFromColor(GraphicsView.GraphicsModel.RulerTextColor);
			var backgroundColor = ColorUtilities.RGBAColorFromColor(GraphicsView.GraphicsModel.RulerBackgroundColor);
			SetRulerColors(markingsColor, backgroundColor);
		}

		public void SetEnabled(bool isEnabled)
		{
			if (isEnabled != _enabled)
			{
				_enabled = isEnabled;
				UpdateVisibility();
				UpdateProperties();
			}
		}

		public void Update()
		{
			UpdateProperties();
			// Refresh redraws the window so that the new ruler state becomes visible.
			GraphicsView.HPSView.Update(Window.UpdateType.Refresh);
		}

		protected RulersModel(GraphicsView graphicsView)
		{
			GraphicsView = graphicsView;
			GraphicsView.GraphicsModel.Events.Subscribe(this);
		}
	}
}
