using HPS;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Extensions;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using System;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Sectioning
{
  /// <summary> Stores the model for graphics of offset section tool. </summary>
  public class OffsetSectionGraphicsModel : SectionPlaneGraphicsModel
  {
    #region OffsetPoints

    private List<Point> _offsetPoints;

    /// <summary> Points to define the section tool, by combining two adjacent points with 
    /// the arbitrary view vector we can collect the planes on which the section surface is constructed </summary>
    public List<Point> OffsetPoints
    {
      get { return _offsetPoints; }
      private set { _offsetPoints = value; }
    }

    #endregion

    #region OffsetViewVector

    private Vector _offsetViewVector;
    /// <summary> View vector used to construct the plane that goes through the two specified points </summary>
    public Vector OffsetViewVector
    {
      get { return _offsetViewVector; }
      private set { _offsetViewVector = value; }
    }

    #endregion

    #region OffsetPlanes

    private List<Plane[]> _offsetPlanes;
    /// <summary> List of plane sets, required as offset section can contain both a convex and concave point,
    /// concave points need to split the set to ensure correctly defined polygons (projected polyline) </summary>
    public List<Plane[]> OffsetPlanes
    {
      get { return _offsetPlanes; }
      private set { _offsetPlanes = value; }
    }

    #endregion

    #region Direction

    private Vector _direction;
    /// <summary> Normal to plane defined by the two offset points and view vector </summary>
    public Vector Direction
    {
      get { return _direction; }
      private set { _direction = value; }
    }

    #endregion

    private void CalculateOffsetPlanes()
    {
      // The points are copied to an array, so at least one point is required; with a single point
      // the loop adds nothing and OffsetPlanes ends up empty.
      Point[] offsetPoints = OffsetPoints.ToArray();
      Vector offsetViewVec = OffsetViewVector;

      List<Plane> planes = new List<Plane>();

      OffsetPlanes.Clear();

      Point prevPoint = offsetPoints[0];
      // A zero previous direction gives a zero cross product on the first segment, so the first
      // plane never starts a new set.
      Vector prevDir = Vector.Zero();

      for (int i = 1; i < offsetPoints.Length; i++)
      {
        Point point = offsetPoints[i];
        Point midPoint = Point.Midpoint(prevPoint, point);
        Vector dir = point - prevPoint;

        // Each plane contains its segment and the view vector, so its normal is perpendicular to
        // both; a segment parallel to the view vector yields a zero normal.
        Vector planeDir = dir.Cross(offsetViewVec).Normalize();
        Plane plane = new Plane(midPoint, planeDir);
        Vector vectorCross = prevDir.Cross(dir);

        // Adding a new concave point, we close off the current array of plane, adding to the plane array of arrays.
        if (vectorCross.Dot(offsetViewVec) > 0 && planes.Count > 0)
        {
          // We make sure there is a plane in the plane array before returning it to the models offset plane array of arrays (to prevent a null pointer exception).
          OffsetPlanes.Add(planes.ToArray());
          // The array was already copied, so clearing the list does not affect the set just added.
          planes.Clear();
        }

        // Add the new plane to the plane array.
        planes.Add(plane);

        // Applying points and dir for next loop
        prevPoint = point;
        prevDir = dir;
      }

      // Flushes the last open set; for two points this is the only set, holding one plane.
      if (planes.Count > 0)
      {
        OffsetPlanes.Add(planes.ToArray());
        planes.Clear();
      }
    }

    private void GetGraphics()
    {
      // Outline and grips use their own copies of the points, so later edits to OffsetPoints do
      // not change them.
      RectanglePoints = OffsetPoints.ToArray();
      GripPoints = OffsetPoints.ToArray();

      // draw 
      SegmentKey polyLineSegment = SegmentKey.Subsegment();
      polyLineSegment.GetMaterialMappingControl().SetLineColor(RectangleColor);
      polyLineSegment.GetLineAttributeControl().SetWeight(2f);

      int cTotal = OffsetPoints.Count;
      Point[] upperPoints = OffsetPoints.ToArray();
      Point[] lowerPoints = OffsetPoints.ToArray();
      // The outline extends HalfWidth along the view vector on each side of the path; for example,
      // HalfWidth 5 puts the upper line 5 units above each point and the lower line 5 units below.
      Vector modelMidPlaneVec = HalfWidth * OffsetViewVector;

      for (int i = 0; i < cTotal; i++)
        upperPoints[i] += modelMidPlaneVec;
      RectangleKeys = new LineKey[2];
      RectangleKeys[0] = polyLineSegment.InsertLine(upperPoints);

      for (int i = 0; i < cTotal; i++)
        lowerPoints[i] -= modelMidPlaneVec;

      RectangleKeys[1] = polyLineSegment.InsertLine(lowerPoints);

      // Axis
      SegmentKey axisSegment = SegmentKey.Subsegment();
      // One axis line per point joins its upper and lower copies; RedrawPlane relies on there
      // being exactly OffsetPoints.Count of these.
      AxisKeys = new LineKey[cTotal];
      for (int i = 0; i < cTotal; i++)
      {
        AxisKeys[i] = axisSegment.InsertLine(upperPoints[i], lowerPoints[i]);
      }

      SegmentKey polygonSegment = SegmentKey.Subsegment();
      SegmentKey polygonSegmentKeyZBehind = SegmentKey.Subsegment();

      RGBAColor polygonColor = SpinFire.Graphics.Utilities.ColorUtilities.RGBA.Gray;

      // Polygon
      DepthRangeUtilities.SetZDepth(polygonSegmentKeyZBehind, 0.0032f);

      // One quad per segment, so n points give n - 1 polygons and grips; RedrawPlane indexes
      // PolygonKeys with the same count.
      int cQuad = cTotal - 1;
      PolygonKeys = new PolygonKey[cQuad];

      Point[] polygonCenterPoints = new Point[cQuad];
      Vector[] polygonFacingVectors = new Vector[cQuad];

      for (int i = 0; i < cQuad; i++)
      {
        // Points are ordered upper i, upper i+1, lower i+1, lower i so the quad goes around its
        // edge instead of crossing itself.
        Point p1 = upperPoints[i], p2 = upperPoints[i + 1], p4 = lowerPoints[i + 1], p3 = lowerPoints[i];
        PolygonKeys[i] = polygonSegment.InsertPolygon(new Point[] { p1, p2, p4, p3 });
        // The midpoint of opposite corners is the quad's centre, used as that segment's grip
        // position.
        polygonCenterPoints[i] = Point.Midpoint(p1, p4);
        // The facing normal follows the winding order, so reversing the points flips every grip's
        // facing vector.
        polygonFacingVectors[i] = ((p1 - p2).Cross(p2 - p4)).Normalize();
      }

      if (InteractiveSectionPlaneGraphicsModel != null)
      {
        InteractiveSectionPlaneGraphicsModel.Initialize(polygonSegmentKeyZBehind, polygonCenterPoints, polygonFacingVectors);
      }

      // Resets the tool's transform, because the geometry above is already built at the final
      // point positions.
      MatrixKit = MatrixKit.GetDefault();
    }

    /// <summary> Re-draw graphics to represent abstract plane.
    /// Rebuilds the vertex buffers according to the new sizes and positions of the plane and its handles.
    /// Called when plane is updated/dragged. </summary>
    protected override void RedrawPlane()
    {
      // Edits the keys made by GetGraphics in place, so the point count must not have changed
      // since they were built.
      Vector modelMidPlaneVec = HalfWidth * OffsetViewVector;
      int cTotal = OffsetPoints.Count;
      Point[] upperPoints = OffsetPoints.ToArray();
      Point[] lowerPoints = OffsetPoints.ToArray();

      for (int i = 0; i < cTotal; i++)
        upperPoints[i] += modelMidPlaneVec;
      RectangleKeys[0].EditPointsByReplacement(0, upperPoints);

      for (int i = 0; i < cTotal; i++)
        lowerPoints[i] -= modelMidPlaneVec;
      RectangleKeys[1].EditPointsByReplacement(0, lowerPoints);

      for (int i = 0; i < cTotal; i++)
      {
        AxisKeys[i].EditPointsByReplacement(0, new[] { upperPoints[i], lowerPoints[i] });
      }

      // Polygon
      int cQuad = cTotal - 1;

      for (int i = 0; i < cQuad; i++)
      {
        Point p1 = upperPoints[i], p2 = upperPoints[i + 1], p4 = lowerPoints[i + 1], p3 = lowerPoints[i];
        PolygonKeys[i].EditPointsByReplacement(0, new[] { p1, p2, p4, p3 });

        if (InteractiveSectionPlaneGraphicsModel != null)
        {
          // Grip i follows the centre of quad i, matching the centres passed to Initialize.
          InteractiveSectionPlaneGraphicsModel.UpdateGripPoint(Point.Midpoint(p1, p4), i);
        }
      }
    }

    /// <summary> Returns points that represent the axis of the plane where the
    /// the first point is on the upper half and the second point is on the lower half. </summary>
    /// <param name="selectedGrip"> Selected Grip </param>
    /// <returns> Array containing two points representing the axis of the plane. </returns>
    protected override Point[] GetAxisPoints(MarkerKey selectedGrip)
    {
      return new[] { OffsetPoints[0] + OffsetViewVector, OffsetPoints[0] - OffsetViewVector };
    }

    /// <summary> Gets an appropriate size for the graphisc related to selected plane. </summary>
    /// <returns> Returns an appropriate size for the model </returns>
    protected override float ModelSize()
    {
      float size;
      SpinFire.Graphics.Utilities.BoundingBoxUtilities.MidPlane(this.Graphics3DModel.ModelAxisAlignedBoundingBox, OffsetViewVector, out size);
      return size;
    }

    /// <summary> Gets the axis direction of the <c> selectedGrip </c>, perpendicular to the grip's segment and the view vector. </summary>
    /// <param name="selectedGrip"> The <see cref="MarkerKey">Grip</see> the axis will be calculated from. </param>
    /// <returns> The axis direction based on <paramref name="selectedGrip" /></returns>
    public override Vector GetAxis(MarkerKey selectedGrip)
    {
      int i = GripIndex(selectedGrip);
      // Grip i belongs to segment i to i+1, so a grip on the last point would index past the list.
      // The result is not normalized.
      return (OffsetPoints[i] - OffsetPoints[i + 1]).Cross(OffsetViewVector);
    }

    /// <summary> Gets the <See cref="SpinFire.Graphics.Utilities.SectionPlanes.DragMode"> drag mode </See> for the section plane. </summary>
    /// <param name="selectedGrip"> Unused value. </param>
    /// <returns> The drag mode for resizing the plane. </returns>
    public override SpinFire.Graphics.Utilities.SectionPlanes.DragMode DragMode(MarkerKey selectedGrip)
    {
      return SpinFire.Graphics.Utilities.SectionPlanes.DragMode.DragMove;
    }

    /// <summary> Resizes the section plane, required after offset points are placed on the section tool. </summary>
    public override void Resize()
    {
      HalfWidth = ModelSize() * SizeScaleFactor;
      RedrawPlane();
    }

    /// <summary> Moves all offset points with the same delta value. </summary>
    /// <param name="delta"> Change in position </param>
    public override void MovePlane(Vector delta)
    {
      // Without a selected grip the whole path moves. With a grip, or with no interactive model,
      // only the two end points of the grip's segment move, which shifts that segment sideways.
      if (InteractiveSectionPlaneGraphicsModel != null && !InteractiveSectionPlaneGraphicsModel.IsGripSelected())
      {
        for (int i = 0; i < this.OffsetPoints.Count; i++)
        {
          OffsetPoints[i] += delta;
        }
      }
      else
      {
        int gripIndex = GripIndex(null);
        OffsetPoints[gripIndex] += delta;
        OffsetPoints[gripIndex + 1] += delta;
      }
      // Planes are rebuilt before the redraw so the cut and the outline stay in step.
      CalculateOffsetPlanes();
      RedrawPlane();
    }

    /// <summary> Highlights an axis, not implemented. </summary>
    /// <param name="axisDirection"> The axis direction to highlight </param>
    /// <param name="enable"> Enable highlight </param>
    public override void HighlightAxis(Axis axisDirection, bool enable)
    {
    }

    /// <summary> Flips the section tool in its current orientation. </summary>
    public override void Flip()
    {
      // Reversing the order flips every segment direction and so every plane normal, which cuts
      // away the other side; the grips are reversed to keep their indices matched to the segments.
      OffsetPoints.Reverse();

      if (InteractiveSectionPlaneGraphicsModel != null)
      {
        InteractiveSectionPlaneGraphicsModel.ReverseGrips();
      }

      CalculateOffsetPlanes();
    }

    /// <summary> Updates the points that construct the section tool and its direction. </summary>
    /// <param name="points"> New Points to set </param>
    /// <param name="viewDir"> New View Direction to set</param>
    public void SetPointsAndDirection(List<Point> points, Vector viewDir)
    {
      OffsetPoints = points;
      OffsetViewVector = viewDir;

      // Needs at least two points. Direction comes only from the first segment.
      Vector direction = points[1] - points[0];
      direction = direction.Cross(viewDir);
      Direction = direction.Normalize();

      CalculateOffsetPlanes();
      // The old graphics are disposed and rebuilt because the number of points can change, which
      // changes the number of lines and polygons.
      DisposeDisplayedObjects();

      GetGraphics();
    }

    /// <summary> Create a new OffsetSectionGraphicsModel </summary>
    /// <param name="graphics3DModel"> The model containing all graphical elements </param>
    /// <param name="interactiveSectionPlaneGraphicsModel"> The interactive model for the offset section tool </param>
    /// <param name="points"> A list of two points used to create the offset section tool </param>
    /// <param name="viewDir"> The viewvector for the graphics </param>
    /// <returns> A <see cref="SpinFire.Graphics.Models.Sectioning.OffsetSectionGraphicsModel">OffsetSectionGraphicsModel</see> </returns>
    public static OffsetSectionGraphicsModel Create(Graphics3DModel graphics3DModel, IInteractiveSectionPlaneGraphicsModel interactiveSectionPlaneGraphicsModel, List<Point> points, Vector viewDir)
    {
      Point modelMidPlaneCenterPoint = Point.Midpoint(points[1], points[0]);
      Vector direction = (points[1] - points[0]);
      Vector pDir = direction.Cross(viewDir).Normalize();

      // Only the first segment defines the base plane; the remaining segments take part through
      // OffsetPlanes.
      Plane plane = new Plane(modelMidPlaneCenterPoint, pDir);
      RGBAColor color = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.MarkupLineColor);
      float modelSize;
      SpinFire.Graphics.Utilities.BoundingBoxUtilities.MidPlane(graphics3DModel.ModelAxisAlignedBoundingBox, viewDir, out modelSize);
      OffsetSectionGraphicsModel planeGraphics3DModel = new OffsetSectionGraphicsModel(plane, points, viewDir, modelSize, graphics3DModel, color)
      {
        InteractiveSectionPlaneGraphicsModel = interactiveSectionPlaneGraphicsModel
      };
      // Graphics are built after the object initializer so InteractiveSectionPlaneGraphicsModel is
      // set when GetGraphics reaches it.
      planeGraphics3DModel.GetGraphics();

      return planeGraphics3DModel;
    }

    private OffsetSectionGraphicsModel(Plane sectionPlane, List<Point> modelPoints, Vector modelViewDir, float modelSize, Graphics3DModel graphics3DModel,
      RGBAColor rectangleColor)
      : base(sectionPlane, modelSize, graphics3DModel, rectangleColor)
    {
      Point modelMidPlaneCenterPoint = Point.Midpoint(modelPoints[0], modelPoints[1]);
      Vector direction = (modelPoints[1] - modelPoints[0]);
      direction = direction.Cross(modelViewDir);
      Direction = direction.Normalize();
      Plane = new Plane(modelMidPlaneCenterPoint, Direction);

      OffsetPoints = modelPoints;
      OffsetViewVector = modelViewDir;
      // The list must exist before CalculateOffsetPlanes, which clears it and adds to it.
      OffsetPlanes = new List<Plane[]>();
      CalculateOffsetPlanes();
    }
  }
}
