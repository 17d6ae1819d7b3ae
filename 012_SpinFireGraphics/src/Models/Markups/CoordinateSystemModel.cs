/*
 * Models a coordinate system as an origin plus three axis vectors held in fields and persisted as
 * a 16-element modelling matrix in its data object, draws it as a triad in graphics views, and
 * converts points and vectors between global and local frames. Pick handlers move the origin
 * and/or redirect the axis selected by ChangingAxis; Orthonormalize turns the other two axes along
 * with it so the frame stays rigid. Field changes call Cache.Invalidate, and the cache
 * subscription forwards each notification as a Unit on Change. UpdateModellingMatrix copies the
 * fields back into the data and into every per-view segment, so edited fields reach the scene only
 * after it runs. Activate makes this the group's single active system and deactivates whichever
 * one was active before.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using HPS;
using Caliburn.Micro;
using Point = HPS.Point;
using Vector = HPS.Vector;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public partial class CoordinateSystemModel : MarkupModel, IPickVertexTarget, IPickPointAndNormalTarget, IPickVertexAndNormalOnSurfaceTarget, IPickCoordinateSystemAxisTarget, IPick2VerticesTarget, IPick3VerticesTarget, IPickNormalOnSurfaceTarget, IPickEdgeTarget, IOrigin, IOrientation
    {
        #region FIELDS
        /// <summary>
        /// Persisted matrix in the layout GetModellingMatrixElements produces: X axis at elements
        /// 0–2, Y at 4–6, Z at 8–10, origin at 12–14.
        /// </summary>
        private readonly CoordinateSystemData _data;
        /// <summary>
        /// One root segment per view added by IncludeToView; each carries the modelling matrix.
        /// DeleteGraphicsModels sets it to null, so methods that iterate it must not run after
        /// deletion.
        /// </summary>
        private System.Collections.Generic.List<SegmentKey> _segmentKeys;
        /// <summary>
        /// Per view, the segment nested under that view's matrix segment; it carries only the triad
        /// scale and includes the triad's markup segment, giving the chain view markups → matrix →
        /// scale → triad.
        /// </summary>
        private System.Collections.Generic.Dictionary<GraphicsView, SegmentKey> _vectorSegmentKeysByGraphicsViews;
        /// <summary>
        /// The dot-product projections in the GetRelative and Transform methods invert GetGlobal*
        /// only while _x, _y and _z are unit length and mutually perpendicular.
        /// </summary>
        private Point _origin;
        private Vector _x;
        private Vector _y;
        private Vector _z;
        /// <summary>
        /// Midpoint of the last picked edge; ChangeOriginAfterSelectedPoint moves the origin here.
        /// </summary>
        private Point _pickedPoint;
        /// <summary>
        /// Set by point-and-normal picks and cleared by edge picks; while set,
        /// ChangeOriginAfterSelectedPoint leaves the origin alone.
        /// </summary>
        private bool _transformationOrRotationChanged;
        private readonly ObservableCache _cache;
        private readonly Subject<System.Reactive.Unit> _subject;
        private readonly CoordinateSystemsModel _coordinateSystemsModel;
        #endregion

        #region CONSTRUCTORS/FINALIZERS
        protected CoordinateSystemModel(MarkupType markupType, CoordinateSystemsModel coordinateSystemsModel, CoordinateSystemData coordinateSystemData) : base(markupType, coordinateSystemsModel, coordinateSystemData, Coordinate.Space.World)
        {
            _subject = new Subject<System.Reactive.Unit>();
            _cache = new ObservableCache();

            // Subscribers of Change get a plain signal for every cache notification, with no
            // payload describing what changed.
            Cache.Subscribe(() =>
            {
                _subject.OnNext(System.Reactive.Unit.Default);
            });

            _data = coordinateSystemData;
            _coordinateSystemsModel = coordinateSystemsModel;

            // Reads the matrix from _data, so it must come after _data is assigned.
            SetValuesFromModellingMatrixElements();
            // New systems start inactive; Activate is the only path that sets IsActive to true.
            IsActive = false;
            // Until ChangingAxis is changed, axis picks redirect the X axis.
            ChangingAxis = Axis.XAxis;

            _segmentKeys = new System.Collections.Generic.List<SegmentKey>();
            _vectorSegmentKeysByGraphicsViews = new System.Collections.Generic.Dictionary<GraphicsView, SegmentKey>();
        }

        public CoordinateSystemModel(CoordinateSystemFactory coordinateSystemFactory) : this(MarkupType.CoordinateSystem, coordinateSystemFactory.CoordinateSystemsModel, coordinateSystemFactory.CoordinateSystemData)
        {
        }
        #endregion

        #region PROPERTIES
        public Guid GUID
        {
            get { return _data.GUID; }
        }

        public ObservableCache Cache
        {
            get { return _cache; }
        }

        public IObservable<System.Reactive.Unit> Change
        {
            get { return _subject; }
        }

        public CoordinateSystemsModel MarkupGroupModel
        {
            get { return _coordinateSystemsModel; }
        }

        public Point Origin
        {
            get { return _origin; }
        }

        public float OriginX
        {
            get { return _origin.x; }
            set
            {
                _origin.x = value;
                Cache.Invalidate();
            }
        }

        public float OriginY
        {
            get { return _origin.y; }
            set
            {
                _origin.y = value;
                Cache.Invalidate();
            }
        }

        public float OriginZ
        {
            get { return _origin.z; }
            set
            {
                _origin.z = value;
                Cache.Invalidate();
            }
        }

        public float XAxisX { get { return _x.x; } }
        public float XAxisY { get { return _x.y; } }
        public float XAxisZ { get { return _x.z; } }

        public float YAxisX { get { return _y.x; } }
        public float YAxisY { get { return _y.y; } }
        public float YAxisZ { get { return _y.z; } }

        public float ZAxisX { get { return _z.x; } }
        public float ZAxisY { get { return _z.y; } }
        public float ZAxisZ { get { return _z.z; } }

        public bool IsActive { get; private set; }

        /// <summary>
        /// True when any axis component is neither about 0 nor about ±1, i.e. some axis is not
        /// aligned with a global axis. X=(1,0,0) counts as aligned; X=(0.707,0.707,0) does not.
        /// Swapping global axes, such as X=(0,1,0), also counts as not rotated.
        /// </summary>
        public bool IsRotated
        {
            get
            {
                return IsOblique(XAxisX) || IsOblique(XAxisY) || IsOblique(XAxisZ)
                    || IsOblique(YAxisX) || IsOblique(YAxisY) || IsOblique(YAxisZ)
                    || IsOblique(ZAxisX) || IsOblique(ZAxisY) || IsOblique(ZAxisZ);
            }
        }

        public Axis ChangingAxis { get; set; }

        public virtual string DisplayName
        {
            get { return Name; }
        }

        public ICoordinateSystemItemViewModel CoordinateSystemItemViewModel { get; set; }

        public bool IsTransformPick { get; set; }
        #endregion

        #region METHODS

        /// <summary>
        /// Copies the active system's matrix, so the new system starts coinciding with it; with no
        /// active system the data object keeps its own default matrix.
        /// </summary>
        public static CoordinateSystemModel Create(CoordinateSystemsModel coordinateSystemsModel, string name = null)
        {
            var coordinateSystemData = new CoordinateSystemData { Name = name };

            if (coordinateSystemsModel.ActiveCoordinateSystem != null)
            {
                coordinateSystemData.ModellingMatrixElements = coordinateSystemsModel.ActiveCoordinateSystem.GetModellingMatrixElements();
            }

            return CoordinateSystemFactory.Create(coordinateSystemsModel, coordinateSystemData);
        }

        public override void AddToGraphicsModel(GraphicsModel graphicsModel)
        {
            graphicsModel.MarkupsModel.CoordinateSystemsModel.AddMarkupModel(this);
        }

        /// <summary>
        /// Tolerance is 1e-6 on the absolute value, so small numeric noise around 0 or ±1 does not
        /// count as oblique.
        /// </summary>
        private static bool IsOblique(float value)
        {
            return Math.Abs(Math.Abs(value) - 1f) > 1e-6f && Math.Abs(value) > 1e-6f;
        }

        /// <summary>
        /// Turns axis a onto direction d and rotates b and c by the same rotation about the axis
        /// perpendicular to both a and d. A d no longer than 1e-9 leaves all three untouched.
        /// Example: a=(1,0,0), b=(0,1,0), c=(0,0,1), d=(0,1,0) gives f=(0,0,1), u=(0,-1,0),
        /// f1=(1,0,0), so b becomes (-1,0,0), c stays (0,0,1) and a becomes (0,1,0): a 90° turn
        /// about Z that keeps a×b=c.
        /// </summary>
        private static void Orthonormalize(ref Vector a, ref Vector b, ref Vector c, Vector d)
        {
            if (d.Length() > 1.0e-9f)
            {
                d.Normalize();
                float dot = a.Dot(d);
                // The comparisons with ±1 treat a and d as unit vectors; a dot of 1 or more means
                // d already matches a, so only the final normalization runs.
                if (dot < 1.0f)
                {
                    if (dot <= -1.0f)
                    {
                        // Special case where the new direction is anti-parallel to the old one.  Since this is a rigid transform
                        // we have the option of reversing either the axis perpendicular to the face of the triad, keeping the triad 
                        // left/right directions intact - or the reverse.  We chose the approach of keeping the orientation of the 
                        // triad the same, and just reversing the direction in which it faces.
                        b = -1.0f * b;
                    }
                    else
                    {
                        // f is perpendicular to both old and new directions and is the rotation
                        // axis; (f, u, a) is an orthonormal basis for the old frame.
                        Vector f = a.Cross(d);
                        f.Normalize();
                        Vector u = a.Cross(f);
                        u.Normalize();
                        Vector p1 = a;

                        // Components of b and c in the old basis; the same components are
                        // reapplied in the rotated basis (f, f1, d).
                        float b1 = b.Dot(f);
                        float b2 = b.Dot(u);
                        float b3 = b.Dot(p1);

                        float c1 = c.Dot(f);
                        float c2 = c.Dot(u);
                        float c3 = c.Dot(p1);

                        // f1 = d×f is the image of u = a×f under the rotation, so (f, f1, d) is
                        // the old basis turned onto d.
                        Vector f1 = d.Cross(f);
                        f1.Normalize();
                        Vector u1 = d;

                        b = f * b1 + f1 * b2 + u1 * b3;
                        c = f * c1 + f1 * c2 + u1 * c3;
                    }

                    a = d;
                }

                // Renormalizing limits float drift from accumulating over repeated axis changes.
                a.Normalize();
                b.Normalize();
                c.Normalize();
            }
        }

        /// <summary>
        /// An Axis value other than X, Y or Z falls through the switch and changes nothing.
        /// </summary>
        private void UpdateAxis(Vector modellingMatrixAxis)
        {
            switch (ChangingAxis)
            {
                case Axis.XAxis:
                    SetXAxis(modellingMatrixAxis.x, modellingMatrixAxis.y, modellingMatrixAxis.z);
                    break;
                case Axis.YAxis:
                    SetYAxis(modellingMatrixAxis.x, modellingMatrixAxis.y, modellingMatrixAxis.z);
                    break;
                case Axis.ZAxis:
                    SetZAxis(modellingMatrixAxis.x, modellingMatrixAxis.y, modellingMatrixAxis.z);
                    break;
            }
        }

        private void SetValuesFromModellingMatrixElements()
        {
            // Offsets 0, 4, 8 and 12 are the starts of the four matrix rows; the fourth element of
            // each row is not read.
            Math3DUtilities.SetValues(ref _x, _data.ModellingMatrixElements, 0);
            Math3DUtilities.SetValues(ref _y, _data.ModellingMatrixElements, 4);
            Math3DUtilities.SetValues(ref _z, _data.ModellingMatrixElements, 8);
            Math3DUtilities.SetValues(ref _origin, _data.ModellingMatrixElements, 12);

            Cache.Invalidate();
        }

        /// <summary>
        /// Inactive systems are drawn at the view's CoordinateSystemScale, the active one at scale
        /// 1. The view must already have been passed to IncludeToView so the dictionary holds its
        /// segment.
        /// </summary>
        private void UpdateTriadScale(Graphics3DView graphicsView)
        {
            float scale = !IsActive ? graphicsView.CoordinateSystemScale : 1f;
            _vectorSegmentKeysByGraphicsViews[graphicsView].SetModellingMatrix(MatrixKit.GetDefault().Scale(scale, scale, scale));
        }

        /// <summary>
        /// Combines the rotation with the stored matrix, writes the result to the data and to every
        /// per-view segment, then re-reads origin and axes so the fields match the rotated matrix.
        /// </summary>
        private void UpdateMatrix(MatrixKit rotationMatrix)
        {
            var matrix = new MatrixKit(_data.ModellingMatrixElements);
            matrix = rotationMatrix.Multiply(matrix);

            float[] elements;
            matrix.ShowElements(out elements);
            _data.ModellingMatrixElements = elements;

            foreach (var segmentKey in _segmentKeys)
            {
                segmentKey.GetModellingMatrixControl().SetElements(_data.ModellingMatrixElements);
            }

            SetValuesFromModellingMatrixElements();
        }

        /// <summary>
        /// Does nothing after a point-and-normal pick has set the flag; it takes effect once an
        /// edge pick has cleared it.
        /// </summary>
        public void ChangeOriginAfterSelectedPoint()
        {
            if (_transformationOrRotationChanged)
                return;

            ObservableCache.Transaction(resetOriginAction);
        }

        /// <summary>
        /// Moves the origin to the midpoint stored by the last edge pick.
        /// </summary>
        private void resetOriginAction()
        {
            _origin = _pickedPoint;
            Cache.Invalidate();
        }

        /// <summary>
        /// Returns early if already active, so repeated calls do not republish the change message.
        /// </summary>
        public void Activate()
        {
            if (IsActive)
                return;

            // Only the first active system found is deactivated; the search spans the group's
            // markup models of this type.
            var otherActiveCoordinateSystem = MarkupGroupModel.Graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels.OfType<CoordinateSystemModel>().FirstOrDefault(a => a.IsActive);
            
            // Deactivate the original one
            if (otherActiveCoordinateSystem != null && otherActiveCoordinateSystem != this)
            {
                otherActiveCoordinateSystem.Deactivate();
            }

            // IsActive must be set before Highlight, because Highlight does nothing for an
            // inactive system.
            IsActive = true;
            Highlight();
            // The view's axis triad and navigation cube take the orientation only, without
            // translation.
            MarkupGroupModel.Graphics3DModel.UpdateAxisTriadAndNavigationCube(GetOrientationMatrixElements());
            MarkupGroupModel.Graphics3DModel.Events.PublishOnUIThread(new ActiveCoordinateSystemChangedMessage());

            StayOnTop = true;

            MarkupGroupModel.Graphics3DModel.UpdateCanvas();
        }

        /// <summary>
        /// IsActive must be cleared before Unhighlight, because Unhighlight does nothing for an
        /// active system.
        /// </summary>
        private void Deactivate()
        {
            if (!IsActive)
                return;
            IsActive = false;
            Unhighlight();
            StayOnTop = false;
        }

        /// <summary>
        /// Builds the triad graphics in a new root segment that is excluded from bounding. Each
        /// view's scale segment then includes it through IncludeToView.
        /// </summary>
        public void CreateCoordinateSystemGraphicsModel(float triadSizeRatio = 1f)
        {
            var segmentKey = Database.CreateRootSegment();
            segmentKey.GetBoundingControl().SetExclusion(true);
            var markupGraphicsModel = new MarkupGraphicsModel(segmentKey, MarkupUtilities.CoordinateSystemSignature);

            TriadModel triadModel = new TriadModel(segmentKey, triadSizeRatio);
            markupGraphicsModel.Items.Add(triadModel);

            // Writes the current fields into the data and per-view segments before the graphics
            // model is registered.
            UpdateModellingMatrix();

            // An invisible marker at the local origin with selectability forced on, so the system
            // can still be picked at its origin even though the marker is not drawn.
            SegmentKey markersSegmentKey = segmentKey.Subsegment();
            markersSegmentKey.InsertMarker(Point.Origin());
            markersSegmentKey.GetVisibilityControl().SetMarkers(false);
            markersSegmentKey.GetSelectabilityControl().SetMarkers(Selectability.Value.ForcedOn);

            markupGraphicsModel.SetVisible(Visible);

            // StayOnTop selects whether a depth range is set on the triad; Activate and Deactivate
            // toggle StayOnTop.
            if (StayOnTop)
            {
                markupGraphicsModel.SetDepthRange();
            }
            else
            {
                markupGraphicsModel.UnsetDepthRange();
            }

            AddMarkupGraphicsModel(markupGraphicsModel);
        }

        /// <summary>
        /// Adding the same view twice makes Dictionary.Add throw, so each view may be included once
        /// only.
        /// </summary>
        public override void IncludeToView(GraphicsView graphicsView)
        {
            var segmentKey = Database.CreateRootSegment();
            graphicsView.MarkupsSegmentKey.IncludeSegment(segmentKey);
            _segmentKeys.Add(segmentKey);

            var vectorSegmentKey = Database.CreateRootSegment();
            segmentKey.IncludeSegment(vectorSegmentKey);
            _vectorSegmentKeysByGraphicsViews.Add(graphicsView, vectorSegmentKey);
            
            segmentKey.GetVisibilityControl().SetLines(true).SetFaces(true).SetText(true).SetMarkers(true).SetCuttingSections(false);
            vectorSegmentKey.GetVisibilityControl().SetLines(true).SetFaces(true).SetText(true).SetMarkers(true).SetCuttingSections(false);

            // Only the first markup graphics model is attached; if none exists yet, this view gets
            // empty segments and no triad.
            if (MarkupGraphicsModels.Count > 0)
            {
                vectorSegmentKey.IncludeSegment(MarkupGraphicsModels[0].MarkupSegment);
            }

            // Pushes the current matrix to all segments, including the new one, then applies this
            // view's scale.
            UpdateModellingMatrix();
            UpdateTriadScale(graphicsView as Graphics3DView);
        }

        /// <summary>
        /// Base graphics first, then the per-view scale segments, then the per-view matrix
        /// segments. Both collections end null.
        /// </summary>
        public override void DeleteGraphicsModels()
        {
            base.DeleteGraphicsModels();

            foreach (var vectorSegment in _vectorSegmentKeysByGraphicsViews.Values)
            {
                vectorSegment.Delete();
            }
            _vectorSegmentKeysByGraphicsViews.Clear();
            _vectorSegmentKeysByGraphicsViews = null;

            foreach (var segmentKey in _segmentKeys)
            {
                segmentKey.Delete();
            }
            _segmentKeys.Clear();
            _segmentKeys = null;
        }

        /// <summary>
        /// Inactive systems ignore highlighting; after base highlighting, the triad is rescaled in
        /// every view to 1.
        /// </summary>
        public override void Highlight()
        {
            if (IsActive)
            {
                base.Highlight();
                
                UpdateTriadScaleInAllViews();
            }
        }

        /// <summary>
        /// Checks for null because Deactivate can reach here after DeleteGraphicsModels has nulled
        /// the dictionary.
        /// </summary>
        public override void Unhighlight()
        {
            if (IsActive == false)
            {
                base.Unhighlight();

                if (_vectorSegmentKeysByGraphicsViews != null)
                {
                    UpdateTriadScaleInAllViews();
                }
            }
        }

        public void UpdateTriadScaleInAllViews()
        {
            foreach (var graphicsView in _vectorSegmentKeysByGraphicsViews.Keys)
            {
                UpdateTriadScale(graphicsView as Graphics3DView);
            }
        }

        /// <summary>
        /// Rotation about the global X axis, applied through UpdateMatrix.
        /// </summary>
        public void RotateX(float angle)
        {
            var rotationMatrix = MatrixKit.GetDefault().Rotate(angle, 0, 0);
            UpdateMatrix(rotationMatrix);
        }

        public void RotateY(float angle)
        {
            var rotationMatrix = MatrixKit.GetDefault().Rotate(0.0f, angle, 0.0f);
            UpdateMatrix(rotationMatrix);
        }

        public void RotateZ(float angle)
        {
            var rotationMatrix = MatrixKit.GetDefault().Rotate(0.0f, 0.0f, angle);
            UpdateMatrix(rotationMatrix);
        }

        /// <summary>
        /// Each setter invalidates the cache separately, so subscribers can be notified up to three
        /// times.
        /// </summary>
        public void SetOrigin(float x, float y, float z)
        {
            OriginX = x;
            OriginY = y;
            OriginZ = z;
        }
        
        public void SetXAxis(float x, float y, float z)
        {
            // SetYAxis and SetZAxis pass the axes in cyclic order (y,z,x) and (z,x,y), so the same
            // routine keeps the frame's handedness whichever axis is set.
            Orthonormalize(ref _x, ref _y, ref _z, new Vector(x, y, z));
            Cache.Invalidate();
        }

        public void SetYAxis(float x, float y, float z)
        {
            Orthonormalize(ref _y, ref _z, ref _x, new Vector(x, y, z));
            Cache.Invalidate();
        }

        public void SetZAxis(float x, float y, float z)
        {
            Orthonormalize(ref _z, ref _x, ref _y, new Vector(x, y, z));
            Cache.Invalidate();
        }
        
        /// <summary>
        /// Directions only: no origin is subtracted. For the global system it returns a new array
        /// with the same elements.
        /// </summary>
        internal Vector[] TransformPointsFromGlobalToRelativeCoordinateSystem(Vector[] vectors)
        {
            if (this is GlobalCoordinatesModel)
            {
                return vectors.ToArray();
            }
            else
            {
                Vector[] returnArray = new Vector[vectors.Length];

                for (int i = 0; i < vectors.Length; i++)
                {
                    returnArray[i] = TransformPointFromGlobalToRelativeCoordinateSystem(vectors[i]);
                }

                return returnArray;
            }            
        }

        internal Vector TransformPointFromGlobalToRelativeCoordinateSystem(Vector vector)
        {
            if (this is GlobalCoordinatesModel)
            {
                return vector;
            }
            else
            {
                // Each component is the projection onto one local axis.
                return new Vector(vector.Dot(_x), vector.Dot(_y), vector.Dot(_z));
            }            
        }

        /// <summary>
        /// Alias of the Point overload below.
        /// </summary>
        internal Point[] GetPointsInTransformedCoordinateSpace(Point[] points) => TransformPointsFromGlobalToRelativeCoordinateSystem(points);

        internal Point[] TransformPointsFromGlobalToRelativeCoordinateSystem(Point[] points)
        {
            if (this is GlobalCoordinatesModel)
            {
                return points.ToArray();
            }
            else
            {
                Point[] returnArray = new Point[points.Length];

                for (int i = 0; i < points.Length; i++)
                {
                    returnArray[i] = TransformPointFromGlobalToRelativeCoordinateSystem(points[i]);
                }

                return returnArray;
            }            
        }

        /// <summary>
        /// Example: origin (1,0,0), X=(0,1,0), Y=(-1,0,0), Z=(0,0,1); point (1,2,0) gives offset
        /// (0,2,0) and local (2,0,0).
        /// </summary>
        internal Point TransformPointFromGlobalToRelativeCoordinateSystem(Point point)
        {
            if (this is GlobalCoordinatesModel)
            {
                return point;
            }
            else
            {
                var vectorToPoint = point - Origin;
                return new Point(vectorToPoint.Dot(_x), vectorToPoint.Dot(_y), vectorToPoint.Dot(_z));
            }
        }

        /// <summary>
        /// Built from the fields, not from _data, so it includes edits not yet written by
        /// UpdateModellingMatrix. Axes fill the first three rows, the origin the fourth.
        /// </summary>
        public float[] GetModellingMatrixElements()
        {
            return new float[] { XAxisX, XAxisY, XAxisZ, 0,
                                 YAxisX, YAxisY, YAxisZ, 0,
                                 ZAxisX, ZAxisY, ZAxisZ, 0,
                                 OriginX, OriginY, OriginZ, 1 };
        }

        /// <summary>
        /// Same rotation rows with zero translation, for consumers that need orientation only.
        /// </summary>
        public float[] GetOrientationMatrixElements()
        {
            return new float[] { XAxisX, XAxisY, XAxisZ, 0,
                                 YAxisX, YAxisY, YAxisZ, 0,
                                 ZAxisX, ZAxisY, ZAxisZ, 0,
                                 0, 0, 0, 1 };
        }

        /// <summary>
        /// Inverse direction of UpdateModellingMatrix: the array becomes the source and the fields
        /// are re-read from it.
        /// </summary>
        public void SetModellingMatrixElements(float[] modellingMatrixElements)
        {
            _data.ModellingMatrixElements = modellingMatrixElements;

            foreach (var segmentKey in _segmentKeys)
            {
                segmentKey.GetModellingMatrixControl().SetElements(modellingMatrixElements);
            }

            SetValuesFromModellingMatrixElements();
        }

        /// <summary>
        /// Makes the fields the source of truth and pushes them out. The message is published when
        /// this equals the group's ActiveCoordinateSystem, which is checked separately from
        /// IsActive.
        /// </summary>
        public void UpdateModellingMatrix()
        {
            _data.ModellingMatrixElements = GetModellingMatrixElements();

            foreach (var segmentKey in _segmentKeys)
            {
                segmentKey.GetModellingMatrixControl().SetElements(_data.ModellingMatrixElements);
            }

            if (IsActive == true)
            {
                MarkupGroupModel.Graphics3DModel.UpdateAxisTriadAndNavigationCube(GetOrientationMatrixElements());
            }

            if (Equals(MarkupGroupModel.ActiveCoordinateSystem))
            {
                MarkupGroupModel.Graphics3DModel.Events.PublishOnUIThread(new ActiveCoordinateSystemChangedMessage());
            }
        }

        /// <summary>
        /// Coordinate along the local X axis of the offset from the origin; the global system
        /// returns the input unchanged.
        /// </summary>
        public float GetRelativePositionX(float globalPositionX, float globalPositionY, float globalPositionZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return globalPositionX;
            }
            else
            {
                var pointVector = new Point(globalPositionX, globalPositionY, globalPositionZ) - Origin;
                return pointVector.Dot(_x);
            }            
        }

        public float GetRelativePositionY(float globalPositionX, float globalPositionY, float globalPositionZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return globalPositionY;
            }
            else
            {
                var pointVector = new Point(globalPositionX, globalPositionY, globalPositionZ) - Origin;
                return pointVector.Dot(_y);
            }            
        }

        public float GetRelativePositionZ(float globalPositionX, float globalPositionY, float globalPositionZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return globalPositionZ;
            }
            else
            {
                var pointVector = new Point(globalPositionX, globalPositionY, globalPositionZ) - Origin;
                return pointVector.Dot(_z);
            }            
        }

        /// <summary>
        /// Vectors skip the origin subtraction because directions are unaffected by translation.
        /// </summary>
        public float GetRelativeVectorX(float globalVectorX, float globalVectorY, float globalVectorZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return globalVectorX;
            }
            else
            {
                var globalVector = new Vector(globalVectorX, globalVectorY, globalVectorZ);
                return globalVector.Dot(_x);
            }
        }

        public float GetRelativeVectorY(float globalVectorX, float globalVectorY, float globalVectorZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return globalVectorY;
            }
            else
            {
                var globalVector = new Vector(globalVectorX, globalVectorY, globalVectorZ);
                return globalVector.Dot(_y);
            }
        }

        public float GetRelativeVectorZ(float globalVectorX, float globalVectorY, float globalVectorZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return globalVectorZ;
            }
            else
            {
                var globalVector = new Vector(globalVectorX, globalVectorY, globalVectorZ);
                return globalVector.Dot(_z);
            }            
        }

        /// <summary>
        /// Origin plus the local coordinates weighting the axes. With the frame from the point
        /// example, local (2,0,0) gives 1 + 0·2 = 1.
        /// </summary>
        public float GetGlobalPositionX(float relativePositionX, float relativePositionY, float relativePositionZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativePositionX;
            }
            else
            {
                return (Origin.x + _x.x * relativePositionX + _y.x * relativePositionY + _z.x * relativePositionZ);
            }            
        }

        public float GetGlobalPositionY(float relativePositionX, float relativePositionY, float relativePositionZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativePositionY;
            }
            else
            {
                return (Origin.y + _x.y * relativePositionX + _y.y * relativePositionY + _z.y * relativePositionZ);
            }            
        }

        public float GetGlobalPositionZ(float relativePositionX, float relativePositionY, float relativePositionZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativePositionZ;
            }
            else
            {
                return (Origin.z + _x.z * relativePositionX + _y.z * relativePositionY + _z.z * relativePositionZ);
            }            
        }

        /// <summary>
        /// Inverse of TransformPointFromGlobalToRelativeCoordinateSystem: local (2,0,0) in the
        /// example frame maps back to (1,2,0).
        /// </summary>
        public Point GetGlobalPoint(Point relativePoint)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativePoint;
            }
            else
            {
                return new Point(Origin.x + _x.x * relativePoint.x + _y.x * relativePoint.y + _z.x * relativePoint.z,
                                 Origin.y + _x.y * relativePoint.x + _y.y * relativePoint.y + _z.y * relativePoint.z,
                                 Origin.z + _x.z * relativePoint.x + _y.z * relativePoint.y + _z.z * relativePoint.z);
            }            
        }

        /// <summary>
        /// Each point goes through the three per-component methods.
        /// </summary>
        public Point[] GetGlobalPoints(Point[] relativePoints)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativePoints.ToArray();
            }
            else
            {
                Point[] globalPoints = new Point[relativePoints.Length];

                for (int i = 0; i < relativePoints.Length; i++)
                {
                    globalPoints[i] = new Point(GetGlobalPositionX(relativePoints[i].x, relativePoints[i].y, relativePoints[i].z),
                                                GetGlobalPositionY(relativePoints[i].x, relativePoints[i].y, relativePoints[i].z),
                                                GetGlobalPositionZ(relativePoints[i].x, relativePoints[i].y, relativePoints[i].z));
                }

                return globalPoints;
            }
        }

        /// <summary>
        /// Same linear combination as the position methods without the origin term.
        /// </summary>
        public float GetGlobalVectorX(float relativeVectorX, float relativeVectorY, float relativeVectorZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativeVectorX;
            }
            else
            {
                return _x.x * relativeVectorX + _y.x * relativeVectorY + _z.x * relativeVectorZ;
            }            
        }

        public float GetGlobalVectorY(float relativeVectorX, float relativeVectorY, float relativeVectorZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativeVectorY;
            }
            else
            {
                return _x.y * relativeVectorX + _y.y * relativeVectorY + _z.y * relativeVectorZ;
            }
        }

        public float GetGlobalVectorZ(float relativeVectorX, float relativeVectorY, float relativeVectorZ)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativeVectorZ;
            }
            else
            {
                return _x.z * relativeVectorX + _y.z * relativeVectorY + _z.z * relativeVectorZ;
            }
        }

        public Vector GetGlobalVector(Vector relativeVector)
        {
            if (this is GlobalCoordinatesModel)
            {
                return relativeVector;
            }
            else
            {
                return new Vector(_x.x * relativeVector.x + _y.x * relativeVector.y + _z.x * relativeVector.z,
                                  _x.y * relativeVector.x + _y.y * relativeVector.y + _z.y * relativeVector.z,
                                  _x.z * relativeVector.x + _y.z * relativeVector.y + _z.z * relativeVector.z);
            }
        }

        /// <summary>
        /// Forwards to every triad in every graphics model of this system.
        /// </summary>
        public void HighlightAxis(Axis axisDirection)
        {
            foreach (var markupGraphicsModel in MarkupGraphicsModels)
            {
                foreach (var triadModel in markupGraphicsModel.Items.OfType<TriadModel>())
                {
                    triadModel.HighlightAxis(axisDirection);
                }
            }
        }

        public void UnhighlightAxis(Axis axisDirection)
        {
            foreach (var markupGraphicsModel in MarkupGraphicsModels)
            {
                foreach (var triadModel in markupGraphicsModel.Items.OfType<TriadModel>())
                {
                    triadModel.UnhighlightAxis(axisDirection);
                }
            }
        }

        /// <summary>
        /// Unlisted Axis values fall back to the Z axis.
        /// </summary>
        public Vector GetAxis(Axis axisDirection)
        {
            switch (axisDirection)
            {
                case Axis.XAxis:
                    return _x;
                case Axis.YAxis:
                    return _y;
                case Axis.ZAxis:
                    return _z;
                default:
                    return _z;
            }
        }

        #endregion

        #region EVENT HANDLERS
        /// <summary>
        /// The explicit interface members forward to the protected or internal handlers below,
        /// which subclasses and the assembly can call directly.
        /// </summary>
        void IPickVertexTarget.OnPickVertex(Point vertex)
        {
            OnPickVertex(vertex);
        }

        /// <summary>
        /// Moves only the origin; the axes and the transformation flag stay as they are.
        /// </summary>
        protected void OnPickVertex(Point vertex)
        {
            _origin = vertex;
            Cache.Invalidate();
        }

        void IPickPointAndNormalTarget.OnPickPointAndNormal(PickResult.Hit hit, Vector normal)
        {
            OnPickPointAndNormal(hit, normal);
        }

        /// <summary>
        /// With IsTransformPick, origin and axis change inside one transaction and the flag is set;
        /// otherwise only the origin moves and the flag is unchanged.
        /// </summary>
        internal void OnPickPointAndNormal(PickResult.Hit hit, Vector normal)
        {
            if (IsTransformPick)
            {
                ObservableCache.Transaction(() =>
                {
                    _origin = PointConversions.ToHpsPoint(ref hit.Position);
                    Cache.Invalidate();
                    UpdateAxis(normal.Normalize());
                });

                _transformationOrRotationChanged = true;
                return;
            }

            _origin = PointConversions.ToHpsPoint(ref hit.Position);
            Cache.Invalidate();
        }

        void IPickVertexAndNormalOnSurfaceTarget.OnPickVertexAndNormalOnSurface(Point vertex, Vector normal)
        {
            OnPickVertexAndNormalOnSurface(vertex, normal);
        }

        /// <summary>
        /// Always moves the origin and redirects the changing axis along the normal, then sets the
        /// flag.
        /// </summary>
        protected void OnPickVertexAndNormalOnSurface(Point vertex, Vector normal)
        {
            ObservableCache.Transaction(() =>
            {
                _origin = vertex;
                Cache.Invalidate();
                UpdateAxis(normal.Normalize());
            });

            _transformationOrRotationChanged = true;
        }

        void IPickCoordinateSystemAxisTarget.OnPickCoordinateSystemAxis(Vector axisVector)
        {
            OnPickCoordinateSystemAxis(axisVector);
        }

        /// <summary>
        /// The picked axis goes to UpdateAxis as given, without normalizing here.
        /// </summary>
        protected void OnPickCoordinateSystemAxis(Vector axisVector)
        {
            UpdateAxis(axisVector);
        }

        void IPick2VerticesTarget.OnPick2Vertices(Point vertex1, Point vertex2)
        {
            OnPick2Vertices(vertex1, vertex2);
        }

        /// <summary>
        /// The direction runs from the second vertex to the first and is applied to ChangingAxis,
        /// not necessarily X.
        /// </summary>
        protected void OnPick2Vertices(Point vertex1, Point vertex2)
        {
            var xAxis = (vertex1 - vertex2).Normalize();
            UpdateAxis(xAxis);
        }
        void IPick3VerticesTarget.OnPick3Vertices(Point vertex1, Point vertex2, Point vertex3)
        {
            OnPick3Vertices(vertex1, vertex2, vertex3);
        }

        /// <summary>
        /// Normal of the plane through the three vertices. Example: (0,0,0), (1,0,0), (1,1,0) gives
        /// (0,1,0)×(1,0,0) = (0,0,-1).
        /// </summary>
        protected void OnPick3Vertices(Point vertex1, Point vertex2, Point vertex3)
        {
            var arm1 = vertex3 - vertex2;
            var zAxis = arm1.Cross(vertex2 - vertex1);
            zAxis = zAxis.Normalize();
            UpdateAxis(zAxis);
        }

        void IPickNormalOnSurfaceTarget.OnPickNormalOnSurface(Vector normal)
        {
            OnPickNormalOnSurface(normal);
        }

        /// <summary>
        /// The normal is normalized before UpdateAxis, like the other pick handlers.
        /// </summary>
        protected void OnPickNormalOnSurface(Vector normal)
        {
            normal = normal.Normalize();
            UpdateAxis(normal);
        }

        void IPickEdgeTarget.OnPickEdge(Point[] edgePoints)
        {
            OnPickEdge(edgePoints);
        }

        /// <summary>
        /// Needs at least two points and uses the first two. It changes the axis only; the origin
        /// moves to the stored midpoint when ChangeOriginAfterSelectedPoint is called later, which
        /// clearing the flag allows.
        /// </summary>
        protected void OnPickEdge(Point[] edgePoints)
        {
            var edgeDirection = (edgePoints[0] - edgePoints[1]).Normalize();

            UpdateAxis(edgeDirection);
            _pickedPoint = Point.Midpoint(edgePoints[0], edgePoints[1]);
            _transformationOrRotationChanged = false;
        }
        #endregion
    }
}
