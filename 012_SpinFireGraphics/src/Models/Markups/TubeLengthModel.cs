/*
 * Models a tube length markup built from a list of straight and bent tube sections. Create first
 * merges consecutive sections that share a bend centre, then stores the sections and their summed
 * length. CreateMarkupGraphicsModel draws each section's centreline. GetSaveDataTable exports one
 * row per section with its length, diameter, end centres and, for bends only, the bend data. The
 * visibility toggles write the flag into the shared data and then push it to the marker and arc
 * lists, which the constructor creates empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using HPS;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.Graphics.Models.Markups
{
    public class TubeLengthModel : LengthDimensionModel, ITreeSort
    {
        #region Constants
        /// <summary>
        /// Passed to CheckIfDataNeedsUpdate in the constructor. When that check returns true,
        /// ShowArcCenterPoints is forced on.
        /// </summary>
        private const int FIRST_VERSION = 110200;
        #endregion
        #region Fields

        private readonly TubeLengthData _tubeLengthData;

        /// <summary>
        /// These are filled at the start of GetSaveDataTable. AddLocationColumnsForPoint reads
        /// them, so they must be set before any location column is added.
        /// </summary>
        private string _xColumnLanguage, _yColumnLanguage, _zColumnLanguage;

        /// <summary>
        /// Created empty in the constructor so the Show setters can loop over them without a null
        /// check.
        /// </summary>
        private List<ArcModel> _arcs;

        private List<MarkerGraphicModel> _axesPointModels;

        private List<MarkerGraphicModel> _intersectionPointModels;
        #endregion
        #region Properties

        private readonly IList _children;

        public IList Children => _children;

        public bool ShowAxisPoints
        {
            get => this._tubeLengthData.ShowAxisPoints;
            // Stores the flag first, then has each axis marker recompute its visibility against
            // this markup's Visible state.
            set
            {
                this._tubeLengthData.ShowAxisPoints = value;
                foreach (MarkerGraphicModel axesPointModel in this._axesPointModels)
                    axesPointModel.IsVisible = axesPointModel.CalculateVisibility(this.Visible);
            }
        }

        public bool ShowIntersectionPoints
        {
            get => this._tubeLengthData.ShowIntersectionPoints;
            // Works the same way as ShowAxisPoints, applied to the intersection markers.
            set
            {
                this._tubeLengthData.ShowIntersectionPoints = value;
                foreach (MarkerGraphicModel intersectionPointModel in this._intersectionPointModels)
                    intersectionPointModel.IsVisible = intersectionPointModel.CalculateVisibility(this.Visible);
            }
        }

        public bool ShowArcCenterPoint
        {
            get => this._tubeLengthData.ShowArcCenterPoints;
            // Copies the stored flag into every arc model rather than recomputing visibility here.
            set
            {
                this._tubeLengthData.ShowArcCenterPoints = value;
                foreach (ArcModel arc in this._arcs)
                    arc.ShowArcCenterPoint = this._tubeLengthData.ShowArcCenterPoints;
            }
        }
        #endregion
        #region ITreeSort

        /// <summary>
        /// Uses the same reflection lookup that subclasses reach through the protected
        /// GetSortingValue.
        /// </summary>
        object ITreeSort.GetSortingValue(string propertyName)
        {
            return GetSortingValue(propertyName);
        }
        #endregion
        #region Local Methods

        /// <summary>
        /// Takes the rotation axis from the cross product of the two vectors running from the
        /// CenterControlPoint to the start and end circle centres. Above 180 degrees the operands
        /// are swapped, which flips the axis direction. At exactly 180 the start direction is used
        /// as the second operand. The start centre is then rotated about that axis, through the
        /// CenterControlPoint, by half the bend angle; a 90-degree bend, for example, rotates it by
        /// 45.
        /// </summary>
        private static Point CalculateBendAxis(TubeSectionData tubeSection)
        {
            var intersectionPoint = tubeSection.CenterControlPoint.ToHpsPoint();
            var startCircleCenter = tubeSection.StartCircleCenter.ToHpsPoint();
            var endCircleCenter = tubeSection.EndCircleCenter.ToHpsPoint();
            var bendAngle = tubeSection.BendAngle;
            Vector rotationAxis;
            if (bendAngle < 180)
            {
                rotationAxis = startCircleCenter - intersectionPoint;
                rotationAxis = rotationAxis.Cross(endCircleCenter - intersectionPoint);
                rotationAxis = rotationAxis.Normalize();
            }
            else if (bendAngle > 180)
            {
                rotationAxis = endCircleCenter - intersectionPoint;
                rotationAxis = rotationAxis.Cross(startCircleCenter - intersectionPoint);
                rotationAxis = rotationAxis.Normalize();
            }
            else
            {
                rotationAxis = startCircleCenter - intersectionPoint;
                rotationAxis = rotationAxis.Cross(tubeSection.StartCircleDirection.ToHpsVector());
                rotationAxis = rotationAxis.Normalize();
            }
            var matrix = Math3DUtilities.RotateOffAxis(rotationAxis, intersectionPoint, (float)(bendAngle / 2));
            return matrix.Transform(startCircleCenter);
        }

        /// <summary>
        /// Three control points with degree 2 need 3 + 2 + 1 = 6 knots. The clamped vector
        /// 0,0,0,1,1,1 with unit weights makes a quadratic Bézier: it starts and ends exactly on
        /// the first and last points and is only pulled toward the middle point. The parameter runs
        /// from 0 to 1.
        /// </summary>
        private static NURBSCurveKit CreateCalculateBendAxisCurve(Point[] controlPoints)
        {
            var knots = new[] { 0f, 0f, 0f, 1f, 1f, 1f };
            var weights = new[] { 1f, 1f, 1f };
            ulong degree = 2;

            var hpsCurve = new NURBSCurveKit();
            hpsCurve.SetPoints(controlPoints);
            hpsCurve.SetKnots(knots);
            hpsCurve.SetWeights(weights);
            hpsCurve.SetDegree(degree);
            hpsCurve.SetParameters(0, 1);
            return hpsCurve;
        }

        /// <summary>
        /// Draws a section's centerline into the segment, relative to the insert point: a line for
        /// a straight piece, and for a bend the curve from the start circle's centre past the corner
        /// to the end circle's centre. The drawn line joins the markup's items when one is given.
        /// </summary>
        public static void DrawTubeSection(MarkupGraphicsModel markupGraphicsModel, TubeSectionData tubeSection, SegmentKey segmentKey,
            in Point3D insertPoint, System.Windows.Media.Color color)
        {
            var origin = insertPoint;
            // Coordinates are made relative to the insert point while still in double precision,
            // and only then narrowed to float.
            Point Relative(Point3D point) => new Point((float)(point.X - origin.X), (float)(point.Y - origin.Y), (float)(point.Z - origin.Z));
            Point start = Relative(tubeSection.StartCircleCenter), end = Relative(tubeSection.EndCircleCenter);
            // Any section type other than CircularArc is drawn as one straight line between the
            // two circle centres.
            if (tubeSection.TubeSectionType != TubeSectionType.CircularArc)
            {
                var lineModel = new LineModel(segmentKey);
                lineModel.DrawLine(start, end);
                lineModel.SetLineColor(color);
                markupGraphicsModel?.Items.Add(lineModel);
                return;
            }

            // The bend goes into its own subsegment, so the line colour set on that subsegment's
            // material applies to this curve and not to the parent segment.
            var bendSegment = segmentKey.Subsegment();
            bendSegment.GetMaterialMappingControl().SetLineColor(color.RGBAColorFromColor());
            // The IntersectionPoint is the middle control point. The curve bends toward it but
            // passes only through start and end.
            bendSegment.InsertNURBSCurve(CreateCalculateBendAxisCurve(new[] { start, Relative(tubeSection.IntersectionPoint), end }));
        }

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = base.CreateMarkupGraphicsModel(graphicsView);
            // A null TubeSections array is treated as empty, which leaves just the base graphics.
            // Every section is drawn into the base model's markup segment, relative to
            // InsertPoint.
            foreach (var tubeSection in _tubeLengthData.TubeSections ?? new TubeSectionData[0])
                DrawTubeSection(markupGraphicsModel, tubeSection, markupGraphicsModel.MarkupSegment, InsertPoint, LineColor);
            return markupGraphicsModel;
        }

        /// <summary>
        /// Unlike UpdateName, this passes no final flag to FormatLength.
        /// </summary>
        private string GetFormattedValueWithoutUnits(double valueInInches)
        {
            return MarkupUtilities.FormatLength(this.MarkupGroupModel.GraphicsModel, this.LengthUnit, this.DisplayUnits,
                valueInInches, this.DecimalPlaces);
        }

        /// <summary>
        /// Adds one column per axis. The row loop in GetSaveDataTable matches names such as
        /// Arc1CenterX, so a column is filled only if the name produced here matches one of those
        /// cases.
        /// </summary>
        private void AddLocationColumnsForPoint(DataTable dataTable, string pointName)
        {
            DataTableUtilities.AddColumnForPoint(dataTable, this._xColumnLanguage, this.DisplayUnits, pointName);
            DataTableUtilities.AddColumnForPoint(dataTable, this._yColumnLanguage, this.DisplayUnits, pointName);
            DataTableUtilities.AddColumnForPoint(dataTable, this._zColumnLanguage, this.DisplayUnits, pointName);
        }

        protected object GetSortingValue(string propertyName)
        {
            // Looks up a public instance property by name, and returns null when no property of
            // that name exists.
            return this.GetType().GetProperty(propertyName)?.GetValue(this, null);
        }

        protected override void UpdateName()
        {
            // Formats the stored total as it is, with no geometry scale applied.
            this.Name = MarkupUtilities.FormatLength(this.MarkupGroupModel.GraphicsModel, this.LengthUnit,
                this.DisplayUnits, this._tubeLengthData.TubeLength, this.DecimalPlaces, true);
        }


        /// <summary>
        /// For each arc section, the loop counts that section and every following section whose
        /// CenterControlPoint lies within 0.1 of its own. It compares centre points only, so the
        /// following sections are not checked for type. The decrement removes the section itself
        /// from the count. If more remain, the first section's start and the last one's end form
        /// one new bend with the first diameter, and the others are removed. For example, [arcA,
        /// arcB with the same centre, line] counts 2, then 1, and becomes [merged arc, line].
        /// </summary>
        private static void CombineTubeSections(ref List<TubeSection> tubeSections)
        {
            for (var i = 0; i < tubeSections.Count; i++)
            {
                var addedBendsCount = 0;
                if (tubeSections[i].TubeSectionData.TubeSectionType == TubeSectionType.CircularArc)
                {
                    var bendCenterPoint = tubeSections[i].TubeSectionData.CenterControlPoint.ToHpsPoint();

                    while (i + addedBendsCount < tubeSections.Count)
                    {
                        var point = tubeSections[i + addedBendsCount].TubeSectionData.CenterControlPoint.ToHpsPoint();
                        if (!Math3DUtilities.Equal(point, bendCenterPoint, 0.1))
                            break;
                        addedBendsCount++;
                    }

                    addedBendsCount--;
                    if (addedBendsCount > 0)
                    {
                        var startCircleCenter = tubeSections[i].TubeSectionData.StartCircleCenter;
                        var startCircleDirection = tubeSections[i].TubeSectionData.StartCircleDirection;

                        var endCircleCenter = tubeSections[i + addedBendsCount].TubeSectionData.EndCircleCenter;
                        var endCircleDirection = tubeSections[i + addedBendsCount].TubeSectionData.EndCircleDirection;

                        var newBend = new TubeSection(startCircleCenter, startCircleDirection, true, endCircleCenter,
                            endCircleDirection, tubeSections[i].TubeSectionData.Diameter);
                        tubeSections[i] = newBend;
                        // Removing the merged sections here means the next pass of i starts at the
                        // section after the new bend.
                        tubeSections.RemoveRange(i + 1, addedBendsCount);
                    }
                }
            }
        }
        #endregion
        #region Creation Methods

        public static TubeLengthModel Create(Graphics3DModel graphics3DModel, List<TubeSection> selectedTubeSections,
            in Point3D insertPoint)
        {
            // Merging happens before the lengths are summed, so TubeLength is the sum over the
            // merged sections.
            CombineTubeSections(ref selectedTubeSections);
            var tubeSectionsData = selectedTubeSections.Select(f => f.TubeSectionData).ToArray();
            var tubeLengthData = new TubeLengthData
            {
                ShowArcCenterPoints = true,
                TubeSections = tubeSectionsData,
                InsertPoint = insertPoint,
                TubeLength = tubeSectionsData.Sum(f => f.Length),
                ShowAxisPoints = false,
                ShowIntersectionPoints = false
            };
            var tubeLengthModel = new TubeLengthModel(graphics3DModel, tubeLengthData);
            // Only UpdateName is called before the model is returned.
            tubeLengthModel.UpdateName();
            return tubeLengthModel;
        }
        #endregion
        #region Public Methods
        public override DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource)
        {
            // The column language strings are loaded first, because AddLocationColumnsForPoint,
            // called below, reads them.
            this._xColumnLanguage = Application.Current.TryFindResource("X").ToString().ToUpper();
            this._yColumnLanguage = Application.Current.TryFindResource("Y").ToString().ToUpper();
            this._zColumnLanguage = Application.Current.TryFindResource("Z").ToString().ToUpper();

            var dataTable = new DataTable { Locale = System.Globalization.CultureInfo.CurrentCulture };
            var columnsToResize = new List<int>();
            dataTable.ExtendedProperties.Add("ColumnsToResize", columnsToResize);
            dataTable.ExtendedProperties.Add("DataSource", TableModel.DataSource.Tube);
            dataTable.Columns.Add(new DataColumn("Type", typeof(string))
            { Caption = Application.Current.TryFindResource("Type").ToString() });
            // When DisplayUnits is on, numeric columns hold formatted text; otherwise they are
            // typed as double.
            dataTable.Columns.Add(new DataColumn("Length", this.DisplayUnits ? typeof(string) : typeof(double))
            { Caption = Application.Current.TryFindResource("Length").ToString() });
            dataTable.Columns.Add(new DataColumn("Diameter", this.DisplayUnits ? typeof(string) : typeof(double))
            { Caption = Application.Current.TryFindResource("Diameter").ToString() });
            this.AddLocationColumnsForPoint(dataTable, "Arc1Center");
            this.AddLocationColumnsForPoint(dataTable, "Arc2Center");
            dataTable.Columns.Add(new DataColumn("BendRadius", this.DisplayUnits ? typeof(string) : typeof(double))
            { Caption = Application.Current.TryFindResource("BendRadius").ToString() });
            dataTable.Columns.Add(new DataColumn("BendAngleDegrees",
                this.DisplayUnits ? typeof(string) : typeof(double))
            { Caption = Application.Current.TryFindResource("BendAngleDegrees").ToString() });
            this.AddLocationColumnsForPoint(dataTable, "BendCenter");
            this.AddLocationColumnsForPoint(dataTable, "Intersection");

            foreach (var tubeSectionData in this._tubeLengthData.TubeSections)
            {
                // Cancellation is checked before each row and each cell. A cancelled export
                // returns null, never a partly filled table.
                if (cancellationTokenSource != null
                    && cancellationTokenSource.IsCancellationRequested)
                    return null;
                var row = dataTable.NewRow();
                for (var columnIndex = 0; columnIndex < dataTable.Columns.Count; ++columnIndex)
                {
                    if (cancellationTokenSource != null
                        && cancellationTokenSource.IsCancellationRequested)
                        return null;

                    var column = dataTable.Columns[columnIndex];
                    columnsToResize.Add(columnIndex);
                    // A cell stays DBNull unless a case below matches. Non-arc sections therefore
                    // leave the bend, bend-centre and intersection columns empty.
                    object value = DBNull.Value;
                    switch (column.ColumnName)
                    {
                        case "Type":
                            // The section type's enum name is used as a resource key, so the cell
                            // holds the localized resource rather than the raw name.
                            value = Application.Current.TryFindResource(tubeSectionData.TubeSectionType.ToString());
                            break;
                        case "Length":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.Length);
                            break;
                        case "Diameter":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.Diameter);
                            break;
                        case "Arc1CenterX":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.StartCircleCenter.X);
                            break;
                        case "Arc1CenterY":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.StartCircleCenter.Y);
                            break;
                        case "Arc1CenterZ":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.StartCircleCenter.Z);
                            break;
                        case "Arc2CenterX":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.EndCircleCenter.X);
                            break;
                        case "Arc2CenterY":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.EndCircleCenter.Y);
                            break;
                        case "Arc2CenterZ":
                            value = this.GetFormattedValueWithoutUnits(tubeSectionData.EndCircleCenter.Z);
                            break;
                    }

                    // Bend columns are written only for CircularArc sections.
                    if (tubeSectionData.TubeSectionType == TubeSectionType.CircularArc)
                        switch (column.ColumnName)
                        {
                            case "BendRadius":
                                value = this.GetFormattedValueWithoutUnits(tubeSectionData.BendRadius);
                                break;
                            case "BendAngleDegrees":
                                // The angle is in degrees, not a length, so it skips the length
                                // conversion but keeps the decimal places.
                                value = tubeSectionData.BendAngle.ToString("F" + this.DecimalPlaces);
                                break;
                            case "BendCenterX":
                                value = this.GetFormattedValueWithoutUnits(tubeSectionData.CenterControlPoint.X);
                                break;
                            case "BendCenterY":
                                value = this.GetFormattedValueWithoutUnits(tubeSectionData.CenterControlPoint.Y);
                                break;
                            case "BendCenterZ":
                                value = this.GetFormattedValueWithoutUnits(tubeSectionData.CenterControlPoint.Z);
                                break;
                            case "IntersectionX":
                                value = this.GetFormattedValueWithoutUnits(tubeSectionData.IntersectionPoint.X);
                                break;
                            case "IntersectionY":
                                value = this.GetFormattedValueWithoutUnits(tubeSectionData.IntersectionPoint.Y);
                                break;
                            case "IntersectionZ":
                                value = this.GetFormattedValueWithoutUnits(tubeSectionData.IntersectionPoint.Z);
                                break;
                        }

                    row[column.ColumnName] = value;
                }
                dataTable.Rows.Add(row);
            }

            return dataTable;
        }
        #endregion
        #region Constructors

        public TubeLengthModel(Graphics3DModel graphics3DModel, TubeLengthData tubeLengthData)
            : base(MarkupModel.MarkupType.TubeLength, graphics3DModel, tubeLengthData)
        {
            // Older saved data gets arc centre points switched on, as Create does for new markups.
            if (MarkupUtilities.CheckIfDataNeedsUpdate(graphics3DModel, FIRST_VERSION))
                tubeLengthData.ShowArcCenterPoints = true;
            this._arcs = new List<ArcModel>();
            _axesPointModels = new List<MarkerGraphicModel>();
            _intersectionPointModels = new List<MarkerGraphicModel>();
            this._tubeLengthData = tubeLengthData;
        }
        #endregion

        #region Test Methods
        /// <summary>
        /// Returns true only when both the given value and the stored ShowAxisPoints flag are true.
        /// </summary>
        private bool ShowAxisPoints2(bool value)
        {
            return value && _tubeLengthData.ShowAxisPoints;
        }

        /// <summary>
        /// Returns true only when both the given value and the stored ShowIntersectionPoints flag
        /// are true.
        /// </summary>
        private bool ShowIntersectionPoints2(bool value)
        {
            return value && _tubeLengthData.ShowIntersectionPoints;

        }

        #endregion
    }
}
