/*
 * Draws a three-level 3D grid whose spacing follows the camera width. The width is snapped to a
 * power of ten, adjusted to the ruler unit. From it the outer, central and inner sizes are set at
 * one, a tenth and a hundredth of that value. DrawGrid and UpdateGrid rebuild the grid from
 * scratch. ZoomUpdate shifts the sizes by whole decades and retunes only point positions and
 * opacity. The grid segment's modelling matrix carries the chosen axial plane and an optional
 * relative coordinate system. Coordinate system change messages are forwarded to the 3D model.
 */
using System;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Messages;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.Visualize.ExtendedHPS;
using UnitsNet;
using UnitsNet.Units;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Widgets.Grids
{
	public class Grid3DModel : GridModel, IHandle<ActiveCoordinateSystemChangedMessage>
	{
		private CameraKit _camera;
		/// <summary>
		/// Holds the raw camera width only until GetNextPowerOfTen replaces it with the snapped
		/// value that all sizes are computed from.
		/// </summary>
		private float _cameraWidth;
		private float _unitGridPlaneSize;
		private float _centralGridPlaneSize;
		private float _outerGridPlaneSize;
		/// <summary>
		/// Together with _zAxialPlacement, these flags choose which plane the grid lies in; see
		/// UpdateGridOrientation.
		/// </summary>
		private bool _xAxialPlane;
		private bool _yAxialPlane;
		private bool _zAxialPlacement;
		private MatrixKit _relativeCoordinateSystem;

		private void UpdateGridOrientation()
		{
			if (GridSegmentKey != null)
			{
				// Unsetting first keeps rotations and the concatenated coordinate system from
				// piling up over repeated calls.
				GridSegmentKey.UnsetModellingMatrix();
				// X and Z rotate the grid 90 degrees about X, and Y and Z rotate it 90 degrees
				// about Y. Any other flag combination leaves the grid in its unrotated XY plane.
				if (_xAxialPlane && _zAxialPlacement)
				{
					GridSegmentKey.GetModellingMatrixControl().Rotate(90, 0, 0);
				}
				else if (_yAxialPlane && _zAxialPlacement)
				{
					GridSegmentKey.GetModellingMatrixControl().Rotate(0, 90, 0);
				}

				if (_relativeCoordinateSystem != null)
				{
					// The relative coordinate system is applied after the plane rotation, so the
					// grid follows the active coordinate system.
					GridSegmentKey.GetModellingMatrixControl().Concatenate(_relativeCoordinateSystem);
				}
			}
		}

		private void SetupGridPoints()
		{
			InnerGridPlanePoint1 = new Point(_unitGridPlaneSize, 0, 0);
			InnerGridPlanePoint2 = new Point(0, _unitGridPlaneSize, 0);
			CentralGridPlanePoint1 = new Point(_centralGridPlaneSize, 0, 0);
			CentralGridPlanePoint2 = new Point(0, _centralGridPlaneSize, 0);
			OuterGridPlanePoint1 = new Point(_outerGridPlaneSize, 0, 0);
			OuterGridPlanePoint2 = new Point(0, _outerGridPlaneSize, 0);
		}

		private void GetNextPowerOfTen()
		{
			// Example: camera width 3500 gives powerOfTen 1000. With 2.5 mm per ruler unit, factor
			// is 2500 and 1000/2500 = 0.4, whose floored log10 is -1. The result is 2500 × 0.1 =
			// 250, a decade of the ruler unit rather than of millimeters.
			var powerOfTen = Math.Pow(10, Math.Floor(Math.Log10(_cameraWidth)));

			// convert millimeters to initial ruler unit to avoid 1 inch guidelines
			var factor = powerOfTen / (1 / GraphicsModel.GetMillimetersPerUnit(GraphicsModel.GridRulerUnit));
			// and round to the nearest power of 10
			_cameraWidth = (float)(factor * Math.Pow(10, Math.Floor(Math.Log10(powerOfTen / factor))));
		}

		private void UpdateGridSegments()
		{
			// Clears the old grid contents from each level's segment before new grids are
			// inserted.
			InnerGridSegmentKey?.Flush();
			CentralGridSegmentKey?.Flush();
			OuterGridSegmentKey?.Flush();
		}

		protected override void UpdateOpacity()
		{
			// ZoomUpdate keeps this ratio between 1 and 10; after a full draw it is exactly 10.
			// The inner and central levels fade by amounts MathUtilities.Project derives from that
			// 1–10 span, and the outer level stays at a fixed 0.7.
			double ratio = _cameraWidth / _centralGridPlaneSize;

			double innerOpacity = 0.1 - MathUtilities.Project(ratio, 1.0, 10.0, 0.0, 0.1);
			double centralOpacity = 0.8 - MathUtilities.Project(ratio, 1.0, 10.0, 0.1, 0.7);

			var redColor = LineColor.red;
			var greenColor = LineColor.green;
			var blueColor = LineColor.blue;
			InnerGridSegmentKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(redColor, greenColor, blueColor, (float)innerOpacity));
			CentralGridSegmentKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(redColor, greenColor, blueColor, (float)centralOpacity));
			OuterGridSegmentKey.GetMaterialMappingControl().SetEdgeColor(new RGBAColor(redColor, greenColor, blueColor, 0.7f));
		}

		protected override void DrawGrid()
		{
			if (!Enabled)
			{
				return;
			}
			HPSView.GetSegmentKey().ShowCamera(out _camera);
			_camera.ShowWidth(out _cameraWidth);
			GetNextPowerOfTen();
			// After a full draw the camera width spans exactly ten central cells.
			_outerGridPlaneSize = _cameraWidth;
			// should always have at least one grid box before the next increase in magnitude
			_centralGridPlaneSize = _outerGridPlaneSize / 10;
			_unitGridPlaneSize = _centralGridPlaneSize / 10;
			// The grid is excluded from bounding so it does not count toward the scene's bounds.
			GridSegmentKey = HPSView.GetSegmentKey().Subsegment("PellenixGrid");
			GridSegmentKey.GetBoundingControl().SetExclusion(true);
			GridSegmentKey.GetTransformMaskControl().SetCameraNearLimit(true);
			UpdateGridSegments();
			SetupGridPoints();
			// Orientation must be reapplied after the segment is fetched, because the modelling
			// matrix lives on GridSegmentKey.
			UpdateGridOrientation();
			base.DrawGrid();
		}

		public void UpdatePlane(bool x, bool y, bool z, MatrixKit relativeCoordinateSystem)
		{
			_xAxialPlane = x;
			_yAxialPlane = y;
			_zAxialPlacement = z;
			_relativeCoordinateSystem = relativeCoordinateSystem;
			UpdateGridOrientation();
		}

		public override void ZoomUpdate()
		{
			// Before DrawGrid has run there are no grid keys to move.
			if (!Enabled || GridSegmentKey == null)
			{
				return;
			}
			HPSView.GetSegmentKey().ShowCamera(out _camera);
			_camera.ShowWidth(out _cameraWidth);
			// once we zoom in enough, increase grid line detail
			GetNextPowerOfTen();
			// Zooming out: each pass raises all three sizes by a decade. Example: central 100 and
			// width 5000 take one pass to central 1000, giving ratio 5.
			if (_cameraWidth > _centralGridPlaneSize * 10)
			{
				while (_cameraWidth > _centralGridPlaneSize * 10)
				{
					_unitGridPlaneSize = _centralGridPlaneSize;
					_centralGridPlaneSize = _unitGridPlaneSize * 10;
					_outerGridPlaneSize = _centralGridPlaneSize * 10;
				}
				SetupGridPoints();
				// The existing grid keys are repositioned in place; unlike UpdateGrid, nothing is
				// deleted or reinserted.
				InnerGridKey.SetFirstPoint(InnerGridPlanePoint1);
				InnerGridKey.SetSecondPoint(InnerGridPlanePoint2);
				CentralGridKey.SetFirstPoint(CentralGridPlanePoint1);
				CentralGridKey.SetSecondPoint(CentralGridPlanePoint2);
				OuterGridKey.SetFirstPoint(OuterGridPlanePoint1);
				OuterGridKey.SetSecondPoint(OuterGridPlanePoint2);
				UpdateOpacity();
			}
			else if (_cameraWidth < _centralGridPlaneSize)
			{
				// Zooming in: each pass divides all sizes by ten. Example: central 100 and width
				// 20 take one pass to central 10, giving ratio 2.
				while (_cameraWidth < _centralGridPlaneSize)
				{
					_unitGridPlaneSize = _centralGridPlaneSize / 100;
					_centralGridPlaneSize = _unitGridPlaneSize * 10;
					_outerGridPlaneSize = _centralGridPlaneSize * 10;
				}
				SetupGridPoints();
				InnerGridKey.SetFirstPoint(InnerGridPlanePoint1);
				InnerGridKey.SetSecondPoint(InnerGridPlanePoint2);
				CentralGridKey.SetFirstPoint(CentralGridPlanePoint1);
				CentralGridKey.SetSecondPoint(CentralGridPlanePoint2);
				OuterGridKey.SetFirstPoint(OuterGridPlanePoint1);
				OuterGridKey.SetSecondPoint(OuterGridPlanePoint2);
				UpdateOpacity();
			}
			else
			{
				// Still inside the current decade, so only the fade changes with the ratio.
				UpdateOpacity();
			}
		}

		public override void UpdateGrid()
		{
			// Needs every segment that DrawGrid creates; otherwise it returns without doing
			// anything.
			if (!(Enabled && GridSegmentKey != null && CentralGridSegmentKey != null && InnerGridSegmentKey != null && OuterGridSegmentKey != null))
			{
				return;
			}
			HPSView.GetSegmentKey().ShowCamera(out _camera);
			_camera.ShowWidth(out _cameraWidth);
			GetNextPowerOfTen();
			_outerGridPlaneSize = _cameraWidth;
			_centralGridPlaneSize = _outerGridPlaneSize / 10;
			_unitGridPlaneSize = _centralGridPlaneSize / 10;
			UpdateGridSegments();
			SetupGridPoints();
			UpdateGridOrientation();
			base.UpdateGrid();
		}

		public void Handle(ActiveCoordinateSystemChangedMessage message)
		{
			((Graphics3DModel)GraphicsModel).UpdateViewsCoordinateSystem();
		}

		public Grid3DModel(Graphics3DModel graphics3DModel, HpsViewModel hpsView) : base(graphics3DModel, hpsView)
		{
			// Subscribing registers Handle to receive coordinate system change messages.
			GraphicsModel.Events.Subscribe(this);
		}
	}
}
