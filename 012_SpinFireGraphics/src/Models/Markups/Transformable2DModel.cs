namespace SpinFire.Graphics.Models.Markups;

using HPS;

using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;

using IO.Data.Markups.Shapes;

using Interfaces;

using LinearAlgebra.Primitives;

using Visualize.Utilities;

/// <summary>
/// The model of a transformable 2 dimensions markup
/// </summary>
public abstract class Transformable2DModel : ShapeModel, ITransformable2DModel
{
    #region - Protected attributes

    /// <summary>
    /// The markup graphics model
    /// </summary>
    protected MarkupGraphicsModel _markupGraphicsModel;

    #endregion

    #region - MarkupModel overrides

    /// <summary>
    /// <see cref="MarkupModel.CreateMarkupGraphicsModel"/>
    /// </summary>
    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        // The model is kept in a field so that later transform updates can reach its segment
        // without being passed it.
        _markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
        return _markupGraphicsModel;
    }

    #endregion

    #region - ShapeModel overrides

    /// <summary>
    /// <see cref="MarkupModel.DeleteGraphicsModels"/>
    /// </summary>
    public override void DeleteGraphicsModels()
    {
        // Clearing the flag makes the next UpdateTransform measure the original size again from
        // the newly created segment.
        _markupGraphicsModel = null;
        _missingOriginalDimensions = false;
        base.DeleteGraphicsModels();
    }

    /// <summary>
    /// <see cref="ShapeModel.UpdateTransform"/>
    /// </summary>
    public override bool UpdateTransform(MarkupGraphicsModel markupGraphicsModel = null)
    {
        // The graphics model passed in is used only while no model is cached; once one is cached,
        // the argument is ignored.
        if (_markupGraphicsModel == null)
        {
            if (markupGraphicsModel == null)
            {
                return false;
            }

            _markupGraphicsModel = markupGraphicsModel;
        }

        #region - Update scale

        // Despite its name, this flag is true once the original dimensions have been measured.
        if (!_missingOriginalDimensions)
        {
            // Get the segment origin width and height
            BoundingBoxUtilities.GetSegmentBoundingBox(_markupGraphicsModel.MarkupSegment, out var points);
            // Bounding box points[0] is the minimum and points[1] is the maximum corner, so their
            // difference gives the unscaled size.
            var originalWidthAndLength = points[1] - points[0];

            _originalWidth = originalWidthAndLength.x;
            _originalHeight = originalWidthAndLength.y;

            // We don't have a stored width and height, i.e. markup loaded from file or just first time
            // instanced, initialize them with the markup rectangle (which coordinates should be {0,0} to
            // {1,1} - even if draw at the insert point position)
            if (!Transformable2DData.IsLoaded)
            {
                Transformable2DData.Width = _originalWidth;
                Transformable2DData.Height = _originalHeight;
            }

            // Don't do the above every time we update this shape
            _missingOriginalDimensions = true;
        }

        #endregion

        // Update shape-with-text transform (scale, rotation & position)
        MatrixKit modellingMatrix = MatrixKit.GetDefault();
        // The insert point plus the accumulated Translation sets where the markup appears.
        var cameraLocationRelativeToDrawingPlane = InsertPoint;
        Point position = cameraLocationRelativeToDrawingPlane.ToHpsPoint() + Translation;
        // The scale is the stored size divided by the unscaled size. For example, a stored Width
        // of 3 over an original width of 1.5 gives 2. An original size of 0 would make the divisor
        // zero. Z is scaled by 0, which flattens the markup into the plane.
        modellingMatrix.Scale((float)Transformable2DData.Width / _originalWidth, (float)Transformable2DData.Height / _originalHeight, 0.0f);
        // The angle is negated, so a positive stored Rotation turns the opposite way from the
        // modelling kit's own positive direction. The rotation is applied after scaling and before
        // translating, so the shape turns about its own origin.
        modellingMatrix.Rotate(0.0f, 0.0f, (float)-Transformable2DData.Rotation);
        modellingMatrix.Translate(position.x, position.y, 0.0f);

        _markupGraphicsModel.MarkupSegment.SetModellingMatrix(modellingMatrix);

        // Listeners are told only after the matrix has been applied to the segment.
        OnTransformed();

        return true;
    }

    /// <see cref="MarkupModel.Translate"/>
    public override void Translate(float deltaX, float deltaY, float deltaZ)
    {
        // A locked markup ignores moves entirely; Translation does not build up while it is
        // locked.
        if (LockPosition)
        {
            return;
        }

        // The offset is added to Translation rather than to InsertPoint, so the original insert
        // point is kept.
        Translation += new Vector(deltaX, deltaY, deltaZ);
        UpdateTransform();
    }

    /// <see cref="ITransformable2DModel.Transform"/>
    public bool Transform(Point position, float width, float height, float rotation)
    {
        // Each value is taken only when it is usable; a locked markup keeps its place.
        bool transformed = false;
        if (!LockPosition && !float.IsNaN(position.x) && !float.IsNaN(position.y))
        {
            Translation = position - InsertPoint.ToHpsPoint();
            transformed = true;
        }

        if (width > 0 && !float.IsInfinity(width))
        {
            Transformable2DData.Width = width;
            transformed = true;
        }

        if (height > 0 && !float.IsInfinity(height))
        {
            Transformable2DData.Height = height;
            transformed = true;
        }

        if (!float.IsNaN(rotation) && !float.IsInfinity(rotation))
        {
            Transformable2DData.Rotation = rotation;
            transformed = true;
        }

        return transformed && UpdateTransform();
    }

    #endregion

    #region - Private attributes

    /// <summary>
    /// True if the original dimensions (width & height) were calculated
    /// </summary>
    private bool _missingOriginalDimensions;

    /// <summary>
    /// The original width (this is the width with scale factor == 1)
    /// </summary>
    private float _originalWidth;

    /// <summary>
    /// The original height (this is the height with scale factor == 1)
    /// </summary>
    private float _originalHeight;

    #endregion

    #region - Accessors

    /// <summary>Where the shape is drawn: its insert point moved by its translation.</summary>
    protected Point Position => InsertPoint.ToHpsPoint() + Translation;

    /// <summary>
    /// <see cref="Transformable2DData"/>
    /// </summary>
    public Transformable2DData Transformable2DData { get; private set; }

    /// <summary>
    /// <see cref="Transformable2DData.Rotation"/>
    /// </summary>
    protected float Rotation
    {
        get => (float)Transformable2DData.Rotation;
    }

    /// <summary>
    /// <see cref="Transformable2DData.Width"/>
    /// </summary>
    protected float Width
    {
        get => (float)Transformable2DData.Width;
    }

    /// <summary>
    /// <see cref="Transformable2DData.Height"/>
    /// </summary>
    protected float Height
    {
        get => (float)Transformable2DData.Height;
    }

    /// <summary>
    /// <see cref="ITransformable2DModel.Position"/>
    /// </summary>
    Point ITransformable2DModel.Position
    {
        get => Position;
    }

    /// <summary>
    /// <see cref="ITransformable2DModel.Rotation"/>
    /// </summary>
    float ITransformable2DModel.Rotation
    {
        get => Rotation;
    }

    /// <summary>
    /// <see cref="ITransformable2DModel.Width"/>
    /// </summary>
    float ITransformable2DModel.Width
    {
        get => Width;
    }

    /// <summary>
    /// <see cref="ITransformable2DModel.Height"/>
    /// </summary>
    float ITransformable2DModel.Height
    {
        get => Height;
    }

    #endregion

    #region - Constructors

    /// <summary>
    /// Initialize a 2D markup shape
    /// </summary>
    protected Transformable2DModel(MarkupType markupType, MarkupGroupModel markupGroupModel,
        Transformable2DData transformable2DData)
        : base(markupType, markupGroupModel, transformable2DData)
    {
        Transformable2DData = transformable2DData;
    }

    #endregion
}
