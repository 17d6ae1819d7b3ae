using System;
using System.Linq;
using HPS;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;

namespace SpinFire.Graphics.Models.Sectioning
{
    public class SectionPlaneGraphicsModel
    {
        protected const float SizeScaleFactor = 1.1f;

        /// <summary>
        /// Section plane MatrixKit.
        /// </summary>
        private MatrixKit m_MatrixKit;

        /// <summary>
        /// Section plane MatrixKit matrix elements.
        /// </summary>
        private float[] m_matrixElements;

        /// <summary>
        /// Highlighting color.
        /// </summary>
        private RGBAColor m_fillColor;
        /// <summary>
        /// Section plane edges color.
        /// </summary>
        private RGBAColor m_edgeColor;
        /// <summary>
        /// Section plane rectangle color.
        /// </summary>
        private RGBAColor m_rectangleColor;

        /// <summary>
        /// Edges visibility.
        /// </summary>
        private bool m_edgesShown;

        /// <summary>
        /// Highlight responce ruling mode.
        /// </summary>
        private bool m_isHighlighted;

        /// <summary>
        /// Highlighted axis key.
        /// </summary>
        private SegmentKey m_highlightedAxis;

        /// <summary>
        /// The array of include keys for section plane graphics model (one per view).
        /// </summary>
        private IncludeKey[] m_PlaneIncludeKeys;

        /// <summary>
        /// The grip points of the section plane, before the matrix kit transform is applied.
        /// </summary>
        protected Point[] GripPoints { get; set; }

        public IInteractiveSectionPlaneGraphicsModel InteractiveSectionPlaneGraphicsModel { get; set; }

        protected LineKey[] RectangleKeys { get; set; }

        protected RGBAColor RectangleColor { get; set; }

        protected PolygonKey[] PolygonKeys { get; set; }

        protected LineKey[] AxisKeys { get; set; }

        /// <summary>
        /// The rectangle points.
        /// </summary>
        public Point[] RectanglePoints { get; set; }

        private Graphics3DModel m_graphics3DModel;

        public Graphics3DModel Graphics3DModel
        {
            get { return m_graphics3DModel; }
        }

        /// <summary>
        /// Half of the size of the rectangle in the lateral dimension.
        /// </summary>
        public float HalfWidth { get; protected set; }

        /// <summary>
        /// Graphics key for the section plane.
        /// </summary>
        public SegmentKey SegmentKey { get; protected set; }

        /// <summary>
        /// Section plane.
        /// </summary>
        public Plane Plane { get; protected set; }
        /// <summary>
        /// Rows 0, 1 and 2 of the row-major matrix hold the X, Y and Z axes and row 3 holds the
        /// translation; NormalVector and ZAxis read the same row.
        /// </summary>
        public Vector NormalVector { get { return new Vector(m_matrixElements[8], m_matrixElements[9], m_matrixElements[10]); } }
        public Point Origin { get { return new Point(m_matrixElements[12], m_matrixElements[13], m_matrixElements[14]); } }
        public Vector XAxis { get { return new Vector(m_matrixElements[0], m_matrixElements[1], m_matrixElements[2]); } }
        public Vector YAxis { get { return new Vector(m_matrixElements[4], m_matrixElements[5], m_matrixElements[6]); } }
        public Vector ZAxis { get { return new Vector(m_matrixElements[8], m_matrixElements[9], m_matrixElements[10]); } }

        /// <summary>
        /// True if the item itself is enabled.  This enables all views, even if the section plane is not enabled on one of the views.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Rotation and translation matrix for the section plane relative to its original position.
        /// </summary>
        public MatrixKit MatrixKit
        {
            get { return m_MatrixKit; }
            set
            {
                m_MatrixKit = value;
                // The cached elements back NormalVector, Origin and the axis properties, so they
                // must be refreshed every time the matrix changes.
                m_MatrixKit.ShowElements(out m_matrixElements);

                // Every assignment rebuilds the Plane and the modelling matrix, so callers that
                // also call UpdatePlane and RedrawPlane do the same work twice.
                UpdatePlane();
                RedrawPlane();
            }
        }

        /// <summary>
        /// Render section plane. If graphics model is in cross-section or profile view mode, include key will be affected only.
        /// </summary>
        public bool Visible
        {
            get { return m_edgesShown; }
            set
            {
                if (value != m_edgesShown)
                {
                    m_edgesShown = value;

                    SegmentKey.GetVisibilityControl()
                        .SetFaces(m_edgesShown)
                        .SetLines(m_edgesShown)
                        .SetMarkers(m_edgesShown && m_isHighlighted);

                    if (m_edgesShown)
                    {
                        // Cross-section and profile views are skipped here; they get the plane
                        // only through ShowInView.
                        foreach (Graphics3DView view in Graphics3DModel.Graphics3DViews.Where(a => !a.IsCrossSectionOrProfileView))
                        {
                            m_PlaneIncludeKeys[view.Index] = view.SegmentKey.IncludeSegment(SegmentKey);
                        }
                    }
                    else
                    {
                        DeleteKeys();
                    }
                }
            }
        }

        /// <summary>
        /// Tells if section plane is highlighted.
        /// </summary>
        public bool Highlight
        {
            get { return m_isHighlighted; }
            set
            {
                if (value != m_isHighlighted)
                {
                    m_isHighlighted = value;

                    SegmentKey.GetVisibilityControl().SetMarkers(m_edgesShown && m_isHighlighted);

                    if (m_isHighlighted)
                    {
                        SegmentKey.GetMaterialMappingControl()
                            .SetLineColor(m_fillColor)
                            .SetFaceColor(m_fillColor);
                    }
                    else
                    {
                        SegmentKey.GetMaterialMappingControl()
                            .SetLineColor(m_edgeColor)
                            .SetFaceColor(m_rectangleColor);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the bounding box of this section plane
        /// </summary>
        public Point[] BoundingBox
        {
            get
            {
                var boundingBox = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
                BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(MatrixKit.Transform(RectanglePoints), ref boundingBox);

                return boundingBox;
            }
        }

        /// <summary>
        /// Snap tolerance is calculated with respect to scaling for not to miss the correct section plane
        /// by clicking on the axis.
        /// </summary>
        public float SnapTolerance
        {
            // The tolerance scales with the plane size: 3% of the half width, so a half width of
            // 100 gives 3 model units.
            get { return 0.03f * HalfWidth; }
        }


        /// <summary>
        /// Get the rotation and translation matrix which requires for the section
        /// plane to be defined in 3d-scene.
        /// </summary>
        /// <param name="plane"></param>
        /// <returns></returns>
        private static MatrixKit CreateMatrixKit(Plane plane)
        {
            Vector planeNormal = new Vector(plane.a, plane.b, plane.c).Normalize();

            Vector yAxis;

            Vector tmpYAxis = planeNormal.Cross(Vector.XAxis()).Normalize();
            // Crossing with the X axis gives zero when the normal is parallel to X, so the Y axis
            // is used as the fallback reference to build an in-plane direction.
            if (tmpYAxis == Vector.Zero())
            {
                tmpYAxis = planeNormal.Cross(Vector.YAxis()).Normalize();
            }
            // Crossing back with the normal gives a second in-plane axis perpendicular to both, so
            // the rows form an orthonormal basis with the normal as the third row.
            yAxis = tmpYAxis.Cross(planeNormal).Normalize();

            float[] matrix;
            // The first in-plane axis is negated when the normal has a Z component and kept as is
            // otherwise, which changes which way the rectangle's local X and Y face in the view.
            if (!Math3DUtilities.Equal(plane.c, 0))
            {
                matrix = new[]
                {
                    -tmpYAxis.x, -tmpYAxis.y, -tmpYAxis.z, 0,
                    yAxis.x, yAxis.y, yAxis.z, 0,
                    planeNormal.x, planeNormal.y, planeNormal.z, 0,
                    -plane.d * plane.a, -plane.d * plane.b, -plane.d * plane.c, 1
                };
            }
            else
            {
                matrix = new[]
                {
                    yAxis.x, yAxis.y, yAxis.z, 0,
                    tmpYAxis.x, tmpYAxis.y, tmpYAxis.z, 0,
                    planeNormal.x, planeNormal.y, planeNormal.z, 0,
                    -plane.d * plane.a, -plane.d * plane.b, -plane.d * plane.c, 1
                };
            }
            return new MatrixKit(matrix);
        }

        /// <summary>
        /// Returns a copy with the first point appended, so a polyline through the points is drawn
        /// as a closed outline. The input must have at least one point.
        /// </summary>
        private static Point[] CloseRectangle(Point[] oldPoints)
        {
            Point[] newPoints = new Point[oldPoints.Length + 1];
            for (int i = 0; i < oldPoints.Length; i++)
            {
                newPoints[i] = oldPoints[i];
            }

            newPoints[oldPoints.Length] = oldPoints[0];

            return newPoints;
        }

        /// <summary>
        /// Writes only the three rotation rows into the cached elements and keeps the translation
        /// row, so the plane turns in place. The vectors are expected to be unit length and
        /// mutually perpendicular.
        /// </summary>
        private void FindRotationMatricesFromAxes(Vector x, Vector y, Vector z)
        {
            m_matrixElements[0] = x.x;
            m_matrixElements[1] = x.y;
            m_matrixElements[2] = x.z;

            m_matrixElements[4] = y.x;
            m_matrixElements[5] = y.y;
            m_matrixElements[6] = y.z;

            m_matrixElements[8] = z.x;
            m_matrixElements[9] = z.y;
            m_matrixElements[10] = z.z;

            // Assigning through the property pushes the new rotation to the cutting plane and the
            // drawn segment.
            MatrixKit = new MatrixKit(m_matrixElements);
        }

        private void CreateRectanglePoints()
        {
            RectanglePoints = new[] {
                          new Point(HalfWidth, HalfWidth, 0.0f),
                          new Point(-HalfWidth, HalfWidth, 0.0f),
                          new Point(-HalfWidth, -HalfWidth, 0.0f),
                          new Point(HalfWidth, -HalfWidth, 0.0f)
            };

            // The second ring of grips sits 10% beyond the rectangle edge so that they do not
            // overlap the edge-midpoint grips.
            var gripOffset = HalfWidth * SizeScaleFactor;
            // Grip indices are significant: 0 is the center, 1 to 4 are the edge midpoints (right,
            // up, left, down), 5 to 8 are the outer grips in the same order, and 9 to 12 are the
            // corners. DragMode, GetAxisKey and the axis lines all depend on this order.
            GripPoints = new[]
            {
                new Point(0f, 0f, 0f),                      //central grip
                new Point(HalfWidth, 0f, 0f),               //right grip
                new Point(0f, HalfWidth, 0f),               //up grip
                new Point(-HalfWidth, 0f, 0f),              //left grip
                new Point(0f, -HalfWidth, 0f),              //down grip
                new Point(gripOffset, 0f, 0f),              //second right grip
                new Point(0f, gripOffset, 0f),              //second up grip
                new Point(-gripOffset, 0f, 0f),             //second left grip
                new Point(0f, -gripOffset, 0f),             //second down grip
                new Point(HalfWidth, HalfWidth, 0f),        //corner grip
                new Point(-HalfWidth, HalfWidth, 0f),       //corner grip
                new Point(-HalfWidth, -HalfWidth, 0f),      //corner grip
                new Point(HalfWidth, -HalfWidth, 0f)        //corner grip
        
            };
        }

        private void CreateDrawing()
        {
            CreateRectanglePoints();

            RectangleKeys = new LineKey[1];
            SegmentKey segment = SegmentKey.Subsegment();

            segment.GetMaterialMappingControl().SetLineColor(RectangleColor);
            RectangleKeys[0] = segment.InsertLine(CloseRectangle(RectanglePoints));

            PolygonKeys = new PolygonKey[1];
            segment = SegmentKey.Subsegment();
            PolygonKeys[0] = segment.InsertPolygon(RectanglePoints);

            AxisKeys = new LineKey[2];

            //right from center line to extend to GripPoints[3] as it works as grip now.
            SegmentKey rightAxisSegment = SegmentKey.Subsegment();
            rightAxisSegment.GetMaterialMappingControl().SetLineColor(m_edgeColor);
            // The horizontal axis runs from the right grip to the left grip, and the vertical axis
            // from the up grip to the down grip. Resize and GetAxisPoints use the same pairs.
            AxisKeys[0] = rightAxisSegment.InsertLine(GripPoints[1], GripPoints[3]);

            //down from center line to extend to GripPoints[4] as it works as grip now.
            SegmentKey downAxisSegment = SegmentKey.Subsegment();
            downAxisSegment.GetMaterialMappingControl().SetLineColor(m_edgeColor);
            AxisKeys[1] = downAxisSegment.InsertLine(GripPoints[2], GripPoints[4]);

            SegmentKey gripSegment = SegmentKey.Subsegment();
            InteractiveSectionPlaneGraphicsModel?.Initialize(gripSegment, GripPoints, rightAxisSegment, downAxisSegment, m_edgeColor);

            // Pulling the grips forward in depth keeps them drawn over the plane's own faces.
            DepthRangeUtilities.SetZDepth(gripSegment, 0.0032f);

            // The matrix is built only after every subsegment exists, because assigning it sets
            // the modelling matrix on the root segment that holds them.
            MatrixKit = CreateMatrixKit(Plane);
            RedrawPlane();
        }

        public static SectionPlaneGraphicsModel Create(Graphics3DModel graphics3DModel, IInteractiveSectionPlaneGraphicsModel interactiveSectionPlaneGraphicsModel, Plane plane, float halfWidth, RGBAColor color)
        {
            var sectionPlaneGraphicsModel = new SectionPlaneGraphicsModel(plane, halfWidth, graphics3DModel, color)
            {
                InteractiveSectionPlaneGraphicsModel = interactiveSectionPlaneGraphicsModel
            };
            
            sectionPlaneGraphicsModel.CreateDrawing();

            return sectionPlaneGraphicsModel;
        }

        public void ShowInView(Graphics3DView graphics3DView, bool show)
        {
            int viewIndex = graphics3DView.Index;
            // The include key slot is indexed by the view's Index, which must be below
            // MaxNumberOfGraphicsViews. Repeated calls with the same show value do nothing.
            IncludeKey includeKey = m_PlaneIncludeKeys[viewIndex];
            if (includeKey != null && !show)
            {
                includeKey.Delete();
                includeKey.Dispose();
                m_PlaneIncludeKeys[viewIndex] = null;
            }
            else if (includeKey == null && show)
            {
                m_PlaneIncludeKeys[viewIndex] = graphics3DView.SegmentKey.IncludeSegment(SegmentKey);
            }
        }

        public void DeleteKeys()
        {
            for (int i = 0; i < m_PlaneIncludeKeys.Length; i++)
            {
                if (m_PlaneIncludeKeys[i] != null)
                {
                    m_PlaneIncludeKeys[i].Delete();
                    m_PlaneIncludeKeys[i].Dispose();
                    m_PlaneIncludeKeys[i] = null;
                }
            }
        }

        /// <summary>
        /// Without an interactive model every grip reports index 0, so DragMode returns a move and
        /// GetAxisKey returns null.
        /// </summary>
        protected int GripIndex(MarkerKey selectedGrip)
        {
            if (InteractiveSectionPlaneGraphicsModel == null)
            {
                return 0;
            }

            return InteractiveSectionPlaneGraphicsModel.GripIndex(selectedGrip);
        }

        protected LineKey GetAxisKey(MarkerKey selectedGrip)
        {
            var gripIndex = GripIndex(selectedGrip);
            // Grips on the vertical line (up, down) and the horizontal outer grips 5 and 7 map to
            // the horizontal axis line. The right, left and outer vertical grips map to the
            // vertical axis line.
            switch (gripIndex)
            {
                case 2:
                case 4:
                case 5:
                case 7:
                    return AxisKeys[0];
                case 1:
                case 3:
                case 6:
                case 8:
                    return AxisKeys[1];
            }

            return null;
        }

        protected virtual Point[] GetAxisPoints(MarkerKey selectedGrip)
        {
            var axisKey = GetAxisKey(selectedGrip);

            if (axisKey == AxisKeys[0])
            {
                return MatrixKit.Transform(new []{GripPoints[1], GripPoints[3]});
            }
            
            if (axisKey == AxisKeys[1])
            {
                return MatrixKit.Transform(new[] { GripPoints[2], GripPoints[4] });
            }

            return null;
        }

        protected void UpdatePlane()
        {
            Point origin = MatrixKit.Transform(new Point(0, 0, 0));
            // The normal is found by transforming a unit Z point and subtracting the transformed
            // origin, so the translation cancels and only the rotation is kept.
            Vector normal = (MatrixKit.Transform(new Point(0, 0, 1)) - origin).Normalize();
            // The plane equation is n·p + d = 0, so d is the negated dot product of the normal
            // with a point on the plane. For normal (0,0,1) and origin (0,0,5), dOffset is 5 and
            // the plane is (0,0,1,-5).
            float dOffset = normal.x * origin.x + normal.y * origin.y + normal.z * origin.z;

            Plane = new Plane(normal.x, normal.y, normal.z, -dOffset);
        }

        protected virtual void RedrawPlane()
        {
            SegmentKey.SetModellingMatrix(MatrixKit);
        }

        protected virtual float ModelSize()
        {
            Point[] modelExtents = Graphics3DModel.GetModelOrVisibleAxisAlignedBoundingBox(true);

            // Half the diagonal of the bounding box. For a box from (0,0,0) to (2,2,1) the
            // diagonal is 3 and the result is 1.5.
            return (float)((modelExtents[1] - modelExtents[0]).Length() / 2.0);
        }

        public bool OnMouseOver(MarkerKey selectedMarker, Graphics3DView graphics3DView)
        {
            // With no interactive model the hover is always treated as a hit.
            return InteractiveSectionPlaneGraphicsModel?.OnMouseOver(selectedMarker, graphics3DView, Plane) ?? true;
        }

        public void StartDragging(MarkerKey selectedMarker)
        {
            InteractiveSectionPlaneGraphicsModel?.UpdateSelectedGrip(selectedMarker);
        }

        public void OnMouseMove()
        {
            InteractiveSectionPlaneGraphicsModel?.ShowMeasurementPopup(Plane);
        }

        /// <summary>
        /// Offset the section plane by the indicated amount in 3D space, so that
        /// the given offset is relative to the current position and is in model space
        /// before any section plane transforms have been applied.
        /// </summary>
        /// <param name="delta"></param>
        public virtual void MovePlane(Vector delta)
        {
            MovePlane(delta.x, delta.y, delta.z);
        }

        /// <summary>
        /// Offset the section plane by the indicated amount in 3D space, so that
        /// the given offset is relative to the current position and is in model space
        /// before any section plane transforms have been applied.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public virtual void MovePlane(float x, float y, float z)
        {
            MatrixKit translation = new MatrixKit();
            translation.Translate(x, y, z);

            MatrixKit = MatrixKit.Multiply(translation);

            UpdatePlane();
            RedrawPlane();
        }

        /// <summary>
        /// Returns point associated with given marker.
        /// </summary>
        /// <param name="selectedGrip">Marker key.</param>
        /// <returns>Point under key.</returns>
        public Point GetPoint(MarkerKey selectedGrip)
        {
            selectedGrip.ShowPoint(out Point point);
            return MatrixKit.Transform(point);
        }

        /// <summary>
        /// Returns the drag mode for the specified marker. This could be move, rotate, or some other action, depending on the
        /// index of the specified marker.
        /// </summary>
        /// <param name="selectedGrip">Selected marker key.</param>
        /// <returns>Drag mode for the marker.</returns>
        public virtual SpinFire.Graphics.Utilities.SectionPlanes.DragMode DragMode(MarkerKey selectedGrip)
        {
            var gripIndex = GripIndex(selectedGrip);
            // Only the four edge-midpoint grips rotate the plane; the center, the outer ring and
            // the corners move it.
            if (gripIndex < 1 || gripIndex > 4) //if not one of the 4 cardinal rotate direction arrows, drag move
            {
                return SpinFire.Graphics.Utilities.SectionPlanes.DragMode.DragMove;
            }
            return SpinFire.Graphics.Utilities.SectionPlanes.DragMode.DragRotate;
        }

        /// <summary>
        /// Translates the section plane along its normal direction by the given amount.
        /// </summary>
        /// <param name="directedDistance">Positive or negative value, distance to translate along normal to plane.</param>
        public void MoveAlongNormal(float directedDistance)
        {
            Point origin = MatrixKit.Transform(new Point(0, 0, 0));
            // Uses the same normal derivation as UpdatePlane, so positive distances move the plane
            // toward the side its normal points to.
            Vector translation = (MatrixKit.Transform(new Point(0, 0, 1)) - origin).Normalize() * directedDistance;

            MovePlane(translation);
        }

        /// <summary>
        /// Rotates the section plane relative to its center point, around the given 3D axis.
        /// </summary>
        /// <param name="directedAngle"></param>
        /// <param name="axisIndex"></param>
        public void RotateAroundAxis(double directedAngle, int axisIndex)
        {
            Point axisCenter1 = HPS.Point.Origin();

            Point axisCenter2 = axisIndex == 0
                                      ? new Point(1, 0, 0)
                                      : new Point(0, 1, 0);

            axisCenter1 = MatrixKit.Transform(axisCenter1);
            axisCenter2 = MatrixKit.Transform(axisCenter2);

            Vector axis = axisCenter2 - axisCenter1;

            RotatePlane(axis, directedAngle);
        }

        /// <summary>
        /// Rotates the section plane around its center point, using the given 3D vector to define the axis for the rotation.
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="degrees"></param>
        public void RotatePlane(Vector axis, double degrees)
        {
            float[] matrix;
            MatrixKit.ShowElements(out matrix);

            MatrixKit postMultiplyTranslation = new MatrixKit();
            postMultiplyTranslation.Translate(matrix[12], matrix[13], matrix[14]);

            MatrixKit preMultiplyTranslation;
            postMultiplyTranslation.ShowInverse(out preMultiplyTranslation);

            MatrixKit rotation = new MatrixKit();
            rotation = rotation.RotateOffAxis(axis, (float)degrees);

            // The rotation happens about the plane's own origin: the inverse translation moves the
            // origin to the world origin, the rotation is applied there, and the translation puts
            // it back. Changing the order rotates the plane about the world origin instead.
            MatrixKit = MatrixKit.Multiply(preMultiplyTranslation);
            MatrixKit = MatrixKit.Multiply(rotation);
            MatrixKit = MatrixKit.Multiply(postMultiplyTranslation);

            UpdatePlane();
            RedrawPlane();
        }

        /// <summary>
        /// Highlights the axis along the given axis direction.
        /// </summary>
        /// <param name="axisDirection"></param>
        /// <param name="enable"></param>
        public virtual void HighlightAxis(Axis axisDirection, bool enable)
        {
            var desiredHighlightedAxis = axisDirection == Axis.XAxis
                ? AxisKeys[0].Up()
                : AxisKeys[1].Up();

            // Asking to enable the axis that is already highlighted changes nothing. Any other
            // call first restores the previously highlighted axis to its edge color and normal
            // depth.
            if (desiredHighlightedAxis == m_highlightedAxis && enable)
            {
                return;
            }

            if (m_highlightedAxis != null)
            {
                m_highlightedAxis.GetMaterialMappingControl().SetLineColor(m_edgeColor);
                MarkupUtilities.UnsetZDepth(m_highlightedAxis);

                m_highlightedAxis = null;
            }

            if (enable)
            {
                m_highlightedAxis = desiredHighlightedAxis;
                m_highlightedAxis.GetMaterialMappingControl().SetLineColor(m_fillColor);
                DepthRangeUtilities.SetZDepth(m_highlightedAxis, 0.0032f);
            }
        }

        public virtual void Flip()
        {
            // Negating X and Z while rebuilding Y as Z cross X keeps the frame right-handed. Y is
            // unchanged, the normal reverses, and the origin stays fixed.
            Vector perpAxis = XAxis * -1;
            Vector planeAxis = ZAxis * -1;
            Point originPoint = Origin;

            Vector projectedAxis = planeAxis.Cross(perpAxis).Normalize();
            MatrixKit = new MatrixKit(new[]
            {
                                           perpAxis.x, perpAxis.y, perpAxis.z, 0,
                                           projectedAxis.x, projectedAxis.y, projectedAxis.z, 0,
                                           planeAxis.x, planeAxis.y, planeAxis.z, 0,
                                           originPoint.x, originPoint.y, originPoint.z, 1
                                       });
        }

        /// <summary>
        /// Sets the section plane, given an HPS.Plane object.
        /// </summary>
        /// <param name="plane"></param>
        public void SetPlane(Plane plane)
        {
            Plane = plane;

            MatrixKit = CreateMatrixKit(plane);
            RedrawPlane();
        }

        /// <summary>
        /// Apply the specified transform to this section plane.
        /// </summary>
        /// <param name="matrixKit"></param>
        public void Transform(MatrixKit matrixKit)
        {
            MatrixKit = MatrixKit.Multiply(matrixKit);

            UpdatePlane();
            RedrawPlane();
        }

        /// <summary>
        /// Moves the section plane so that it is centered on the specified point, without changing its
        /// normal direction or orientation.
        /// </summary>
        /// <param name="newCenter"></param>
        public void MoveTo(Point newCenter)
        {
            float[] matrix;
            MatrixKit.ShowElements(out matrix);

            Point originalCenter = new Point(matrix[12], matrix[13], matrix[14]);
            Vector delta = newCenter - originalCenter;

            MovePlane(delta);
        }

        /// <summary>
        /// Sets the X axis of the section plane.
        /// </summary>
        /// <param name="xAxis"></param>
        public void SetXAxis(Vector xAxis)
        {
            if (xAxis == Vector.Zero())
            {
                return;
            }

            // Normalize is called without using its return value, so this relies on it normalizing
            // the vector in place.
            xAxis.Normalize();
            Vector zAxis = ZAxis;
            Vector yAxis = zAxis.Cross(xAxis).Normalize();
            // A zero cross product means the new X is parallel to the normal; the current Y is
            // used instead so the basis can still be formed.
            if (yAxis == Vector.Zero())
            {
                yAxis = this.YAxis;
            }

            // Z is recomputed from X and Y so that the three axes stay mutually perpendicular even
            // when the new X did not lie in the plane.
            zAxis = xAxis.Cross(yAxis).Normalize();

            FindRotationMatricesFromAxes(xAxis, yAxis, zAxis);
        }

        /// <summary>
        /// Sets the Y axis direction for the section plane.
        /// </summary>
        /// <param name="yAxis"></param>
        public void SetYAxis(Vector yAxis)
        {
            if (yAxis == Vector.Zero())
            {
                return;
            }

            yAxis.Normalize();
            Vector zAxis = ZAxis;
            Vector xAxis = yAxis.Cross(zAxis).Normalize();
            // A zero result means the new Y is parallel to the current normal; the existing X is
            // used instead and Z is rebuilt from it.
            if (xAxis == Vector.Zero())
            {
                xAxis = XAxis;
                zAxis = xAxis.Cross(yAxis).Normalize();
            }
            zAxis = xAxis.Cross(yAxis).Normalize();

            FindRotationMatricesFromAxes(xAxis, yAxis, zAxis);
        }

        /// <summary>
        /// Sets the Z axis direction for the section plane.
        /// </summary>
        /// <param name="zAxis"></param>
        public void SetZAxis(Vector zAxis)
        {
            if (zAxis == Vector.Zero())
            {
                return;
            }

            zAxis.Normalize();
            Vector xAxis = XAxis;
            Vector yAxis = zAxis.Cross(xAxis).Normalize();
            // When the new normal is parallel to the current X, the current Y is used instead, and
            // X is then rebuilt perpendicular to both.
            if (yAxis == Vector.Zero())
            {
                yAxis = YAxis;
            }

            xAxis = yAxis.Cross(zAxis).Normalize();

            FindRotationMatricesFromAxes(xAxis, yAxis, zAxis);
        }

        public virtual Vector GetAxis(MarkerKey selectedGrip)
        {
            // If the grip maps to neither axis line, the plane normal is returned instead.
            var points = GetAxisPoints(selectedGrip);
            if (points != null)
            {
                return points[1] - points[0];
            }

            return NormalVector;
        }

        public void EnableSelectability()
        {
            SegmentKey.GetSelectabilityControl()
                .SetEverything(Selectability.Value.On)
                .SetLines(Selectability.Value.Off)
                .SetMarkers(m_isHighlighted ? Selectability.Value.ForcedOn : Selectability.Value.Off);
        }

        public void DisableSelectability()
        {
            SegmentKey.GetSelectabilityControl()
                .SetEverything(Selectability.Value.Off);
        }

        public void DisposeDisplayedObjects()
        {
            foreach (LineKey key in RectangleKeys)
            {
                key.Delete();
                key.Dispose();
            }

            foreach (LineKey key in AxisKeys)
            {
                key.Delete();
                key.Dispose();
            }

            foreach (PolygonKey key in PolygonKeys)
            {
                key.Delete();
                key.Dispose();
            }

            InteractiveSectionPlaneGraphicsModel?.CleanGrips();
        }

        /// <summary>
        /// The drawn keys and the per-view include keys are removed before the root segment itself
        /// is deleted.
        /// </summary>
        public void Dispose()
        {
            DisposeDisplayedObjects();
            DeleteKeys();
            SegmentKey.Delete();
        }

        public virtual void Resize()
        {
            // The rectangle is sized to the current model, 10% beyond half its diagonal, and every
            // drawn key and grip is edited in place rather than recreated.
            HalfWidth = ModelSize() * SizeScaleFactor;

            CreateRectanglePoints();
            // Replacing from index 0 with an array of the same length overwrites every point of
            // the closed outline, polygon and axis lines.
            RectangleKeys[0].EditPointsByReplacement(0, CloseRectangle(RectanglePoints));
            PolygonKeys[0].EditPointsByReplacement(0, RectanglePoints);

            AxisKeys[0].EditPointsByReplacement(0, new[] {GripPoints[1], GripPoints[3]});
            AxisKeys[1].EditPointsByReplacement(0, new[] {GripPoints[2], GripPoints[4]});

            for (int i = 0; i < GripPoints.Length; i++)
            {
                InteractiveSectionPlaneGraphicsModel?.UpdateGripPoint(GripPoints[i], i);
            }
        }

        protected SectionPlaneGraphicsModel(Plane plane, float halfWidth, Graphics3DModel graphics3DModel, RGBAColor color)
        {
            Plane = plane;
            // The scale factor is applied to the caller's half width here, so the caller's value
            // is not the rectangle's final size.
            HalfWidth = halfWidth * SizeScaleFactor;
            RectangleColor = color;
            IsEnabled = false;
            m_graphics3DModel = graphics3DModel;

            m_rectangleColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.MarkupLineColor, 0.25f);
            m_edgeColor = new RGBAColor(new RGBAColor(0.4f, 0.4f, 0.4f));
            m_fillColor = ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.HighlightColorOption, 0.25f);
            m_edgesShown = false;
            m_isHighlighted = false;
            m_highlightedAxis = null;
            
            // One include slot is kept for each possible view; a null slot means the plane is not
            // shown in that view.
            m_PlaneIncludeKeys = new IncludeKey[Graphics3DModel.MaxNumberOfGraphicsViews];

            SegmentKey = Database.CreateRootSegment();
            // Excluding the segment from bounding keeps the plane out of the model's extents,
            // which ModelSize uses to size the plane.
            SegmentKey.GetBoundingControl().SetExclusion(true);
            SegmentKey.GetVisibilityControl()
                .SetFaces(m_edgesShown)
                .SetLines(m_edgesShown)
                .SetEdges(false)
                .SetMarkers(false)
                .SetCuttingSections(false);

            DisableSelectability();
            SegmentKey.GetMaterialMappingControl()
                .SetLineColor(m_edgeColor)
                .SetFaceColor(m_rectangleColor);
            SegmentKey.SetUserData(new IntPtr(0), SpinFire.Graphics.Utilities.SectionPlanes.SectionPlaneSignature);
            // Face displacement together with turning off back-face culling keeps the
            // semi-transparent fill visible from both sides without clashing with coincident
            // geometry.
            SegmentKey.GetDrawingAttributeControl().SetFaceDisplacement(true);
            SegmentKey.GetCullingControl().SetBackFace(false);
        }
    }
}
