using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows.Media;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Models.Views;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// A markup (note, dimension, shape, coordinate system) of a graphics model: its saved data,
    /// the group it belongs to, one graphics model per view it is drawn in, the user views it is
    /// shown in and the view models that show it in the browser.
    /// </summary>
    public abstract partial class MarkupModel : IDisposable
    {
        public enum MarkupType
        {
            Anchor3DNote, AngleTwoArcs, ArcCenterCoordinates, ArcCenterDraftAngle, ArcCenterMinimumDistanceDimension, 
            ArcCenterToArcCenter, ArcCenterToArcCenterDimension, ArcCenterToEdge, ArcCenterToEdgeDimension, 
            ArcCenterToSurfacePoint, ArcCenterToSurfacePointDimension, ArcCenterToVertexDistanceDimension, ArcDimension, 
            ArcRadius, Arrow, AxisAlignedBoundingBox, AxisLength, BoundaryAreaByEdges, BoundaryAreaByVertices, 
            BoundaryCenterByEdges, BoundaryVolumeBySurfaces, BoundingBoxAxisAligned, BoundingBoxByVertices, Circle, 
            CircleByThreeVertices, CircleByThreeVerticesDimension, CircularDimensionType, ClosedPolyline, 
            ClosedPolyline2D, CloudCallout2D, CoalescenceNote, CoordinateSystem, CoordinateSystem3D, 
            CoordinateSystemViewModel, CurveLine2D, CylinderAxisToSphereCenterDistance, 
            DistanceBetweenSurfacesMinimumDistanceDimension, DistanceBetweenTwoSurfaces, 
            DistanceBetweenTwoSurfacesDimension, DrawingStamp, Edge, Edge3DNote, 
            EdgeConnectedBoundaryEdgeLengthDimension, EdgeConnectedDistanceDimension, EdgeLength, EdgeLengthDimension, 
            EdgeNote, EdgeSelectionPhysicalProperties, EditingNote2d, Ellipse, FaceConnectedBoundaryEdgeLengthDimension, 
            FaceConnectedBoundaryVertexDistanceDimension, FaceConnectedFaceAreaDimension, FourVerticesAngle, 
            FourVerticesAngleDimension, FreeSpaceNote3d, GlobalCoordinateSystem, GlobalCoordinates, Label, LeftCallout2D, 
            Length, LengthStack, Line, MassPropertiesDimension, Measurement, MinimumBoundingBox, MinimumDistance, 
            MinimumDistanceArcCenterToSurface, MinimumDistanceBetweenEdges, MinimumDistanceBetweenEdgesDimension, 
            MinimumDistanceBetweenTwoSurfaces, MinimumThickness, Note, Note2D, Note3D, NoteOnFaceDown, NoteOnFaceUp, 
            Oval2D, PhysicalProperties, Placeholder, PlaneToPlaneDistance, PointCoordinates, PointHeightToPlaneDistance, 
            PointToPointDistance, Polygon, Polyline, Polyline2D, ProjectedSurfaceArea3d, ProjectionArea, Rectangle, 
            Rectangle2D, RightCallout2D, RoundedRectangle2D, Ruler2D, 
            SampledPointCloudToSampledPointCloudClosestDistance, SampledPointCloudToSampledPointCloudFarthestDistance, 
            SectionCutAngle, SectionCutDimension, SectorAngle, SegmentAngleTwoArcsAndOneVertex, Sketch, 
            SphereCenterDistance, SphereToPlaneDistance, Square, Stamp, StraightEdgeLength, SumOfConnectedEdges, 
            SumOfConnectedEdgesDimension, Surface3DNote, SurfaceDraftAngle, SurfaceDraftAngleDimension, 
            SurfaceNormalAtPointDimension, SurfaceNote, SurfacePointCoordinates, SurfacePointToCircleTangentAngle, 
            SurfacePointToCircleTangentAngleDimension, SurfacePointToEdge, SurfacePointToEdgeAngle, 
            SurfacePointToEdgeAngleDimension, SurfacePointToEdgeDimension, SurfacePointToSurfacePoint, 
            SurfacePointToSurfacePointAngle, SurfacePointToSurfacePointAngleDimension, 
            SurfacePointToSurfacePointDimension, SurfacePointToVertexAngle, SurfacePointToVertexAngleDimension, 
            SymmetricPlaneDistance, Thickness, ThicknessDimension, ThreeVerticesAngle, ThreeVerticesAngleDimension, 
            ThreeVerticesClockwiseSectorAngle, ThreeVerticesCounterClockwiseSectorAngle, Triangle, Tube, TubeLength, 
            TubeLengthDimension, TubePointToPointDistance, TwoDClosedPolyline, TwoDCloudCallout, TwoDEllipse, TwoDLine, 
            TwoDNaturalCubicSpline, TwoDPolyline, TwoDRectangle, TwoDRoundedRectangle, TwoDSquigglyCalloutLeft, 
            TwoDSquigglyCalloutRight, TwoEdgeAngle, TwoEdgeIntersectionPoint, TwoEdgesAngleDimension, 
            TwoEdgesAngleIntersectionDimension, TwoPointsLine2D, TwoSurfacesAngle, TwoSurfacesAngleDimension, 
            TwoVerticesDraftAngle, TwoVerticesDraftAngleDimension, Vertex3DNote, VertexCoordinateDimension, 
            VertexCoordinates, VertexMinimumDistanceDimension, VertexNote, VertexNote3d, VertexThicknessDimension, 
            VertexToEdge, VertexToEdgeDistanceDimension, VertexToVertex, VertexToVertexDistanceDimension, 
            VisibilityFacingNote, Weight, XPlaneToOppositeSphereSurfaceDistance, YPlaneToOppositeSphereSurfaceDistance, 
            ZPlaneToOppositeSphereSurfaceDistance
        }

        #region Fields

        private readonly Subject<string> _nameSubject = new Subject<string>();
        private readonly List<UserViewItemModel> _userViews = new List<UserViewItemModel>();
        private readonly List<IMarkupViewModel> _viewModels = new List<IMarkupViewModel>();
        private bool _disposed;

        #endregion

        #region Constructors

        protected MarkupModel(MarkupType markupType, MarkupGroupModel markupGroupModel, MarkupData markupData, Coordinate.Space markupSpace)
        {
            Type = markupType;
            MarkupGroupModel = markupGroupModel;
            MarkupData = markupData;
            MarkupSpace = markupSpace;
            // Each markup of a group gets the next index; later markups draw over earlier ones.
            MarkupIndex = markupGroupModel != null ? markupGroupModel.MarkupIndex++ : 0;
            MarkupGraphicsModels = new List<MarkupGraphicsModel>();
        }

        #endregion

        #region Properties

        public MarkupType Type { get; }

        public MarkupGroupModel MarkupGroupModel { get; }

        public MarkupData MarkupData { get; }

        /// <summary>The space the markup's geometry is given in (world for 3D markups).</summary>
        public Coordinate.Space MarkupSpace { get; }

        public int MarkupIndex { get; }

        /// <summary>One entry per view the markup is drawn in.</summary>
        public List<MarkupGraphicsModel> MarkupGraphicsModels { get; }

        public virtual string Name
        {
            get => MarkupData.Name;
            set
            {
                if (MarkupData.Name == value)
                    return;
                MarkupData.Name = value;
                OnNameChanged();
            }
        }

        /// <summary>Tells the current name each time it changes.</summary>
        public IObservable<string> NameObservable => _nameSubject;

        public string Description
        {
            get => MarkupData.Description;
            set => MarkupData.Description = value;
        }

        public virtual string Comments
        {
            get => MarkupData.Comments;
            set
            {
                if (MarkupData.Comments == value)
                    return;
                MarkupData.Comments = value;
                CommentsUpdated();
            }
        }

        public virtual string Hyperlink
        {
            get => MarkupData.Hyperlink;
            set
            {
                if (MarkupData.Hyperlink == value)
                    return;
                MarkupData.Hyperlink = value;
                HyperlinkUpdated();
            }
        }

        public bool HasHyperlink => !string.IsNullOrEmpty(Hyperlink);

        /// <summary>The point the markup is placed at.</summary>
        public Point3D InsertPoint
        {
            get => MarkupData.InsertPoint;
            set => MarkupData.InsertPoint = value;
        }

        /// <summary>How far the markup has been moved from its insert point.</summary>
        public HPS.Vector Translation
        {
            get => new HPS.Vector((float)MarkupData.Translation.X, (float)MarkupData.Translation.Y, (float)MarkupData.Translation.Z);
            set => MarkupData.Translation = new Vector3D(value.x, value.y, value.z);
        }

        public Color LineColor
        {
            get => MarkupData.LineColor;
            set => MarkupData.LineColor = value;
        }

        public Color ArrowColor
        {
            get => MarkupData.ArrowColor;
            set => MarkupData.ArrowColor = value;
        }

        public Color NoteColor
        {
            get => MarkupData.NoteColor;
            set => MarkupData.NoteColor = value;
        }

        public Color NoteBackgroundColor
        {
            get => MarkupData.NoteBackgroundColor;
            set => MarkupData.NoteBackgroundColor = value;
        }

        public Common.Models.FontModel NoteFont
        {
            get => new Common.Models.FontModel(MarkupData.NoteFont);
            set => MarkupData.NoteFont = value.FontData;
        }

        public bool Visible
        {
            get => MarkupData.IsVisible;
            set
            {
                if (MarkupData.IsVisible == value)
                    return;
                MarkupData.IsVisible = value;
                ApplyVisibility(value);
            }
        }

        /// <summary>A markup on top is drawn over the model in every view.</summary>
        public bool StayOnTop
        {
            get => MarkupData.StayOnTop;
            set
            {
                MarkupData.StayOnTop = value;
                foreach (MarkupGraphicsModel markupGraphicsModel in MarkupGraphicsModels)
                {
                    if (value)
                        markupGraphicsModel.SetDepthRange();
                    else
                        markupGraphicsModel.UnsetDepthRange();
                }
            }
        }

        public bool LockPosition
        {
            get => MarkupData.LockPosition;
            set => MarkupData.LockPosition = value;
        }

        public bool IsHighlighted { get; private set; }

        public virtual int ImageIndex => 0;

        public virtual bool IsTitleEditable => true;

        /// <summary>Whether the markup is listed (and saved) on its own.</summary>
        public virtual bool HasListEntry => true;

        /// <summary>False once the markup has been disposed.</summary>
        public virtual bool IsValid => !_disposed;

        /// <summary>The user views the markup is shown in.</summary>
        public IEnumerable<UserViewItemModel> UserViews => _userViews;

        /// <summary>When the markup was last changed, and by whom.</summary>
        public DateTime? LastModified => MarkupData.LastModified;

        public string LastModifier => MarkupData.LastModifier;

        /// <summary>Whether the user may clear the markup's name; most markups need one.</summary>
        public virtual bool NameCanBeEmpty => false;

        /// <summary>The view models (list rows) that show this markup.</summary>
        public List<IMarkupViewModel> ViewModels => _viewModels;

        #endregion

        #region Names

        /// <summary>True when another markup of the same group already has the name.</summary>
        public static bool IsNameAlreadyUsed(MarkupModel markupModel, string name)
        {
            var markups = markupModel?.MarkupGroupModel?.MarkupModels;
            return markups != null && markups.Any(m => !ReferenceEquals(m, markupModel) && m.Name == name);
        }

        /// <summary>
        /// The name itself when no other markup of the group has it, else the first of
        /// "name (1)", "name (2)", ... that is free.
        /// </summary>
        public static string GetUniqueName(MarkupModel markupModel, string name)
        {
            if (!IsNameAlreadyUsed(markupModel, name))
                return name;
            for (int index = 1; ; index++)
            {
                string candidate = $"{name} ({index})";
                if (!IsNameAlreadyUsed(markupModel, candidate))
                    return candidate;
            }
        }

        /// <summary>Recomputes the name from the markup's values; markups whose name shows a value override it.</summary>
        protected virtual void UpdateName()
        {
        }

        public virtual void OnNameChanged()
        {
            _nameSubject.OnNext(Name);
            _viewModels.ForEach(viewModel => viewModel.OnNameChanged());
            RedrawTextBox();
        }

        public virtual void CommentsUpdated()
        {
            RedrawTextBox();
        }

        public virtual void HyperlinkUpdated()
        {
        }

        #endregion

        #region View models and user views

        public void AddViewModel(IMarkupViewModel markupViewModel)
        {
            if (!_viewModels.Contains(markupViewModel))
                _viewModels.Add(markupViewModel);
        }

        /// <summary>Forgets every view model (the markup's rows are being deleted).</summary>
        public void ClearViewModel()
        {
            _viewModels.Clear();
        }

        public void RemoveViewModel(IMarkupViewModel markupViewModel)
        {
            _viewModels.Remove(markupViewModel);
        }

        public void NotifyOfImageIndexChanged()
        {
            _viewModels.ForEach(viewModel => viewModel.OnImageIndexChanged());
        }

        public void NotifyOfOtherUserViewsChanged()
        {
            _viewModels.ForEach(viewModel => viewModel.OnOtherUserViewsChanged());
        }

        public void NotifyOfRemoveFromView(UserViewItemModel userViewItemModel)
        {
            _viewModels.ForEach(viewModel => viewModel.OnRemovedFromView(userViewItemModel));
        }

        public virtual void NotifyOfMarkupDeleted()
        {
            _viewModels.ToList().ForEach(viewModel => viewModel.OnMarkupDeleted());
        }

        /// <summary>
        /// Links the markup to a user view. addToUserViewsData also records the view's id in the
        /// markup's saved data; applyState draws the markup at once in the views showing that
        /// user view (a child markup is drawn with its parent instead).
        /// </summary>
        public void AddUserView(UserViewItemModel userViewItemModel, bool addToUserViewsData = true, bool applyState = true)
        {
            if (!_userViews.Contains(userViewItemModel))
                _userViews.Add(userViewItemModel);
            var viewId = userViewItemModel.ViewData.ViewId.ToString();
            if (addToUserViewsData && !MarkupData.Views.Contains(viewId))
                MarkupData.Views.Add(viewId);
            if (applyState)
                userViewItemModel.ConnectedViews.ForEach(graphics3DView => graphics3DView.IncludeMarkupToView(this));
        }

        public void RemoveUserView(UserViewItemModel userViewItemModel)
        {
            _userViews.Remove(userViewItemModel);
            MarkupData.Views.Remove(userViewItemModel.ViewData.ViewId.ToString());
        }

        #endregion

        #region Graphics

        /// <summary>Makes the markup's graphics for one view: by default its note box.</summary>
        protected virtual MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
            CreateMarkupNoteText(markupGraphicsModel, graphicsView);
            return markupGraphicsModel;
        }

        /// <summary>Adds the markup to the group of its kind in the given model.</summary>
        public abstract void AddToGraphicsModel(GraphicsModel graphicsModel);

        /// <summary>Fills new markup data with the model's defaults (fonts, colours).</summary>
        public virtual void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
        {
            MarkupTextModel.InitializeDefaultMarkupData(markupData, graphicsModel);
        }

        /// <summary>Called once the markup's data is complete.</summary>
        public virtual void Initialize()
        {
            UpdateName();
        }

        /// <summary>Draws the markup in a view, moved to its insert point.</summary>
        public virtual void AddMarkupToView(GraphicsView graphicsView)
        {
            MarkupGraphicsModel markupGraphicsModel = CreateMarkupGraphicsModel(graphicsView);
            if (markupGraphicsModel == null)
                return;
            AddMarkupGraphicsModel(markupGraphicsModel);
            Point3D insertPoint = InsertPoint;
            markupGraphicsModel.AddToView(graphicsView, new Point((float)insertPoint.X, (float)insertPoint.Y, (float)insertPoint.Z));
            ApplyVisibility(Visible);
        }

        /// <summary>Draws the markup in a view unless it is drawn there already.</summary>
        public void AddMarkupToViewAtInsertPoint(GraphicsView graphicsView)
        {
            if (MarkupGraphicsModels.All(m => m.GraphicsView != graphicsView))
                AddMarkupToView(graphicsView);
        }

        /// <summary>Includes the markup in a view.</summary>
        public virtual void IncludeToView(GraphicsView graphicsView)
        {
            AddMarkupToViewAtInsertPoint(graphicsView);
        }

        protected void AddMarkupGraphicsModel(MarkupGraphicsModel markupGraphicsModel)
        {
            MarkupGraphicsModels.Add(markupGraphicsModel);
            if (StayOnTop)
                markupGraphicsModel.SetDepthRange();
        }

        public void RemoveFromView(GraphicsView graphicsView)
        {
            foreach (MarkupGraphicsModel markupGraphicsModel in MarkupGraphicsModels.Where(m => m.GraphicsView == graphicsView).ToList())
            {
                markupGraphicsModel.Dispose();
                MarkupGraphicsModels.Remove(markupGraphicsModel);
            }
        }

        /// <summary>Removes the markup's graphics from every view.</summary>
        public virtual void DeleteGraphicsModels()
        {
            DisposeGraphicsModels();
        }

        protected void DisposeGraphicsModels()
        {
            MarkupGraphicsModels.ForEach(m => m.Dispose());
            MarkupGraphicsModels.Clear();
        }

        /// <summary>Draws the markup anew in every view it was drawn in.</summary>
        public void RecreateMarkupGraphicsModels()
        {
            var graphicsViews = MarkupGraphicsModels.Select(m => m.GraphicsView).Where(view => view != null).Distinct().ToList();
            DisposeGraphicsModels();
            graphicsViews.ForEach(AddMarkupToView);
        }

        /// <summary>Draws the markup anew in its views and updates the canvas.</summary>
        public void UpdateViews()
        {
            RecreateMarkupGraphicsModels();
            MarkupGroupModel?.GraphicsModel?.UpdateCanvas();
        }

        /// <summary>Makes the note box that shows the markup's name, comments and colours.</summary>
        protected virtual MarkupTextModel CreateMarkupNoteText(MarkupGraphicsModel markupGraphicsModel, GraphicsView graphicsView,
            IconModel iconModel = null, bool setDepthRange = true)
        {
            GraphicsModel graphicsModel = MarkupGroupModel.GraphicsModel;
            var markupTextModel = new MarkupTextModel(markupGraphicsModel, Name, NoteFont, NoteColor, NoteBackgroundColor, graphicsModel)
            {
                HasComments = !string.IsNullOrEmpty(Comments),
                IconModel = iconModel,
            };
            markupTextModel.DrawBoxedText(graphicsView);
            if (setDepthRange)
                markupTextModel.SetDepthRange();
            markupGraphicsModel.NoteTextModel = markupTextModel;
            markupGraphicsModel.Items.Add(markupTextModel);
            return markupTextModel;
        }

        /// <summary>Sets the scale the markup's geometry is drawn at, and draws it anew when asked.</summary>
        public void SetMarkupGeometryScale(double geometryScale, bool render = true)
        {
            MarkupData.MarkupGeometryScale = geometryScale;
            if (render)
                RecreateMarkupGraphicsModels();
        }

        /// <summary>Writes the current name in every view's note box.</summary>
        public virtual void RedrawTextBox()
        {
            foreach (MarkupGraphicsModel markupGraphicsModel in MarkupGraphicsModels)
            {
                MarkupTextModel noteTextModel = markupGraphicsModel.NoteTextModel;
                if (noteTextModel == null)
                    continue;
                noteTextModel.HasComments = !string.IsNullOrEmpty(Comments);
                noteTextModel.SetMarkupText(Name);
                noteTextModel.RedrawBox(markupGraphicsModel.GraphicsView);
            }
        }

        public bool HasComments => !string.IsNullOrEmpty(Comments);

        /// <summary>Makes the graphic items of the given kind selectable or not, in every view.</summary>
        public void SetGraphicItemsSelectability<T>(HPS.Selectability.Value value) where T : MarkupGraphicItemModel
            => DoActionOnMarkupGraphicItemModel<T>(item => item.SetSelectability(value));

        /// <summary>Runs the action on every graphic item of the given kind in every view.</summary>
        public void DoActionOnMarkupGraphicItemModel<T>(Action<T> action) where T : MarkupGraphicItemModel
        {
            foreach (T item in MarkupGraphicsModels.SelectMany(m => m.Items).OfType<T>().ToList())
                action(item);
        }

        protected virtual void ApplyVisibility(bool isVisible)
        {
            foreach (MarkupGraphicsModel markupGraphicsModel in MarkupGraphicsModels)
                markupGraphicsModel.SetVisible(isVisible);
        }

        /// <summary>Draws the markup's items over the model (overlay) or in the scene's depth order.</summary>
        public virtual void SetOverlay(bool enable)
        {
            HPS.Drawing.Overlay attribute = enable ? HPS.Drawing.Overlay.Default : HPS.Drawing.Overlay.None;
            DoActionOnMarkupGraphicItemModel<MarkupGraphicItemModel>(item => item.MarkupItemSegment.GetDrawingAttributeControl().SetOverlay(attribute));
        }

        /// <summary>Markups that show the shells they measure highlight them; others have none.</summary>
        public virtual void HighlightShells(bool enable)
        {
        }

        /// <summary>Applies the markup's translation to the given graphics model; false when nothing changed.</summary>
        public virtual bool UpdateTransform(MarkupGraphicsModel markupGraphicsModel = null) => false;

        /// <summary>Writes the files a markup keeps beside a saved model (e.g. images); most keep none.</summary>
        public virtual void ExportFiles(string modelFolderPath, string imageGuid)
        {
        }

        /// <summary>Forgets an assembly item the markup refers to (the item is being removed).</summary>
        public virtual void RemoveAssociatedAssemblyItemModel(AssemblyItemModel assemblyItemModel)
        {
        }

        /// <summary>Refreshes what the markup derives from its assembly items after they changed.</summary>
        public virtual void UpdateDataRelatedToAssociatedAssemblyItemModels()
        {
        }

        public virtual void Highlight()
        {
            MarkupGraphicsModels.ForEach(m => m.Highlight());
            IsHighlighted = true;
        }

        public virtual void Unhighlight()
        {
            MarkupGraphicsModels.ForEach(m => m.Unhighlight());
            IsHighlighted = false;
        }

        public void HighlightForDragging()
        {
            MarkupGraphicsModels.ForEach(m => m.HighlightForDragging());
        }

        public void UnhighlightForDragging()
        {
            MarkupGraphicsModels.ForEach(m => m.UnhighlightForDragging());
        }

        /// <summary>Moves the markup in every view and keeps the move in its data.</summary>
        public virtual void Translate(float deltaX, float deltaY, float deltaZ)
        {
            MarkupGraphicsModels.ForEach(m => m.Translate(deltaX, deltaY, deltaZ));
            Translation += new HPS.Vector(deltaX, deltaY, deltaZ);
        }

        /// <summary>
        /// The bottom-right corner of the markup's note in the given view, in pixels or in screen
        /// space; false when the markup shows no note there.
        /// </summary>
        public bool GetBottomRightCorner(GraphicsView graphicsView, out Point corner, bool inPixels = false)
        {
            corner = default;
            MarkupTextModel noteTextModel = MarkupGraphicsModels.FirstOrDefault(m => m.GraphicsView == graphicsView)?.NoteTextModel;
            if (noteTextModel == null)
                return false;
            corner = noteTextModel.GetBottomRightCorner();
            return inPixels || graphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Pixel, corner, Coordinate.Space.Screen, out corner);
        }

        public void ViewSizeChanged(GraphicsView graphicsView)
        {
            foreach (MarkupGraphicsModel markupGraphicsModel in MarkupGraphicsModels.Where(m => m.GraphicsView == graphicsView))
                markupGraphicsModel.ViewSizeChanged(graphicsView);
        }

        /// <summary>True when one of the markup's views draws it in the segment.</summary>
        public bool HasMarkupSegment(SegmentKey segmentKey)
        {
            return MarkupGraphicsModels.Any(m => m.MarkupSegment != null && m.MarkupSegment.Equals(segmentKey));
        }

        /// <summary>The markups that belong to this one (a bounding box's measures); none by default.</summary>
        public virtual List<MarkupModel> GetChildren()
        {
            return null;
        }

        #endregion

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                DisposeGraphicsModels();
                _nameSubject.OnCompleted();
                _nameSubject.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
