/*
 * Provides move, rotate and resize handles for a drawing item on a 2D canvas and accepts only
 * DrawingItemModel targets. During a drag each mouse move or grip change leaves a pending offset,
 * rotation or scale factor. UpdateGeometry applies that pending change at once to the drawing and
 * the handle segment, and accumulates translation and scale totals. DoneDragging turns the totals
 * into the canvas's transform model, publishes it and clears all pending state. ApplyTransform
 * moves the handles by an outside matrix and marks them for re-fitting.
 */
using System;

using System.Collections.Generic;

using Caliburn.Micro;

using SpinFire.Graphics.Utilities;

using SpinFire.LinearAlgebra.Primitives;

using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Widgets.Transformations
{
	using SheetItemModel = SpinFire.Graphics.Models.Drawing.SheetItemModel;
	using DrawingItemModel = SpinFire.Graphics.Models.Drawing.DrawingItemModel;

	public class DrawingTransformByHandles2DModel : FreeTransformByHandles2DModel, ITransformable
	{
		/// <summary>
		/// Movement since the previous mouse point, cleared after each applied step.
		/// </summary>
		private float _offsetX;
		private float _offsetY;
		/// <summary>
		/// Handle center in world coordinates, used as the pivot for rotation and scaling.
		/// </summary>
		private Point2F _center;
		/// <summary>
		/// Rotation already applied; its difference from _rotation is the pending rotation step.
		/// </summary>
		private float _originalRotation;
		/// <summary>
		/// Sum of the offsets applied during the current drag.
		/// </summary>
		private float _translationX;
		private float _translationY;
		
		/// <summary>
		/// Pending scale factors from ResizeX and ResizeY; 1 means none.
		/// </summary>
		private float _scaleX = 1f;
		private float _scaleY = 1f;
		
		private HPS.Point _startPoint;
		private DrawingItemModel _drawingItemModel;
		
		/// <summary>
		/// While true, UpdateGeometry re-fits the handles instead of applying changes, unless the
		/// segment's matrix differs from the default.
		/// </summary>
		private bool _resetGeometry = true;
		/// <summary>
		/// Product of all scale factors applied during a drag; 1 means unscaled.
		/// </summary>
		private double _totalXOffset = 1.0;
		private double _totalYOffset = 1.0;

		public DrawingTransformByHandles2DModel(Interactive2DCanvas interactive2DCanvas) : base(interactive2DCanvas)
		{
		}

		/// <summary>
		/// Refreshes the target's transform, reloads position, size and rotation, and restarts the
		/// scale products at 1.
		/// </summary>
		protected override void ResetGeometryData()
		{
			(_target as IShapeModel)?.UpdateTransform();

			_position = _target.Position;
			_width = _target.Width;
			_height = _target.Height;
			_rotation = _target.Rotation;

			this._totalXOffset = 1f;
			this._totalYOffset = 1f;
		}

		protected override void UpdateGeometry(bool updateTargetTransform = true)
		{
			_isUpdatingGeometry = true;

			SegmentKey.ShowModellingMatrix(out HPS.MatrixKit selectedModellingMatrixKit);

			// Incremental path applies one pending change; the other path fits the handles to the
			// drawing's bounds.
			if ((updateTargetTransform && !_resetGeometry) || selectedModellingMatrixKit != HPS.MatrixKit.GetDefault())
			{
				HPS.Point originalPoint = new HPS.Point(_center.X, _center.Y, 0f);
				HPS.MatrixKit transformMatrixKit;

				// Only one change applies per call, checked as translation, then rotation, then
				// scale; with none pending the method returns.
				if (Math.Abs(_offsetX) > OffsetScaleFactor || Math.Abs(_offsetY) > OffsetScaleFactor)
				{ 
					transformMatrixKit = HPS.MatrixKit.GetDefault().Translate(_offsetX, _offsetY, 0f);
				}
				else if (Math.Abs(_originalRotation - _rotation) > OffsetScaleFactor)
				{
					// Rotates about -Z through the center by the pending angle difference.
					transformMatrixKit = Math3DUtilities.RotateOffAxis(new HPS.Vector(0, 0, -1), new HPS.Point(originalPoint.x, originalPoint.y, originalPoint.z), -(_originalRotation - _rotation));
				}
				else if (Math.Abs(_scaleX - 1.0f) > 0.0001f || Math.Abs(_scaleY - 1.0f) > 0.0001f)
				{
					transformMatrixKit = HPS.MatrixKit.GetDefault().Scale(_scaleX, _scaleY, 1f);
					// A width of 100 dragged 10 and then 11 to the right gives factors 1.1 and
					// 1.1, so _totalXOffset becomes 1.21.
					_totalXOffset *= _scaleX;
					_totalYOffset *= _scaleY;

					_drawingItemModel.NetModellingMatrix.ShowElements(out float[] netModellingTransformElements);

					// Element 10 is set to 1 and the translation elements 12 to 14 are replaced by
					// the center, so the scale is taken around the center in the drawing's own
					// frame.
					netModellingTransformElements[10] = 1f;
					netModellingTransformElements[12] = originalPoint.x;
					netModellingTransformElements[13] = originalPoint.y;
					netModellingTransformElements[14] = originalPoint.z;

					var netModellingMatrixKit = new HPS.MatrixKit(netModellingTransformElements);
					// The scale sits between that matrix and its inverse.
					transformMatrixKit = new HPS.MatrixKit(netModellingMatrixKit).Invert().Multiply(transformMatrixKit.Multiply(netModellingMatrixKit));
				}
				else
				{
					return;
				}
				
				// Applied to the drawing as a preview, then appended to the handle segment's
				// matrix so the handles follow.
				_drawingItemModel.ApplyTransform(transformMatrixKit, true);
				
				SegmentKey.ShowModellingMatrix(out HPS.MatrixKit originalSelectedModellingMatrixKit);
				SegmentKey.SetModellingMatrix(originalSelectedModellingMatrixKit.Multiply(transformMatrixKit));

				// Marks the step as consumed so the next call applies only new changes, while
				// translation adds to the drag total.
				_originalRotation = _rotation;
				_scaleX = 1.0f;
				_scaleY = 1.0f;
				_translationX += _offsetX;
				_translationY += _offsetY;
				_offsetX = _offsetY = 0;

				// Size is taken from the new bounds and the center is left as it was.
				var drawingBounds = _interactiveCanvas.Graphics2DModel.GetBounds(true, _drawingItemModel);

				_width = drawingBounds[1].x - drawingBounds[0].x;
				_height = drawingBounds[1].y - drawingBounds[0].y;
			}
			else
			{
				// Re-fit: the handles are centered on the drawing's bounds, all pending and
				// accumulated values are cleared, and the grips are sized from the half extents.
				var bounds = _interactiveCanvas.Graphics2DModel.GetBounds(true, _drawingItemModel);

				_width = bounds[1].x - bounds[0].x;
				_height = bounds[1].y - bounds[0].y;

				_center = new Point2F(bounds[0].x + _width / 2f, bounds[0].y + _height / 2f);
				SegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(_center.X, _center.Y, 0f));
				
				_rotation = 0;
				_scaleX = 1.0f;
				_scaleY = 1.0f;
				_offsetX = _offsetY = 0;
				_translationX = _translationY = 0;
				_resetGeometry = false;
				
				float scaleGripsHeight = _height / 2f;
				
				// Scale grips are stretched by half the width and height, and the rotate grip sits
				// at the top edge.
				_scaleGripsSegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Scale(_width / 2f, scaleGripsHeight, 0f));
				_rotateGripSegmentKey.SetModellingMatrix(HPS.MatrixKit.GetDefault().Translate(0f, scaleGripsHeight, 0f));
			}
			
			// Rotation matrix and its inverse are refreshed from _rotation on both paths.
			_rotationMatrixKit = HPS.MatrixKit.GetDefault().Rotate(0f, 0f, -_rotation);
			_rotationMatrixKit.ShowInverse(out _inverseRotationMatrixKit);

			_isUpdatingGeometry = false;
		}

		/// <summary>
		/// Converts a horizontal grip drag into a pending factor against the current bounds: width
		/// 100 with delta 10 gives 1.1 on the right border and 0.9 on the left.
		/// </summary>
		protected override void ResizeX(float delta, bool isLeftBorder)
		{
			var bounds = _interactiveCanvas.Graphics2DModel.GetBounds(true, _drawingItemModel);

			_width = bounds[1].x - bounds[0].x;
			_height = bounds[1].y - bounds[0].y;

			var newWidth = _width + (isLeftBorder ? -delta : delta);
			_scaleX = newWidth / _width;
		}

		protected override void ResizeY(float delta, bool isTopBorder)
		{
			var bounds = _interactiveCanvas.Graphics2DModel.GetBounds(true, _drawingItemModel);

			_width = bounds[1].x - bounds[0].x;
			_height = bounds[1].y - bounds[0].y;

			// Positive delta grows the height at the top border and shrinks it at the bottom.
			var newHeight = _height + (isTopBorder ? delta : -delta);
			_scaleY = newHeight / _height;
		}

		/// <summary>
		/// A body drag may start on the target drawing itself or on a drawing inside a targeted
		/// sheet; the start point is recorded either way.
		/// </summary>
		public override bool StartDragging(HPS.Point startPoint, DrawingItemModel drawing)
		{
			this._startPoint = startPoint;
			
			if (_target is SheetItemModel selectedSheetItemModel && selectedSheetItemModel.Children.Contains(drawing))
			{
				return true;
			}

			return _target == drawing;
		}

		public override bool OnMouseMove(Views.Interactive2DView interactive2DView, MouseStateData mouseStateData)
		{
			// Grip drags are left to the base class; otherwise the body is translated.
			if (_activeGrip != null && base.OnMouseMove(interactive2DView, mouseStateData))
			{
				return true;
			}

			var point = interactive2DView.Graphics2DView.ConvertWindowPointToCoordinateSpace(new HPS.WindowPoint(mouseStateData.WindowPoint),HPS.Coordinate.Space.World);
			
			// Offset is measured from the previous mouse point, which is then replaced: going from
			// (10,5) to (12,5) translates by 2 and adds 2 to _translationX.
			_offsetX = point.x - _startPoint.x;
			_offsetY = point.y - _startPoint.y;
			var offsetChanged = _offsetX != 0 || _offsetY != 0;

			this._startPoint = point;

			if (offsetChanged)
			{
				UpdateGeometry();
			}

			return offsetChanged;
		}

		public override bool StartDragging(HPS.Point startPoint, HPS.MarkerKey selectedMarker)
		{
			if (base.StartDragging(startPoint, selectedMarker))
			{
				// The base call picks _activeGrip, which is then started and highlighted, and the
				// target's geometry is reloaded.
				_activeGrip.StartDragging(startPoint,_interactiveCanvas.Interactive2DView);
				_activeGrip.Highlight = true;
				ResetGeometryData();

				return true;
			}

			return false;
		}

		public override void DoneDragging()
		{
			if (_activeGrip != null)
			{
				_activeGrip.Highlight = false;
			}

			var transformModel = _interactiveCanvas.Graphics2DModel.TransformModel;
			// With no active grip the comparison yields true, so body drags also commit.
			if (_activeGrip?.DoneDragging(ref transformModel) != false)
			{
				var transformedMarkupItems = new List<ITransformable> {_target as ITransformable, this};

				// One kind of change is committed: rotation first, then translation, then the
				// accumulated scale about the center.
				if (_rotation != 0)
				{
					transformModel.SetRotation(HPS.Vector.ZAxis(), new HPS.Point(_center.X, _center.Y, 0.0f), -_rotation);
				}
				else if (_translationX != 0 || _translationY != 0)
				{
					transformModel.SetTransform(_translationX, _translationY, 0f);
				}
				else
				{
					if (Math.Abs(_totalXOffset - 1.0) >= 0.0001 || Math.Abs(_totalYOffset - 1.0) >= 0.0001)
					{
						transformModel.SetOrigin(_center.X, _center.Y, 0);
						transformModel.Set2DTransformBasedOnOrigin(_drawingItemModel, (float)_totalXOffset, (float)_totalYOffset, 1.0f, 1.0f, false);
					}
					else
					{
						// With nothing changed, pending values are cleared and the method returns
						// before base.DoneDragging.
						_offsetX = 0;
						_offsetY = 0;
						_translationX = 0;
						_translationY = 0;
						_rotation = 0;
						_originalRotation = 0;
						_scaleX = 1.0f;
						_scaleY = 1.0f;
						return;
					}
				}

				var drawingBounds = _interactiveCanvas.Graphics2DModel.GetBounds(true, _drawingItemModel);
				// The new center uses the bounds' minimum corner with the width and height from
				// the last update.
				_center = new Point2F(drawingBounds[0].x + _width / 2f, drawingBounds[0].y + _height / 2f);

				_offsetX = 0;
				_offsetY = 0;
				_translationX = 0;
				_translationY = 0;
				_rotation = 0;
				_originalRotation = 0;
				_scaleX = 1.0f;
				_scaleY = 1.0f;

				// Published on the UI thread with the target and this model as the items to
				// transform.
				_interactiveCanvas.Events.PublishOnUIThread(new TransformItemsMessage(transformedMarkupItems, transformModel));
			}

			base.DoneDragging();
		}

		public override bool AddTarget(IShapeModel target)
		{
			if (target is DrawingItemModel drawing)
			{
				_drawingItemModel = drawing;
				return base.AddTarget(target);
			}

			return false;
		}

		/// <summary>
		/// Appends the matrix to the handle segment, reloads the target's geometry and sets
		/// _resetGeometry so the next update re-fits the handles.
		/// </summary>
		public void ApplyTransform(HPS.MatrixKit matrixKit, bool isPreviewTransform = false)
		{
			if (SegmentKey != null)
			{
				SegmentKey.ShowModellingMatrix(out HPS.MatrixKit originalSelectedModellingMatrixKit);
				_matrixKit = originalSelectedModellingMatrixKit.Multiply(matrixKit);
				SegmentKey.SetModellingMatrix(_matrixKit);

				ResetGeometryData();
				_resetGeometry = true;
			}
		}

		public void CopyAndTransform(HPS.MatrixKit[] matrixKits, bool isPreviewTransform = false)
		{
		}


		public void ApplyTemporaryCopy(HPS.MatrixKit matrixKit)
		{
		}

		public void RemoveTemporaryCopy()
		{
		}

		public void UndoCopy()
		{
		}
	}
}
