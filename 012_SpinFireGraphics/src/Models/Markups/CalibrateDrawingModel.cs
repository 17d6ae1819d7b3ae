/*
 * Stores two picked points, measures the distance between them, notifies subscribers and draws a
 * line between the points in the 2D view. UpdatePoints is the entry point: it sets both points,
 * computes CalculatedDistance through the shared 3D geometry helper, raises PointsSelected and
 * then calls AddLine. AddLine builds a line in the 2D view's segment and refreshes the view.
 * DisposeLine removes the current line and refreshes again.
 */
namespace SpinFire.Graphics.Models.Markups;

using LinearAlgebra.Primitives;
using System;
using Graphics;
using SpinFire.Visualize.Utilities;
using Utilities;

public class CalibrateDrawingModel
{
   #region  Fields
   private readonly Graphics2DModel _graphicsModel;
   private LineModel _lineModel;
   private EventHandler<EventArgs> _pointsSelected;
   private Point3D _firstPoint;
   private Point3D _secondPoint;
   private double _calculatedDistance;
   private bool _isOperatorActive;
   #endregion

   #region Properties

   public event EventHandler<EventArgs> PointsSelected
   {
      add => _pointsSelected += value;
      remove => _pointsSelected -= value;
   }

   public Point3D FirstPoint
   {
      get => _firstPoint;
      set => _firstPoint = value;
   }

   public Point3D SecondPoint
   {
      get => _secondPoint;
      set => _secondPoint = value;
   }

   public double CalculatedDistance
   {
      get => _calculatedDistance;
      set => _calculatedDistance = value;
   }

   public bool IsOperatorActive
   {
      get => _isOperatorActive;
      set => _isOperatorActive = value;
   }
   #endregion

   #region Methods

   public void OnPointsSelected()
   {
      _pointsSelected?.Invoke(this, EventArgs.Empty);
   }

   public void UpdatePoints(Point3D firstPoint, Point3D secondPoint)
   {
      FirstPoint = firstPoint;
      SecondPoint = secondPoint;
      // The distance comes from the two points converted to HPS points, with no component passed
      // and the out result discarded.
      CalculatedDistance = Math3DUtilities.CalculateEdgeLengthFromComponent(null, new[] { firstPoint.ToHpsPoint(), secondPoint.ToHpsPoint() }, false, out var _);
      // Handlers run after CalculatedDistance is assigned, so they read the new distance, but
      // before the line is drawn.
      OnPointsSelected();

      AddLine();
   }

   public void AddLine()
   {
      var segmentKey = _graphicsModel.Graphics2DView.SegmentKey;
      // Each call builds a new selectable line model in the segment of the view that is current at
      // that moment.
      _lineModel = new LineModel(segmentKey, true, HPS.Selectability.Value.On);
      _lineModel.DrawLine(FirstPoint.ToHpsPoint(), SecondPoint.ToHpsPoint());
      _graphicsModel.Graphics2DView.Update();
   }

   public void DisposeLine()
   {
      if (_lineModel != null)
      {
         _lineModel.Dispose();
         _lineModel = null;
      }
      // The view is null-checked here but not in AddLine, so DisposeLine can run after the view is
      // gone; a second call finds _lineModel null and only refreshes.
      _graphicsModel.Graphics2DView?.Update();
   }

   #endregion

   #region Constructors

   public CalibrateDrawingModel(GraphicsModel graphicsModel)
   {
      // The explicit cast throws InvalidCastException when the supplied model is not a
      // Graphics2DModel.
      _graphicsModel = (Graphics2DModel)graphicsModel;
   }

   #endregion
}
