/*
 * Shows the area, centroid, perimeter or all three of a section cut, built from AreaProperties.
 * Create copies the perimeter points, the per-line point counts, centroid, area, perimeter and
 * optional shell lists into SectionCutDimensionData, then sets the name. MeasurementType chooses
 * which values UpdateName formats, and changing it also refreshes the image index and the text
 * box. GetVisitedPointsLines rebuilds separate perimeter lines from the flat point array and its
 * counts. The constructor rescales the stored perimeter when the graphics model reports an
 * imported-units ratio.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Core;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Markups.Sectioning;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// A dimension of a section cut item.
    /// Includes area, center, perimeter.
    /// </summary>
    public class SectionCutDimensionModel : BoundaryAreaWithSurfaceModel
    {
        /// <summary>
        /// Shared with the base constructor and read by every member below.
        /// </summary>
        private readonly SectionCutDimensionData _sectionCutDimensionData;

        /// <summary>
        /// Gets or sets <see cref="SectionCutMeasurementType"/> determining if <see cref="SectionCutDimensionModel"/> is for calculating the **Area**, **Centroid**, **Perimeter**, or all of them.
        /// Changing <see cref="MeasurementType"/> updates the <see cref="Name"/> and <see cref="BaseMarkupModel.ImageIndex"/> of the markup.
        /// </summary>
        public SectionCutMeasurementType MeasurementType
        {
            get
            {
                return _sectionCutDimensionData.MeasurementType;
            }

            set
            {
                // The data is updated first so that UpdateName formats the newly chosen
                // measurement.
                _sectionCutDimensionData.MeasurementType = value;

                NotifyOfImageIndexChanged();

                UpdateName();

                RedrawTextBox();
            }
        }

        /// <inheritdoc />
        protected override List<Point3D[]> GetVisitedPointsLines()
        {
            // Both arrays are needed to split the points into lines; if either is missing there
            // are no lines.
            if (_sectionCutDimensionData.VisitedPoints == null || _sectionCutDimensionData.VisitedPointsLineCounts == null)
            {
                return null;
            }

            var visitedPoints = _sectionCutDimensionData.VisitedPoints;
            // One list entry per count, so the capacity matches the number of lines.
            var visitedLines = new List<Point3D[]>(_sectionCutDimensionData.VisitedPointsLineCounts.Length);

            var offset = 0;
            foreach (var lineLength in _sectionCutDimensionData.VisitedPointsLineCounts)
            {
                // With counts [4, 3], Extract is called with (0, 4) and then (4, 3), so each line
                // begins where the previous one ended.
                var pointLine = visitedPoints.Extract(offset, lineLength);
                visitedLines.Add(pointLine);

                offset += lineLength;
            }

            return visitedLines;
        }

        /// <summary>
        /// Creates a <see cref="SectionCutDimensionModel"/> from data.
        /// </summary>
        /// <param name="measurementType"></param>   
        /// <param name="graphicsModel"></param>
        /// <param name="areaProperties"><see cref="AreaProperties"/> for the shell representing the cut.</param>
        /// <param name="insertPoint">Where the markup will be compared to other model points.</param>
        /// <returns>New <see cref="SectionCutDimensionModel"/> if successful, null otherwise.</returns>
        public static SectionCutDimensionModel Create(SectionCutMeasurementType measurementType, GraphicsModel graphicsModel, AreaProperties areaProperties, Point3D? insertPoint = null)
        {
            // The flat point array and the counts are stored side by side; GetVisitedPointsLines
            // later splits the points again.
            var sectionCutDimensionData = new SectionCutDimensionData
            {
                MeasurementType = measurementType,
                VisitedPoints = areaProperties.PerimeterPoints.ToArray(),
                VisitedPointsLineCounts = areaProperties.PerimeterCounts.ToArray(),
                CenterPoint = areaProperties.Centroid,
                Area = areaProperties.Area,
                InsertPoint = insertPoint ?? areaProperties.Centroid,
                Perimeter = areaProperties.Perimeter,
                IsSurfaceVisible = areaProperties.PointList != null,
                SurfaceShellPointList = areaProperties.PointList?.ToArray(),
                SurfaceShellFaceList = areaProperties.FaceList?.ToArray()
            };

            var sectionCutDimensionModel = new SectionCutDimensionModel(graphicsModel, sectionCutDimensionData);
            // The name is set here so the markup shows its value as soon as it is created.
            sectionCutDimensionModel.UpdateName();
            return sectionCutDimensionModel;
        }

        /// <inheritdoc />
        protected override void UpdateName()
        {
            // Any value not listed falls to default and leaves Name unchanged.
            switch (_sectionCutDimensionData.MeasurementType)
            {
                case SectionCutMeasurementType.Area:
                    Name = MarkupUtilities.FormatArea(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits,
                        _sectionCutDimensionData.Area, DecimalPlaces);
                    break;
                case SectionCutMeasurementType.Centroid:
                    // The `as` cast passes null when the graphics model is not a Graphics3DModel.
                    Name = MarkupUtilities.FormatCentroid(MarkupGroupModel.GraphicsModel as Graphics3DModel, LengthUnit, DisplayUnits,
                        _sectionCutDimensionData.CenterPoint, DecimalPlaces);
                    break;
                case SectionCutMeasurementType.Perimeter:
                    Name = MarkupUtilities.FormatLength(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits,
                        _sectionCutDimensionData.Perimeter,
                        DecimalPlaces, true);
                    break;
                case SectionCutMeasurementType.All:
                {
                    var area = MarkupUtilities.FormatArea(MarkupGroupModel.GraphicsModel, LengthUnit,
                        DisplayUnits, _sectionCutDimensionData.Area, DecimalPlaces);

                    var centroid = MarkupUtilities.FormatCentroid(MarkupGroupModel.GraphicsModel as Graphics3DModel,
                        LengthUnit, DisplayUnits, _sectionCutDimensionData.CenterPoint,
                        DecimalPlaces);

                    var perimeter = MarkupUtilities.FormatLength(MarkupGroupModel.GraphicsModel, LengthUnit,
                        DisplayUnits,
                        _sectionCutDimensionData.Perimeter, DecimalPlaces, true);
                    // For All, the three formatted values are joined into a three-line name: area,
                    // then centroid, then perimeter.
                    Name = $"{area}\n{centroid}\n{perimeter}";
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionCutDimensionModel"/> class from data.
        /// </summary>
        /// <param name="graphicsModel"><see cref="GraphicsModel"/> containing the markup.</param>
        /// <param name="sectionCutDimensionData"><see cref="SectionCutDimensionData"/></param>
        public SectionCutDimensionModel(
            GraphicsModel graphicsModel,
            SectionCutDimensionData sectionCutDimensionData)
            : base(MarkupType.SectionCutDimension, graphicsModel, sectionCutDimensionData)
        {
            _sectionCutDimensionData = sectionCutDimensionData;

            // Only the perimeter is scaled, in place on the data object passed in; area and
            // centroid are not. Example: perimeter 10 with ratio 25.4 is stored as 254.
            if (graphicsModel.GetImportedUnitsRatio(out var importedUnitsRatio))
            {
                _sectionCutDimensionData.Perimeter *= importedUnitsRatio;
            }
        }
    }
}
