/*
 * Base for three-level grids drawn under one named sub-segment of the view's segment. Each level
 * has its own sub-segment, so it can carry its own edge color and opacity. Subclasses supply the
 * plane points and the opacity rules. DrawGrid builds the segment tree and styling, and UpdateGrid
 * deletes and reinserts the three grid geometries from the current points. UpdateProperties draws
 * or updates the grid depending on whether it exists yet, then matches visibility to Enabled.
 */
using System;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Widgets.Grids
{
	public abstract class GridModel : WidgetModel, IDisposable
	{
		private RGBAColor _lineColor;
		private bool _disposed;
		/// <summary>
		/// The grid is drawn only within this slice of the depth range, 0.918 to 1.
		/// </summary>
		protected const float NearGridDepthRange = 0.918f;
		protected const float FarGridDepthRange = 1f;

		protected abstract void UpdateOpacity();
		public abstract void ZoomUpdate();
		
		protected GraphicsModel GraphicsModel { get; }
		
		protected HpsViewModel HPSView { get; }
		protected GridKey InnerGridKey { get; private set; }
		protected GridKey CentralGridKey { get; private set; }
		protected GridKey OuterGridKey { get; private set; }
		
		protected SegmentKey InnerGridSegmentKey { get; private set; }
		protected SegmentKey CentralGridSegmentKey { get; private set; }
		protected SegmentKey OuterGridSegmentKey { get; private set; }
		/// <summary>
		/// Settable so a subclass can assign it before calling base DrawGrid; the base creates it
		/// only while it is null.
		/// </summary>
		protected SegmentKey GridSegmentKey { get; set; }
		
		protected Point InnerGridPlanePoint1 { get; set; }
		protected Point InnerGridPlanePoint2 { get; set; }
		protected Point CentralGridPlanePoint1 { get; set; }
		protected Point CentralGridPlanePoint2 { get; set; }
		protected Point OuterGridPlanePoint1 { get; set; }
		protected Point OuterGridPlanePoint2 { get; set; }

		public RGBAColor LineColor
		{
			get { return _lineColor; }
			set
			{
				if (_lineColor != value)
				{
					_lineColor = value;
					// Before the grid exists, the color is only stored and is used by
					// UpdateOpacity on the first draw.
					if (GridSegmentKey != null)
					{
						GridSegmentKey.GetMaterialMappingControl().SetLineColor(_lineColor);
						UpdateOpacity();
					}
				}
			}
		}

		protected virtual void DrawGrid()
		{
			if (GridSegmentKey == null)
			{
				GridSegmentKey = HPSView.GetSegmentKey().Subsegment("PellenixGrid");
			}
			// Only edges are visible and nothing is selectable, so picking passes through the
			// grid.
			GridSegmentKey.GetVisualEffectsControl().SetTextAntiAliasing(false);
			GridSegmentKey.GetVisibilityControl().SetEdges(true).SetFaces(false).SetCuttingSections(false).SetVertices(false);
			GridSegmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
			GridSegmentKey.GetDrawingAttributeControl().SetDepthRange(NearGridDepthRange, FarGridDepthRange);
			// Separate sub-segments let UpdateOpacity give each level a different edge alpha.
			InnerGridSegmentKey = GridSegmentKey.Subsegment("PellenixInnerGrid");
			CentralGridSegmentKey = GridSegmentKey.Subsegment("PellenixCentralGrid");
			OuterGridSegmentKey = GridSegmentKey.Subsegment("PellenixOuterGrid");
			UpdateGrid();
		}

		public void SetGridVisibility(bool isVisible)
		{
			// An existing grid is shown or hidden and refreshed through ZoomUpdate; without one,
			// the grid is drawn only when turning visible.
			if (GridSegmentKey != null)
			{
				GridSegmentKey.GetVisibilityControl().SetEdges(isVisible);
				GridSegmentKey.GetVisibilityControl().SetLines(isVisible);
				ZoomUpdate();
				return;
			}
			if (isVisible)
			{
				DrawGrid();
			}
		}

		public virtual void UpdateGrid()
		{
			// Colors are set on the level segments, not on the grid geometry, so deleting and
			// reinserting the grids below keeps them.
			UpdateOpacity();
			var gridKit = new GridKit();
			gridKit.SetFirstCount(0);
			gridKit.SetSecondCount(0);
			gridKit.SetOrigin(new Point(0, 0, 0));
			gridKit.SetType(Grid.Type.Quadrilateral);
			// Old geometry is deleted first so that repeated updates do not stack duplicate grids.
			InnerGridKey?.Delete();
			CentralGridKey?.Delete();
			OuterGridKey?.Delete();
			
			// One kit is reused for all three levels; only the two plane points change between
			// inserts.
			gridKit.SetFirstPoint(InnerGridPlanePoint1);
			gridKit.SetSecondPoint(InnerGridPlanePoint2);
			InnerGridKey = InnerGridSegmentKey.InsertGrid(gridKit);
			gridKit.SetFirstPoint(CentralGridPlanePoint1);
			gridKit.SetSecondPoint(CentralGridPlanePoint2);
			CentralGridKey = CentralGridSegmentKey.InsertGrid(gridKit);
			gridKit.SetFirstPoint(OuterGridPlanePoint1);
			gridKit.SetSecondPoint(OuterGridPlanePoint2);
			OuterGridKey = OuterGridSegmentKey.InsertGrid(gridKit);
		}

		public override void UpdateProperties()
		{
			if (GridSegmentKey != null)
			{
				UpdateGrid();
			}
			else
			{
				DrawGrid();
			}
			// Runs after drawing, so a grid drawn while disabled ends up hidden.
			SetGridVisibility(Enabled);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls do nothing.
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				// Grid geometry is deleted before the segments that contain it, and the parent
				// segment is deleted last.
				InnerGridKey?.Delete();
				CentralGridKey?.Delete();
				OuterGridKey?.Delete();
				InnerGridSegmentKey?.Delete();
				InnerGridSegmentKey?.Delete();
				CentralGridSegmentKey?.Delete();
				OuterGridSegmentKey?.Delete();
				GridSegmentKey?.Delete();
			}
			_disposed = true;
		}

		protected GridModel(GraphicsModel graphicsModel, HpsViewModel hpsView)
		{
			GraphicsModel = graphicsModel;
			HPSView = hpsView;
			_lineColor = RGBAColor.White();
		}
	}
}
