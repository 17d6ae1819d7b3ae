/*
 * Draws a flat three-level grid whose spacing comes from a cell size given in a chosen length
 * unit, not from the camera. The cell width and height are converted to millimeters through
 * GraphicsModel.GetMillimetersPerUnit. The inner, central and outer grids are then spaced at a
 * tenth, one and ten times that size. Changing CellSize or LengthUnit moves the existing grid
 * lines in place. Before the base class has inserted any grids, the millimeter values are only
 * stored, and DrawGrid uses them later.
 */
using System.Drawing;
using HPS;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.Visualize.ExtendedHPS;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Widgets.Grids
{
	public class Grid2DModel : GridModel
	{
		/// <summary>
		/// Width and length of one cell in millimeters; SetupGridPoints derives all six plane
		/// points from these two values.
		/// </summary>
		private float _innerWidthInMM;
		private float _innerLengthInMM;
		private SizeF _cellSize;
		private LengthUnit _lengthUnit;

		public LengthUnit LengthUnit
		{
			get { return _lengthUnit; }
			set
			{
				// The equality check skips the recompute when the same unit is assigned again.
				if (_lengthUnit != value)
				{
					_lengthUnit = value;
					UpdateGridSize();
				}
			}
		}

		public SizeF CellSize
		{
			get { return _cellSize; }
			set
			{
				if (_cellSize != value)
				{
					_cellSize = value;
					SetGridSize(_cellSize);
				}
			}
		}

		/// <summary>
		/// Moves the endpoints of the grids that already exist instead of deleting and reinserting
		/// them.
		/// </summary>
		private void UpdateGridPoints()
		{
			InnerGridKey.SetFirstPoint(InnerGridPlanePoint1);
			InnerGridKey.SetSecondPoint(InnerGridPlanePoint2);
			CentralGridKey.SetFirstPoint(CentralGridPlanePoint1);
			CentralGridKey.SetSecondPoint(CentralGridPlanePoint2);
			OuterGridKey.SetFirstPoint(OuterGridPlanePoint1);
			OuterGridKey.SetSecondPoint(OuterGridPlanePoint2);
		}

		private void UpdateGridResolution()
		{
			// The grid keys exist only after the base UpdateGrid has inserted them, so sizing
			// before the first draw just records the millimeter values.
			if (InnerGridKey == null || CentralGridKey == null || OuterGridKey == null)
			{
				return;
			}
			SetupGridPoints();
			UpdateGridPoints();
		}

		private void SetupGridPoints()
		{
			// Example: a 50 mm cell gives inner lines every 5 mm, central every 50 mm and outer
			// every 500 mm.
			InnerGridPlanePoint1 = new Point(_innerWidthInMM / 10, 0, 0);
			InnerGridPlanePoint2 = new Point(0, _innerLengthInMM / 10, 0);
			CentralGridPlanePoint1 = new Point(_innerWidthInMM, 0, 0);
			CentralGridPlanePoint2 = new Point(0, _innerLengthInMM, 0);
			OuterGridPlanePoint1 = new Point(_innerWidthInMM * 10, 0, 0);
			OuterGridPlanePoint2 = new Point(0, _innerLengthInMM * 10, 0);
		}

		protected override void UpdateOpacity()
		{
			// Opacity is the alpha of the configured grid line color. With alpha 1, inner lines
			// get 0.2, central 0.9 and outer the full 1.
			float opacity = GraphicsModel.GridLineColor.ScA;
			float innerOpacity = 0.2f * opacity;
			float centralOpacity = 0.9f * opacity;
			float redColor = LineColor.red;
			float greenColor = LineColor.green;
			float blueColor = LineColor.blue;
			InnerGridSegmentKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(redColor, greenColor, blueColor, innerOpacity));
			CentralGridSegmentKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(redColor, greenColor, blueColor, centralOpacity));
			OuterGridSegmentKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(redColor, greenColor, blueColor, opacity));
		}

		protected override void DrawGrid()
		{
			if (!Enabled)
			{
				return;
			}
			// The points must be set before base.DrawGrid, which inserts the grids from them.
			SetupGridPoints();
			base.DrawGrid();
		}

		/// <summary>
		/// Spacing here depends only on cell size, so zooming needs no change.
		/// </summary>
		public override void ZoomUpdate()
		{
		}

		public void UpdateGridSize()
		{
			// Example: if GetMillimetersPerUnit returns 10 for the current unit, a cell width of 5
			// becomes 50 mm.
			var length = UnitsNet.Length.FromMillimeters(CellSize.Width * GraphicsModel.GetMillimetersPerUnit(LengthUnit));
			_innerWidthInMM = (float)length.As(UnitsNet.Units.LengthUnit.Millimeter);
			length = UnitsNet.Length.FromMillimeters(CellSize.Height * GraphicsModel.GetMillimetersPerUnit(LengthUnit));
			_innerLengthInMM = (float)length.As(UnitsNet.Units.LengthUnit.Millimeter);
			UpdateGridResolution();
		}

		public void SetGridSize(SizeF size)
		{
			var length = UnitsNet.Length.FromMillimeters(size.Width * GraphicsModel.GetMillimetersPerUnit(LengthUnit));
			_innerWidthInMM = (float)length.As(UnitsNet.Units.LengthUnit.Millimeter);
			length = UnitsNet.Length.FromMillimeters(size.Height * GraphicsModel.GetMillimetersPerUnit(LengthUnit));
			_innerLengthInMM = (float)length.As(UnitsNet.Units.LengthUnit.Millimeter);
			UpdateGridResolution();
		}

		public Grid2DModel(Graphics2DModel graphics2DModel, HpsViewModel hpsView) : base(graphics2DModel, hpsView)
		{
		}
	}
}
