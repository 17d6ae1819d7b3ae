/*
 * Models a distance markup between two anchor points and builds the graphics that draw it. The
 * distance can be measured directly, along one axis, or between coplanar points.
 * UpdateRelativeCoordinates converts the stored anchor and insert points into the relative
 * coordinate system when one is set, and the Distance value, the name text and
 * CreateMarkupGraphicsModel all read those converted points. Changing the distance type or the
 * coordinate system runs UpdateGraphicsModels, which refreshes the points, rebuilds existing
 * graphics, reapplies the accumulated Translation, and then refreshes the name and text box in
 * that order.
 */
using System;
using System.Collections.Generic;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Markups.Linear;
using static SpinFire.IO.Data.Markups.Linear.DistanceType;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// Model class for distance.
    /// </summary>
    public class DistanceModel : LengthDimensionModel
    {
        #region Private Fields

        /// <summary>
        /// Typed reference to the same data object handed to the base constructor; the distance
        /// type and both anchor points are read from it here.
        /// </summary>
        private readonly DistanceData distanceData;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets or sets the relative anchor point1.
        /// </summary>
        /// <value>The relative anchor point1.</value>
        protected HPS.Point RelativeAnchorPoint1 { get; private set; }

        /// <summary>
        /// Gets or sets the relative anchor point2.
        /// </summary>
        /// <value>The relative anchor point2.</value>
        protected HPS.Point RelativeAnchorPoint2 { get; set; }

        /// <summary>
        /// Gets or sets the relative coplanar anchor point1.
        /// </summary>
        /// <value>The relative coplanar anchor point1.</value>
        protected HPS.Point RelativeCoplanarAnchorPoint1 { get; set; }

        /// <summary>
        /// Gets or sets the relative coplanar anchor point2.
        /// </summary>
        /// <value>The relative coplanar anchor point2.</value>
        protected HPS.Point RelativeCoplanarAnchorPoint2 { get; set; }

        /// <summary>
        /// Gets or sets the relative pre anchor point1.
        /// </summary>
        /// <value>The relative pre anchor point1.</value>
        protected HPS.Point? RelativePreAnchorPoint1 { get; set; }

        /// <summary>
        /// Gets or sets the relative pre anchor point2.
        /// </summary>
        /// <value>The relative pre anchor point2.</value>
        protected HPS.Point? RelativePreAnchorPoint2 { get; set; }

        /// <summary>
        /// Gets or sets the center normal.
        /// </summary>
        /// <value>The center normal.</value>
        protected HPS.Point[] CenterNormal { get; set; }

        /// <summary>
        /// Gets or sets the relative insert point.
        /// </summary>
        /// <value>The relative insert point.</value>
        protected HPS.Point RelativeInsertPoint { get; private set; }

        /// <summary>
        /// Gets or sets the adjusted center point.
        /// </summary>
        /// <value>The adjusted center point.</value>
        protected HPS.Point AdjustedCenterPoint { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the distance MarkupModel data.
        /// </summary>
        public DistanceData DistanceData => distanceData;

        /// <summary>
        /// Gets the anchor points.
        /// </summary>
        /// <value>The anchor points.</value>
        public SpinFire.LinearAlgebra.Primitives.Point3D[] AnchorPoints => new[] {distanceData.AnchorPoint1, distanceData.AnchorPoint2};

        /// <summary>
        /// Gets or sets the type of the distance.
        /// </summary>
        /// <value>The type of the distance.</value>
        public DistanceType DistanceType
        {
            get => distanceData.DistanceType;
            set
            {
                // Setting the current value returns early, so no rebuild or image-index
                // notification is raised.
                if (distanceData.DistanceType == value) return;
                distanceData.DistanceType = value;
                // The rebuild runs first so the geometry and name match the new type before
                // listeners react to the image index change.
                ChangeDistanceType();
                // ImageIndex is derived from DistanceType, so it changes whenever the type does.
                NotifyOfImageIndexChanged();
            }
        }

        /// <summary>
        /// Gets the drawing's image index.
        /// </summary>
        public override int ImageIndex => (int)DistanceType;

        /// <summary>
        /// Gets the distance between the anchor points.
        /// </summary>
        public double Distance
        {
            get
            {
                // Reads the relative points, so the result is in the relative coordinate system
                // when one is set. Example: anchors (1,5,0) and (4,1,0) give 3 for AlongX, 4 for
                // AlongY, 0 for AlongZ and 5 for Direct.
                switch (DistanceType)
                {
                    case AlongX:
                        return Math.Abs(RelativeAnchorPoint1.x - RelativeAnchorPoint2.x);
                    case AlongY:
                        return Math.Abs(RelativeAnchorPoint1.y - RelativeAnchorPoint2.y);
                    case AlongZ:
                        return Math.Abs(RelativeAnchorPoint1.z - RelativeAnchorPoint2.z);
                    // Uses the separate coplanar anchor pair rather than the raw anchors.
                    case CoplanarDistance:
                        return (RelativeCoplanarAnchorPoint1 - RelativeCoplanarAnchorPoint2).Length();
                    default:
                        // Direct, All and any other value use the straight-line length between the
                        // two anchors.
                        return (RelativeAnchorPoint1 - RelativeAnchorPoint2).Length();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Converts a global delta into the relative frame before moving each graphics model.
        /// Without a relative coordinate system the null-conditional falls back to the raw delta
        /// components.
        /// </summary>
        private void TranslateItems(float deltaX, float deltaY, float deltaZ, IEnumerable<MarkupGraphicsModel> markupGraphicsModels)
        {
            var x = RelativeCoordinateSystem?.GetRelativeVectorX(deltaX, deltaY, deltaZ) ?? deltaX;
            var y = RelativeCoordinateSystem?.GetRelativeVectorY(deltaX, deltaY, deltaZ) ?? deltaY;
            var z = RelativeCoordinateSystem?.GetRelativeVectorZ(deltaX, deltaY, deltaZ) ?? deltaZ;

            foreach (var graphicsModel in markupGraphicsModels)
                graphicsModel.Translate(x, y, z);
        }

        private void TranslateItems(float deltaX, float deltaY, float deltaZ)
        {
            // Applies to every graphics model currently owned by this markup.
            TranslateItems(deltaX, deltaY, deltaZ, MarkupGraphicsModels);
        }

        /// <summary>
        /// Builds one complete graphics model for a view, positioned relative to the insert point.
        /// Leader lines go from the insert point to each anchor, optional dashed lines go to the
        /// pre-anchor points, and a distance line with a connecting leader is placed according to
        /// the distance type.
        /// </summary>
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

            if (RelativeCoordinateSystem != null)
            {
                // Gives the segment the coordinate system's orientation, so everything drawn below
                // in relative coordinates appears in the right place globally.
                markupGraphicsModel.MarkupSegment.GetModellingMatrixControl().SetElements(RelativeCoordinateSystem.GetOrientationMatrixElements());
            }

            CreateMarkupNoteText(markupGraphicsModel, graphicsView, null, true);

            // relative translation vector
            var relativeVector = RelativeAnchorPoint2 - RelativeAnchorPoint1;
            // The distance line is laid out symmetrically about the origin, from minus half to
            // plus half the anchor-to-anchor vector. The switch below then shifts or trims it per
            // type.
            var halfRelativeVector = relativeVector * 0.5f;
            var leaderPoint1 = new HPS.Point(halfRelativeVector * -1f);
            var leaderPoint2 = new HPS.Point(halfRelativeVector * 1f);

            // leader lines
            var leaderLineModel1 = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor);
            leaderLineModel1.DrawLeader(RelativeInsertPoint, RelativeAnchorPoint1);
            markupGraphicsModel.Items.Add(leaderLineModel1);

            var leaderLineModel2 = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor);
            leaderLineModel2.DrawLeader(RelativeInsertPoint, RelativeAnchorPoint2);
            markupGraphicsModel.Items.Add(leaderLineModel2);

            if (RelativePreAnchorPoint1.HasValue)
            {
                // The dashed line is drawn as the offset from the insert point to the pre-anchor,
                // then shifted by the anchor's offset from the insert point. It sets all three
                // axis locks, unlike the main leaders, which get one axis lock or LockToVector
                // depending on type.
                var leaderLineModel = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, showArrow: false, isDashed: true);
                leaderLineModel.DrawLeader(HPS.Point.Origin(), new HPS.Point(RelativePreAnchorPoint1.Value - RelativeInsertPoint));
                var translationVector = (RelativeAnchorPoint1 - RelativeInsertPoint);
                leaderLineModel.Translate(translationVector);
                leaderLineModel.LockX = leaderLineModel.LockY = leaderLineModel.LockZ = true;
                markupGraphicsModel.Items.Add(leaderLineModel);
            }

            if (RelativePreAnchorPoint2.HasValue)
            {
                var leaderLineModel = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, showArrow: false, isDashed: true);
                leaderLineModel.DrawLeader(HPS.Point.Origin(), new HPS.Point(RelativePreAnchorPoint2.Value - RelativeInsertPoint));
                var translationVector = (RelativeAnchorPoint2 - RelativeInsertPoint);
                leaderLineModel.Translate(translationVector);
                leaderLineModel.LockX = leaderLineModel.LockY = leaderLineModel.LockZ = true;
                markupGraphicsModel.Items.Add(leaderLineModel);
            }

            // distance line
            var distanceLineModel = new DistanceLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, ArrowColor);

            var distanceLeaderLineModel = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, showArrow: false, isDashed: false);
            var distanceLeaderLineAnchorPoint = HPS.Point.Origin();

            switch (distanceData.DistanceType)
            {
                case DistanceType.AlongX:
                    // Example: anchors at x=2 and x=10 with the insert point at x=3 give xOffset 3
                    // and leader points at x=-4 and x=4. The leaders shift by -1 and 7, and the
                    // distance line, drawn from -4 to 4 and shifted by 3, spans -1 to 7, which is
                    // x=2 to x=10 once the insert point is added back.
                    var xOffset = (RelativeAnchorPoint1.x + RelativeAnchorPoint2.x) / 2f - RelativeInsertPoint.x;
                    distanceLineModel.Translate(xOffset, 0f, 0f);
                    // Zeroing the other components keeps the distance line parallel to X whatever
                    // the anchors' y and z differences are.
                    leaderPoint1.y = leaderPoint1.z = 0f;
                    leaderPoint2.y = leaderPoint2.z = 0f;
                    distanceLeaderLineAnchorPoint.x = xOffset;
                    leaderLineModel1.Translate(leaderPoint1.x + xOffset, 0f, 0f);
                    leaderLineModel2.Translate(leaderPoint2.x + xOffset, 0f, 0f);
                    distanceLineModel.LockX = true;
                    leaderLineModel1.LockX = true;
                    leaderLineModel2.LockX = true;
                    distanceLeaderLineModel.LockAnchorY = false;
                    distanceLeaderLineModel.LockAnchorZ = false;
                    break;
                case DistanceType.AlongY:
                    // Same layout as AlongX, applied to the Y components.
                    var yOffset = (RelativeAnchorPoint1.y + RelativeAnchorPoint2.y) / 2f - RelativeInsertPoint.y;
                    distanceLineModel.Translate(0f, yOffset, 0f);
                    leaderPoint1.x = leaderPoint1.z = 0f;
                    leaderPoint2.x = leaderPoint2.z = 0f;
                    distanceLeaderLineAnchorPoint.y = yOffset;
                    leaderLineModel1.Translate(0f, leaderPoint1.y + yOffset, 0f);
                    leaderLineModel2.Translate(0f, leaderPoint2.y + yOffset, 0f);
                    distanceLineModel.LockY = true;
                    leaderLineModel1.LockY = true;
                    leaderLineModel2.LockY = true;
                    distanceLeaderLineModel.LockAnchorX = false;
                    distanceLeaderLineModel.LockAnchorZ = false;
                    break;
                case DistanceType.AlongZ:
                    // Same layout as AlongX, applied to the Z components.
                    var zOffset = (RelativeAnchorPoint1.z + RelativeAnchorPoint2.z) / 2f - RelativeInsertPoint.z;
                    distanceLineModel.Translate(0f, 0f, zOffset);
                    leaderPoint1.x = leaderPoint1.y = 0f;
                    leaderPoint2.x = leaderPoint2.y = 0f;
                    distanceLeaderLineAnchorPoint.z = zOffset;
                    leaderLineModel1.Translate(0f, 0f, leaderPoint1.z + zOffset);
                    leaderLineModel2.Translate(0f, 0f, leaderPoint2.z + zOffset);
                    distanceLineModel.LockZ = true;
                    leaderLineModel1.LockZ = true;
                    leaderLineModel2.LockZ = true;
                    distanceLeaderLineModel.LockAnchorX = false;
                    distanceLeaderLineModel.LockAnchorY = false;
                    break;
                case DistanceType.CoplanarDistance:
                    // Replaces the symmetric vector with one built from the coplanar anchors and
                    // centres it on AdjustedCenterPoint instead of the origin.
                    relativeVector = RelativeCoplanarAnchorPoint2 - RelativeCoplanarAnchorPoint1;
                    halfRelativeVector = relativeVector * 0.5f;
                    leaderPoint1 = AdjustedCenterPoint - halfRelativeVector;
                    leaderPoint2 = AdjustedCenterPoint + halfRelativeVector;
                    leaderLineModel1.Translate(leaderPoint1.x, leaderPoint1.y, leaderPoint1.z);
                    leaderLineModel2.Translate(leaderPoint2.x, leaderPoint2.y, leaderPoint2.z);
                    distanceLeaderLineModel.LockAnchorX = false;
                    distanceLeaderLineModel.LockAnchorY = false;
                    distanceLeaderLineModel.LockAnchorZ = false;
                    distanceLeaderLineAnchorPoint = AdjustedCenterPoint;
                    distanceLineModel.LockToVector = true;
                    leaderLineModel1.LockToVector = true;
                    leaderLineModel2.LockToVector = true;
                    distanceLeaderLineModel.LockOnlyAnchorToVector = true;
                    // Every line in this case gets the same CenterNormal array.
                    distanceLineModel.Arc1PerpendicularLine = CenterNormal;
                    leaderLineModel1.Arc1PerpendicularLine = CenterNormal;
                    leaderLineModel2.Arc1PerpendicularLine = CenterNormal;
                    distanceLeaderLineModel.Arc1PerpendicularLine = CenterNormal;
                    break;
                case DistanceType.Direct:
                case DistanceType.All:
                    // Direct and All use the untrimmed symmetric points, so the distance line runs
                    // parallel to the full anchor-to-anchor vector through the insert point.
                    leaderLineModel1.Translate(leaderPoint1.x, leaderPoint1.y, leaderPoint1.z);
                    leaderLineModel2.Translate(leaderPoint2.x, leaderPoint2.y, leaderPoint2.z);
                    distanceLeaderLineModel.LockAnchorX = false;
                    distanceLeaderLineModel.LockAnchorY = false;
                    distanceLeaderLineModel.LockAnchorZ = false;
                    break;
            }

            distanceLeaderLineModel.DrawLeader(HPS.Point.Origin(), distanceLeaderLineAnchorPoint);
            markupGraphicsModel.Items.Add(distanceLeaderLineModel);

            // leaderPoint1 and leaderPoint2 hold the per-type values here, so the line matches the
            // leader line offsets set above.
            distanceLineModel.DrawLine(leaderPoint1, leaderPoint2);
            markupGraphicsModel.Items.Add(distanceLineModel);

            return markupGraphicsModel;
        }

        /// <summary>
        /// Changes the distance type.
        /// </summary>
        protected virtual void ChangeDistanceType()
        {
            // Virtual, so derived models can add work on a type change; the base behaviour is a
            // full rebuild.
            UpdateGraphicsModels();
        }

        /// <summary>
        /// Updates the name.
        /// </summary>
        protected override void UpdateName()
        {
            // It is not necessary to change the Graphics Model's name (which is the same as MarkupModel.Name).
            Name = DistanceType != All
                ? MarkupUtilities.FormatDistance(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits, Distance * MarkupData.MarkupGeometryScale, DistanceType, DecimalPlaces)
                : MarkupUtilities.FormatAllDistances(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits, DecimalPlaces,
                    (RelativeAnchorPoint1 - RelativeAnchorPoint2).Length() * MarkupData.MarkupGeometryScale,
                    Math.Abs(RelativeAnchorPoint1.x - RelativeAnchorPoint2.x) * MarkupData.MarkupGeometryScale,
                    Math.Abs(RelativeAnchorPoint1.y - RelativeAnchorPoint2.y) * MarkupData.MarkupGeometryScale,
                    Math.Abs(RelativeAnchorPoint1.z - RelativeAnchorPoint2.z) * MarkupData.MarkupGeometryScale);
        }

        /// <summary>
        /// Updates the relative coordinates for the anchor points and insert point.
        /// </summary>
        protected virtual void UpdateRelativeCoordinates()
        {
            // With no coordinate system the stored global points are used unchanged, so the
            // relative and global values are equal.
            if (RelativeCoordinateSystem == null)
            {
                RelativeAnchorPoint1 = distanceData.AnchorPoint1.ToHpsPoint();
                RelativeAnchorPoint2 = distanceData.AnchorPoint2.ToHpsPoint();
                RelativeInsertPoint = InsertPoint.ToHpsPoint();
            }
            else
            {
                RelativeAnchorPoint1 = RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(distanceData.AnchorPoint1.ToHpsPoint());
                RelativeAnchorPoint2 = RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(distanceData.AnchorPoint2.ToHpsPoint());
                RelativeInsertPoint = RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(InsertPoint.ToHpsPoint());
            }
        }

        /// <summary>
        /// Called after the relative coordinate system changes.
        /// </summary>
        protected override void OnRelativeCoordinateSystemChanged()
        {
            // The relative points depend on the coordinate system, so the whole graphics set is
            // rebuilt.
            UpdateGraphicsModels();
        }

        /// <summary>
        /// Updates the graphics models.
        /// </summary>
        protected override void UpdateGraphicsModels()
        {
            // Must run first, because the rebuild, Distance and UpdateName all read the relative
            // points.
            UpdateRelativeCoordinates();

            // When no graphics models exist yet, there is nothing to rebuild; they are created
            // from the fresh points later.
            if (MarkupGraphicsModels.Count > 0)
            {
                DisposeGraphicsModels();
                RecreateMarkupGraphicsModels();
            }

            // Models built by CreateMarkupGraphicsModel take no account of Translation, so the
            // accumulated offset is reapplied after a rebuild. With no models this loop does
            // nothing.
            TranslateItems(Translation.x, Translation.y, Translation.z);
            // The name is refreshed after the coordinates so it shows the current distance; the
            // text box redraw follows so it picks up the new name.
            UpdateName();
            RedrawTextBox();
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
            // A locked markup ignores moves completely, and Translation is left unchanged.
            if (LockPosition) return;
            TranslateItems(deltaX, deltaY, deltaZ);
            // The stored offset is kept in global terms, so rebuilds and UpdateTransform can
            // restore it through TranslateItems, which converts it to the relative frame again.
            Translation += new HPS.Vector(deltaX, deltaY, deltaZ);
        }

        /// <inheritdoc />
        public override bool UpdateTransform(MarkupGraphicsModel markupGraphicsModel = null)
        {
            // Nothing is applied and false is returned when no model is supplied.
            if (markupGraphicsModel == null) return false;
            // Moves only the given model by the total accumulated offset, leaving other models
            // untouched.
            TranslateItems(Translation.x, Translation.y, Translation.z, new[] { markupGraphicsModel });
            return true;
        }

        /// <inheritdoc />
        public override void Initialize()
        {
            // Fills in the relative points before base initialization, since Distance, UpdateName
            // and CreateMarkupGraphicsModel in this class read them.
            UpdateRelativeCoordinates();
            base.Initialize();
        }

        #endregion

        #region CTORs

        /// <summary>
        /// Initializes a new instance of the <see cref="DistanceModel"/> class.
        /// </summary>
        /// <param name="markupType">Type of the markup.</param>
        /// <param name="graphicsModel">The graphics model.</param>
        /// <param name="distanceData">The distance data.</param>
        /// <param name="canBeRelativeToCoordinateSystem">If set to <c>true</c>, the markup model can be relative to a coordinate system.</param>
        /// <param name="relativeCoordinateSystem">The markup model's relative coordinate system (when relevant markup type).</param>
        protected DistanceModel(MarkupType markupType, GraphicsModel graphicsModel, DistanceData distanceData, bool canBeRelativeToCoordinateSystem = true, CoordinateSystemModel relativeCoordinateSystem = null) :
            base(markupType, graphicsModel, distanceData, canBeRelativeToCoordinateSystem, relativeCoordinateSystem)
        {
            // Kept beside the base copy so the distance-specific members can be reached without
            // casting.
            this.distanceData = distanceData;
        }

        #endregion
    }
}
