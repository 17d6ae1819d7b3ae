/*
 * Defines measurement markup models that keep a shared markup data object, format a display name
 * from it, and draw graphics for it in a view. Most static Create factories fill a data object,
 * construct the model around it, optionally set the geometry scale, and then call Initialize, in
 * that order. Unit and material setters write to the shared data, rebuild the name and then redraw
 * the text box, so the label stays in step with the stored values. The minimum thickness and
 * minimum distance models measure geometry later, inside a function that receives a cancellation
 * token. That function is handed to a placeholder markup, which yields a task and its cancellation
 * source.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Circular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize;
using SpinFire.Visualize.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Point = HPS.Point;
using Vector = HPS.Vector;
using EventHandler = System.EventHandler;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// The WeightDimensionModel class provides support to perform measures of both weight and center of mass from a specified model.
    /// </summary>
    public partial class WeightDimensionModel : LengthDimensionModel
    {
        #region Member Variables
        /// <summary>
        /// Backing list for Materials; the MarkupMaterial setter passes it to Select on the newly
        /// chosen material.
        /// </summary>
        private readonly BindableCollection<MaterialViewModel> _materials = [];
        /// <summary>
        /// The same data instance is passed to the base constructor, so writes through this field
        /// change the markup's stored data.
        /// </summary>
        private readonly WeightDimensionData _weightDimensionData;
        /// <summary>
        /// Environment graphics model that supplies the default weight unit, the environment unit
        /// for comparison, and the context for weight formatting.
        /// </summary>
        private readonly Graphics3DModel _graphics3DModel;
        private MaterialViewModel _markupMaterial;
        /// <summary>
        /// Seeded from the graphics model's weight unit in the constructor, so a new markup starts
        /// matching the environment.
        /// </summary>
        private WeightUnitOptionModel.WeightUnit _weightUnit;
        #endregion // Member Variables

        #region Events
        /// <summary>
        /// Raised only after WeightUnit actually changes value and the label has been redrawn.
        /// </summary>
        public event EventHandler WeightUnitChanged;
        #endregion // Events

        #region Properties
        /// <inheritdoc />
        public override int ImageIndex => 3;

        /// <summary>
        /// Gets or sets physical property material.
        /// </summary>
        public MaterialViewModel MarkupMaterial
        {
            get => _markupMaterial;
            set
            {
                // Assigning the current material again skips the data rewrite and the redraw; a
                // null value is not accepted, since Select and Key are read from it.
                if (_markupMaterial != value)
                {
                    _markupMaterial = value;
                    _markupMaterial.Select(Materials);
                    // Replaces the stored material list with one entry built from the new
                    // material, so any earlier multi-material list is dropped.
                    _weightDimensionData.Materials = new[]
                    {
                        new PhysicalPropertiesData.SelectedMaterial
                        {
                            MaterialKey = value.Key,
                            MaterialDensity = value.Density,
                            MaterialName = value.Name,
                        },
                    };
                    // Weight is cleared before UpdateName, so FormatWeight receives a weight of 0
                    // together with the stored volume and the new material.
                    _weightDimensionData.Weight = 0;
                    UpdateName();
                    // Runs after UpdateName so the redrawn text box shows the new name.
                    RedrawTextBox();
                }
            }
        }

        /// <summary>
        /// Exposes the same collection instance for binding; nothing in this class replaces it.
        /// </summary>
        public BindableCollection<MaterialViewModel> Materials => _materials;

        /// <inheritdoc />
        public override bool UnitsAsEnvironment => _graphics3DModel.WeightUnit == WeightUnit;

        /// <summary>
        /// Gets or sets units used to convey weight of an item.
        /// </summary>
        public WeightUnitOptionModel.WeightUnit WeightUnit
        {
            get => _weightUnit;
            set
            {
                // An unchanged unit returns early, so the weight is not reset and
                // WeightUnitChanged is not raised.
                if (_weightUnit == value) return;
                _weightUnit = value;
                // Same reset as the material setter: FormatWeight then gets weight 0 with the new
                // unit.
                _weightDimensionData.Weight = 0;
                UpdateName();
                RedrawTextBox();
                // Raised last, so handlers see the updated name and text box.
                WeightUnitChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Read live from the graphics model, so it follows later changes to the environment unit.
        /// </summary>
        public WeightUnitOptionModel.WeightUnit EnvironmentWeightUnit => _graphics3DModel.WeightUnit;
        #endregion // Properties

        #region Methods

        /// <inheritdoc />
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            // Builds the note text first and then a leader from the insert point to the center of
            // mass.
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

            CreateMarkupNoteText(markupGraphicsModel, graphicsView);

            var leaderLineModel = new LeaderLineModel(
                graphicsView.GraphicsModel,
                markupGraphicsModel.MarkupSegment,
                LineColor,
                false,
                true,
                ArrowColor,
                false,
                true,
                false
            );
            // The leader starts at the markup's insert point and ends at the stored center of
            // mass, both converted to HPS points.
            leaderLineModel.DrawLeader(
                InsertPoint.ToHpsPoint(),
                _weightDimensionData.CenterOfMass.ToHpsPoint());
            // Adding the leader to Items makes it part of this markup's graphics.
            markupGraphicsModel.Items.Add(leaderLineModel);

            return markupGraphicsModel;
        }

        /// <inheritdoc />
        protected override void UpdateName()
            => Name = MarkupUtilities.FormatWeight(
                _graphics3DModel,
                _weightUnit,
                _markupMaterial,
                DisplayUnits,
                _weightDimensionData.Volume,
                _weightDimensionData.Weight,
                DecimalPlaces);

        /// <summary>
        /// Returns null after showing an error box when the mass calculation failed; otherwise it
        /// returns an initialized model whose data comes from the calculation result.
        /// </summary>
        internal static WeightDimensionModel Create
        (
            Graphics3DModel graphicsModel,
            in Point3D insertPoint,
            PhysicalProperty propertyType,
            ProximityToSurfaceInformation massProps,
            PhysicalPropertiesData.PhysicalPropertiesCalculationData calculationData,
            PhysicalPropertiesData.SelectedMaterial[] selectedMaterials,
            in Point3D graphicsInsertPoint
        )
        {
            // Guard on the calculation result; no model is built for a failed calculation.
            if (!massProps.IsSuccessful)
            {
                // Title and message come from application resources looked up by key.
                SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("CouldNotCalculateWeight").ToString(),
                    Application.Current.TryFindResource("PhysicalPropertyCalculationFailed").ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            // The graphics model's selected material always fills the top-level material fields,
            // even when selectedMaterials is supplied.
            string graphicsKey = graphicsModel.SelectedMaterial.Key;
            string graphicsName = graphicsModel.SelectedMaterial.Name;
            double graphicsDensity = graphicsModel.SelectedMaterial.Density;

            var materials = selectedMaterials;
            // Falls back to a one-entry list from the graphics model's material when the list is
            // null, empty, or its first key is null or empty; for example an empty array becomes
            // one entry with the graphics material's key, name and density.
            if (selectedMaterials == null || selectedMaterials.Length == 0 ||
                string.IsNullOrEmpty(selectedMaterials[0].MaterialKey))
            {
                materials = new[]
                {
                    new PhysicalPropertiesData.SelectedMaterial
                    {
                        MaterialKey = graphicsKey,
                        MaterialName = graphicsName,
                        MaterialDensity = graphicsDensity,
                    },
                };
            }

            // Center of mass, surface, volume and weight are copied from the calculation result;
            // InsertPoint takes the graphics insert point, not insertPoint.
            var data = new WeightDimensionData
            {
                MaterialKey = graphicsKey,
                MaterialName = graphicsName,
                MaterialDensity = graphicsDensity,
                CenterOfMass = massProps.CenterOfMass,
                Surface = massProps.DerivedSurface,
                Volume = massProps.DerivedVolume,
                Weight = massProps.DependentWeight,
                Materials = materials,
                PropertyType = propertyType,
                CalculationData = calculationData,
                InsertPoint = graphicsInsertPoint,
            };

            // The constructor seeds the weight unit from graphicsModel, and Initialize must follow
            // before the model is returned.
            var markupModel = new WeightDimensionModel(graphicsModel, data);
            markupModel.Initialize();

            return markupModel;
        }

        /// <inheritdoc />
        public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
        {
            // Material defaults are set only when the data is WeightDimensionData and the model is
            // a Graphics3DModel; otherwise only the base defaults apply.
            var weightDimensionData = markupData as WeightDimensionData;
            if (weightDimensionData is not null && graphicsModel is Graphics3DModel graphics3DModel)
            {
                weightDimensionData.Initialize(graphics3DModel.SelectedMaterial.Name,
                    graphics3DModel.SelectedMaterial.Density);
            }

            // The base call still runs, and it sets the length unit from the graphics model.
            base.InitializeDefaultMarkupData(markupData, graphicsModel);
        }
        #endregion // Methods

        /// <summary>
        /// Passes MarkupType.Weight and the data to the length base, keeping references to both.
        /// </summary>
        public WeightDimensionModel(Graphics3DModel graphics3DModel, WeightDimensionData weightDimensionData)
            : base(MarkupType.Weight, graphics3DModel, weightDimensionData)
        {
            _graphics3DModel = graphics3DModel;
            _weightDimensionData = weightDimensionData;
            // Starts in the environment's weight unit, so UnitsAsEnvironment is true right after
            // construction.
            _weightUnit = graphics3DModel.WeightUnit;
        }
    }

    /// <summary>
    /// The CircleByThreeVerticesModel class provides support to measure a circle passing through three points.
    /// </summary>
    public class CircleByThreeVerticesModel : ArcDimensionModel
    {
        #region Member Variables
        /// <summary>
        /// Same data instance the base constructor receives.
        /// </summary>
        private readonly CircleByThreeVerticesData _circleByThreeVerticesData;
        /// <summary>
        /// Computed once as twice the radius in the constructor; being readonly, it does not follow
        /// later radius changes.
        /// </summary>
        private readonly double _diameter;
        #endregion // Member Variables

        #region Methods
        /// <summary>
        /// Returns null when the three-point circle helper reports that no circle could be built;
        /// otherwise it returns an initialized model.
        /// </summary>
        public static CircleByThreeVerticesModel Create(GraphicsModel graphicsModel,
            in Point3D anchorPoint1,
            in Point3D anchorPoint2,
            in Point3D anchorPoint3,
            in Point3D insertPoint,
            bool showCenterPointCoordinates = true,
            double geometryScale = 1)
        {
            bool isValid = Utilities.MathUtilities.CreateCircleByThreePoints(
                anchorPoint1,
                anchorPoint2,
                anchorPoint3,
                out CircleParameters circleParameters);

            if (!isValid)
                return null;
            // Radius from the helper feeds both the stored radius and the arc length.
            double radius = circleParameters.Radius;

            // Arc length is set to the full circumference from the helper, since the markup spans
            // the whole circle.
            var circleByThreeVerticesData = new CircleByThreeVerticesData
            {
                Center = circleParameters.Center,
                Radius = radius,
                FirstPoint = anchorPoint1,
                SecondPoint = anchorPoint2,
                ThirdPoint = anchorPoint3,
                InsertPoint = insertPoint,
                ArcLength = Utilities.MathUtilities.GetCircumference(radius),
                ShowCenterPointCoordinates = showCenterPointCoordinates,
                CalculationType = default,
            };
            CircleByThreeVerticesModel circleByThreeVerticesModel =
                new CircleByThreeVerticesModel(graphicsModel, circleByThreeVerticesData);
            // Scale is applied before Initialize; the false argument is passed as given.
            circleByThreeVerticesModel.SetMarkupGeometryScale(geometryScale, false);
            circleByThreeVerticesModel.Initialize();

            return circleByThreeVerticesModel;
        }
        #endregion // Methods

        /// <summary>
        /// Fixes the markup type to CircleByThreeVertices and derives the diameter from the data's
        /// radius.
        /// </summary>
        public CircleByThreeVerticesModel(GraphicsModel graphicsModel,
            CircleByThreeVerticesData circleByThreeVerticesData)
            : base(MarkupType.CircleByThreeVertices, graphicsModel, circleByThreeVerticesData)
        {
            _circleByThreeVerticesData = circleByThreeVerticesData;
            // For a stored radius of 2.5 this gives 5.
            _diameter = _circleByThreeVerticesData.Radius * 2;
        }
    }

    /// <summary>
    /// The LengthDimensionModel class provides support to perform measures in terms of linear distances.
    /// </summary>
    public class LengthDimensionModel : DimensionModel
    {
        #region Member Variables
        /// <summary>
        /// Holds the unit and the other length values; LengthUnit reads and writes through it.
        /// </summary>
        private readonly LengthDimensionData _lengthDimensionData;
        /// <summary>
        /// Graphics model given at construction; CalibrationFactor is read from it on every access.
        /// </summary>
        private readonly GraphicsModel _hpsModel;
        #endregion // Member Variables

        #region Events
        /// <summary>
        /// Raised only when the LengthUnit property setter changes the unit, not by SetLengthUnit.
        /// </summary>
        public event EventHandler LengthUnitChanged;
        #endregion // Events

        #region Properties
        /// <summary>
        /// Forwards the graphics model's current factor without caching it.
        /// </summary>
        public double CalibrationFactor => _hpsModel.CalibrationFactor;

        /// <summary>
        /// Gets or sets units used to convey lengths.
        /// </summary>
        public LengthUnit LengthUnit
        {
            // The unit lives in the data object, not in a field of this class.
            get => _lengthDimensionData.LengthUnit;
            set
            {
                // An unchanged unit returns early, so no redraw, recalculation or event happens.
                if (_lengthDimensionData.LengthUnit == value) return;
                // Order matters: the unit is stored and the label redrawn, then the UpdateLength
                // hook recalculates, then the event fires.
                SetLengthUnit(value);
                UpdateLength(value);
                LengthUnitChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Compares with the group graphics model's length unit; WeightDimensionModel overrides
        /// this to compare weight units.
        /// </summary>
        public virtual bool UnitsAsEnvironment => MarkupGroupModel.GraphicsModel.LengthUnit == LengthUnit;
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Rebuilds the label and redraws it without changing any stored data.
        /// </summary>
        public virtual void UpdateNameAfterCalibration()
        {
            UpdateName();
            RedrawTextBox();
        }

        /// <summary>
        /// Stores the unit and redraws, but neither calls UpdateLength nor raises
        /// LengthUnitChanged.
        /// </summary>
        public void SetLengthUnit(LengthUnit value)
        {
            _lengthDimensionData.LengthUnit = value;
            UpdateName();
            RedrawTextBox();
        }

        /// <summary>
        /// Recalculates length properties of a markup.
        /// </summary>
        /// <param name="lengthUnit">Units to be used to convey lengths.</param>
        public virtual void UpdateLength(LengthUnit lengthUnit)
        {
        }

        /// <summary>
        /// markupData must be LengthDimensionData; any other type yields null from the as-cast and
        /// the Initialize call throws.
        /// </summary>
        public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
        {
            (markupData as LengthDimensionData).Initialize(graphicsModel.LengthUnit);
            // Base defaults run after the length unit is set from the graphics model.
            base.InitializeDefaultMarkupData(markupData, graphicsModel);
        }
        #endregion // Methods

        /// <summary>
        /// Protected, so only derived markup types create length dimensions; both references are
        /// kept for unit and calibration access.
        /// </summary>
        protected LengthDimensionModel(MarkupType markupType, GraphicsModel graphicsModel,
            LengthDimensionData lengthDimensionData, bool canBeRelativeToCoordinateSystem = true,
            CoordinateSystemModel relativeCoordinateSystem = null)
            : base(markupType, graphicsModel, lengthDimensionData, canBeRelativeToCoordinateSystem,
                relativeCoordinateSystem)
        {
            _hpsModel = graphicsModel;
            _lengthDimensionData = lengthDimensionData;
        }
    }

    /// <summary>
    /// The MinimumDistanceBetweenEdgesModel class provides support to perform measurement of a distance between an edge points.
    /// </summary>
    public class MinimumDistanceBetweenEdgesModel : DistanceModel
    {
        #region Member Variables
        /// <summary>
        /// Holds the two edge point arrays drawn as highlighted lines.
        /// </summary>
        private readonly MinimumDistanceBetweenEdgesData _minimumDistanceBetweenEdgesData;
        #endregion // Member Variables

        #region Methods

        /// <summary>
        /// Creates MarkupGraphicsModel.
        /// </summary>
        /// <param name="graphicsView">Graphics view used to create graphic.</param>
        /// <returns>MarkupGraphicsModel created.</returns>
        /// <inheritdoc />
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            // Base graphics are built first, and the two highlighted edges are added to the same
            // markup segment.
            MarkupGraphicsModel markupGraphicsModel = base.CreateMarkupGraphicsModel(graphicsView);

            // One insert point is shared by both highlighted lines.
            Point p = InsertPoint.ToHpsPoint();

            var hpsLine = new LineModel(markupGraphicsModel.MarkupSegment);
            // First edge is drawn from its points, with the insert point passed alongside them.
            hpsLine.CreateHighlightedLineModel(
                markupGraphicsModel,
                _minimumDistanceBetweenEdgesData.FirstEdgePoints.ToHpsPoints(),
                p);

            var hpsLine2 = new LineModel(markupGraphicsModel.MarkupSegment);
            // Second edge is drawn the same way in a separate LineModel.
            hpsLine2.CreateHighlightedLineModel(
                markupGraphicsModel,
                _minimumDistanceBetweenEdgesData.SecondEdgePoints.ToHpsPoints(),
                p);

            return markupGraphicsModel;
        }

        /// <summary>
        /// Builds the data from the anchors, edges, insert point and distance type, then scales and
        /// initializes the model.
        /// </summary>
        public static MinimumDistanceBetweenEdgesModel Create
        (
            GraphicsModel graphicsModel,
            in Point3D anchorPoint1,
            in Point3D anchorPoint2,
            Point3D[] firstEdgePoints,
            Point3D[] secondEdgePoints,
            in Point3D insertPoint,
            DistanceType distanceType,
            double geometryScale
        )
        {
            // Edge point arrays are stored by reference, not copied.
            var data = new MinimumDistanceBetweenEdgesData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                FirstEdgePoints = firstEdgePoints,
                SecondEdgePoints = secondEdgePoints,
                InsertPoint = insertPoint,
                DistanceType = distanceType,
            };

            var markupModel = new MinimumDistanceBetweenEdgesModel(graphicsModel, data);
            // Scale is applied before Initialize, as in the other factories.
            markupModel.SetMarkupGeometryScale(geometryScale, false);
            markupModel.Initialize();

            return markupModel;
        }
        #endregion // Methods

        /// <summary>
        /// Fixes the markup type to MinimumDistanceBetweenEdges.
        /// </summary>
        public MinimumDistanceBetweenEdgesModel(GraphicsModel graphicsModel,
            MinimumDistanceBetweenEdgesData minimumDistanceBetweenEdgesData)
            : base(MarkupType.MinimumDistanceBetweenEdges, graphicsModel, minimumDistanceBetweenEdgesData)
        {
            // Kept so CreateMarkupGraphicsModel can read the edge points.
            _minimumDistanceBetweenEdgesData = minimumDistanceBetweenEdgesData;
        }
    }

    /// <summary>
    /// The DraftAngleModel class provides support to perform measurement of angles between three points.
    /// </summary>
    public abstract class DraftAngleModel : AngleModel
    {
        #region Member Variables
        /// <summary>
        /// Holds AxisDirection and the middle point used for the angle points.
        /// </summary>
        private readonly DraftAngleData _draftAngleData;
        /// <summary>
        /// Recomputed by UpdateParameters from the relative coordinate system and AxisMultiplier.
        /// </summary>
        protected Vector _axisVector;
        #endregion // Member Variables

        #region Properties
        /// <summary>
        /// Gets or sets center axis direction.
        /// </summary>
        public SpinFire.IO.Data.Primitives.Axis AxisDirection
        {
            // The axis is stored in the data object.
            get => _draftAngleData.AxisDirection;
            set
            {
                // Setting the same axis returns early; otherwise the axis vector is rebuilt, the
                // graphics are updated and the image index is refreshed.
                if (_draftAngleData.AxisDirection == value) return;
                _draftAngleData.AxisDirection = value;
                UpdateParameters();
                UpdateGraphicsModels();
                NotifyOfImageIndexChanged();
            }
        }

        /// <summary>
        /// The image index is the numeric value of the axis enum, so each axis shows its own icon.
        /// </summary>
        public override int ImageIndex => (int)AxisDirection;

        /// <summary>
        /// Angle line flipping is turned off for draft angles.
        /// </summary>
        protected override bool AllowFlipAngleLine => false;
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Takes the chosen axis from the relative coordinate system and scales it by
        /// AxisMultiplier.
        /// </summary>
        protected override void UpdateParameters()
            => _axisVector = new Vector(RelativeCoordinateSystem.GetAxis(AxisDirection)) * AxisMultiplier;

        /// <inheritdoc />
        protected override void GetAnglePoints
        (
            MarkupGraphicsModel markupGraphicsModel,
            out Point anglePoint1,
            out Point anglePoint2,
            out Point anglePoint3
        )
        {
            // Only the second point carries data; the first and third are the origin.
            anglePoint1 = Point.Zero();
            // The middle point is made relative to the insert point; for example a middle point of
            // (10,0,5) and an insert point of (4,0,1) give (6,0,4).
            anglePoint2 = new Point(_draftAngleData.MiddlePoint.ToHpsPoint() -
                                    InsertPoint.ToHpsPoint());
            anglePoint3 = Point.Zero();
        }

        /// <summary>
        /// The cast holds because CreateAngleGraphicModel always produces a DraftAngleGraphicModel.
        /// </summary>
        protected override void UpdateAngleGraphicModel(AngleGraphicModel angleGraphicModel)
            => ((DraftAngleGraphicModel)angleGraphicModel).SetAxisDirection(AxisDirection);

        /// <summary>
        /// Draft angles use their own graphic model built on the markup segment.
        /// </summary>
        protected override AngleGraphicModel CreateAngleGraphicModel
            (MarkupGraphicsModel markupGraphicsModel)
            => new DraftAngleGraphicModel(markupGraphicsModel.MarkupSegment);

        /// <summary>
        /// The label includes the axis direction along with the angle and units.
        /// </summary>
        protected override void UpdateName()
            => Name = MarkupUtilities.FormatDraftAngle(AngularUnit, DisplayUnits, Angle, DecimalPlaces,
                _draftAngleData.AxisDirection);

        /// <summary>
        /// A new coordinate system changes the axis vector, so parameters are recomputed before the
        /// graphics update; the image index is not refreshed, since the axis value is unchanged.
        /// </summary>
        protected override void OnRelativeCoordinateSystemChanged()
        {
            UpdateParameters();
            UpdateGraphicsModels();
        }
        #endregion // Methods

        /// <summary>
        /// Protected, so derived types pick the markup type; the data reference is kept for the
        /// axis and the middle point.
        /// </summary>
        protected DraftAngleModel(MarkupType markupType, Graphics3DModel graphics3DModel,
            DraftAngleData draftAngleData) : base(markupType, graphics3DModel, draftAngleData)
            => _draftAngleData = draftAngleData;
    }

    /// <summary>
    /// The MinimumThicknessModel class provides support to perform measurement of the minimum wall thickness within a set of SurfacePart objects.
    /// </summary>
    public partial class MinimumThicknessModel : SurfacePartSelectionModel
    {
        #region Methods

        /// <summary>
        /// Lines are the resource header, then the thickness as text, then the set label followed
        /// by each item name on its own line.
        /// </summary>
        private static string GetResponseToolTip
            (double minimumThickness, AssemblyItemModel[] intersectAssemblyList)
        {
            // An empty item list leaves only the header, the value and the set label.
            var responseString = new System.Text.StringBuilder();
            responseString.AppendLine(Application.Current.TryFindResource("AngleBetweenNormals")
                .ToString());
            // Uses default double formatting, without unit conversion or rounding.
            responseString.AppendLine(minimumThickness.ToString());
            responseString.Append(Application.Current.TryFindResource("InSet"));
            foreach (AssemblyItemModel assemblyItemModel in intersectAssemblyList)
                responseString.Append(Environment.NewLine + assemblyItemModel.Name);

            return responseString.ToString();
        }

        /// <summary>
        /// Creates a task that will find minimum thickness within one set of assembly items, representing the shortest distance across a wall with normals at both intersections agreeing within a provided tolerance.
        /// </summary>
        /// <param name="assemblyList">>Items within set that are being evaluated to detect shortest distance between normals.</param>
        /// <param name="normalsTolerance">Tolerance at which normals must agree to be considered a valid thickness.</param>
        /// <param name="modTolerance">Tolerance at which thicknesses must agree to be considered an improvement.</param>
        /// <param name="cancellationTokenSource">Out parameter that holds the cancellation token source should the task need to be cancelled.</param>
        /// <returns>Task that is created and running when this method returns.</returns>
        public Task CreateMinimumThicknessGraphicsModelTask(AssemblyItemModel[] assemblyList,
            double normalsTolerance, double modTolerance, out CancellationTokenSource cancellationTokenSource)
        {
            // Runs later with the placeholder's token; it returns null when no thickness points
            // are found, otherwise the final markup.
            Func<CancellationToken, MarkupModel> createMinimumThicknessMarkup = cancellationToken =>
            {
                // The thickness measure is only used when points come back.
                Point[] aggregatePoints = SpinFire.Graphics.Utilities.Math3DUtilities.MinimumThicknessAssemblyList(
                    assemblyList, normalsTolerance, modTolerance, cancellationToken, out double thicknessMeasure);

                if (aggregatePoints is not null)
                {
                    // Tool tip is built inside the deferred function from the measured thickness.
                    string toolTip = GetResponseToolTip(thicknessMeasure, assemblyList);

                    // Points are converted to Point3D before the markup is created.
                    return CreateMinimumThicknessMarkup(_graphics3DModel,
                        aggregatePoints.ToPoint3Ds(),
                        toolTip);
                }

                return null;
            };

            //Get bounding box of SurfacePart selected to place markup in an intuitive spot
            var boundingBox = new Point[2];
            // Needs at least one item, because only the first item's bounds are read, on the
            // calling thread and before the task starts.
            assemblyList[0].GetBounds(ref boundingBox, _graphics3DModel.SelectedGraphics3DView);

            // Passes the first bound corner and the box midpoint, together with the deferred
            // function; the task and its cancellation source come back from the placeholder.
            return _graphics3DModel.CreatePlaceholderMarkup(
                boundingBox[0].ToPoint3D(),
                Point.Midpoint(boundingBox[0], boundingBox[1]).ToPoint3D(),
                createMinimumThicknessMarkup,
                out cancellationTokenSource);
        }
        #endregion // Methods

        /// <summary>
        /// Fixes the markup type to MinimumThickness.
        /// </summary>
        public MinimumThicknessModel(Graphics3DModel graphics3DModel, MinimumThicknessData minimumThicknessData)
            : base(MarkupType.MinimumThickness, graphics3DModel, minimumThicknessData)
        {
        }
    }

    /// <summary>
    /// The MinimumDistanceModel class provides support to perform measurement of distance between two SurfacePart objects.
    /// </summary>
    public partial class MinimumDistanceModel : SurfacePartSelectionModel
    {
        #region Methods

        /// <summary>
        /// Lists the first set's names under one resource label and the second set's names under
        /// another, one per line.
        /// </summary>
        private static string GetResponseToolTip(AssemblyItemModel[] firstAssemblyItemModels,
            AssemblyItemModel[] secondAssemblyItemModels)
        {
            var responseString = new System.Text.StringBuilder();
            responseString.Append(Application.Current.TryFindResource("DistanceFromSet1"));
            foreach (AssemblyItemModel assemblyItemModel in firstAssemblyItemModels)
                responseString.Append(Environment.NewLine + assemblyItemModel.Name);

            // A missing ToSet2 resource gives just a line break before the second set.
            responseString.Append(Environment.NewLine + Application.Current.TryFindResource("ToSet2")
                ?.ToString());
            foreach (AssemblyItemModel assemblyItemModel in secondAssemblyItemModels)
                responseString.Append(Environment.NewLine + assemblyItemModel.Name);

            return responseString.ToString();
        }

        /// <summary>
        /// Builds an aggregate shell for each item and combines the per-item data into one
        /// BRepData.
        /// </summary>
        private static BRepData GetAssemblyItemModelsAsBRepData(AssemblyItemModel[] firstAssemblyItemModels)
        {
            int itemCount = firstAssemblyItemModels.Length;
            BRepData[] brepData = new BRepData[itemCount];
            // One entry per item; an empty array gives a combined BRepData with no parts.
            for (int index = 0; index < itemCount; ++index)
            {
                Point[] vertices;
                int[] faceList;
                // Vertices and faces come out of each item's aggregate shell, with the false
                // argument passed as given.
                firstAssemblyItemModels[index].CreateAggregateShell(out vertices, out faceList,
                    false);
                brepData[index] = new BRepData(vertices.ToPoint3Ds(), faceList);
            }

            return new BRepData(brepData);
        }

        /// <summary>
        /// Creates a task that will find the shortest distance between two sets of assembly items.
        /// </summary>
        /// <param name="firstAssemblyItems">First set of items who will be compared against the second set to find the shortest distance</param>
        /// <param name="secondAssemblyItems">Second to of items who will be compared against the first set to find the shortest distance</param>
        /// <param name="cancellationTokenSource">Out parameter that holds the cancellation token source should the task need to be cancelled.</param>
        /// <returns>Task that is created and running when this method returns.</returns>
        public Task CreateMinimumDistanceGraphicsModelTask(AssemblyItemModel[] firstAssemblyItems,
            AssemblyItemModel[] secondAssemblyItems, out CancellationTokenSource cancellationTokenSource)
        {
            // Both shells are built on the calling thread before the task, so the deferred
            // function works only on this captured data.
            var assemblyItem1Data = GetAssemblyItemModelsAsBRepData(firstAssemblyItems);
            var assemblyItem2Data = GetAssemblyItemModelsAsBRepData(secondAssemblyItems);

            Func<CancellationToken, MarkupModel> createMinimumDistanceMarkup = cancellationToken =>
            {
                // The token is passed into the distance search so the search can observe
                // cancellation.
                bool distanceSuccess = SpinFire.Graphics.Utilities.Math3DUtilities.MinimumDistanceBetweenBreps
                (
                    assemblyItem1Data,
                    assemblyItem2Data,
                    out double minDistance,
                    out Point3D firstPoint,
                    out Point3D secondPoint,
                    cancellationToken
                );

                // On failure the function returns null and no markup is built.
                if (distanceSuccess)
                {
                    string toolTip = GetResponseToolTip(firstAssemblyItems, secondAssemblyItems);
                    // The markup spans the two closest points found.
                    return CreateMinimumDistanceMarkup(_graphics3DModel,
                        new[] { firstPoint, secondPoint }, toolTip);
                }

                return null;
            };

            //Get bounding box of SurfacePart selected to place markup in an intuitive spot
            var boundingBox = new Point[2];
            // Needs a non-empty first set, because only its first item's bounds place the
            // placeholder.
            firstAssemblyItems[0].GetBounds(ref boundingBox, _graphics3DModel.SelectedGraphics3DView);

            // Same placement as the thickness task: first bound corner and box midpoint.
            return _graphics3DModel.CreatePlaceholderMarkup(
                boundingBox[0].ToPoint3D(),
                Point.Midpoint(boundingBox[0], boundingBox[1]).ToPoint3D(),
                createMinimumDistanceMarkup,
                out cancellationTokenSource);
        }
        #endregion // Methods

        /// <summary>
        /// Fixes the markup type to MinimumDistance.
        /// </summary>
        public MinimumDistanceModel(Graphics3DModel graphics3DModel, MinimumDistanceData minimumDistanceData)
            : base(MarkupType.MinimumDistance, graphics3DModel, minimumDistanceData)
        {
        }
    }
}
