/*
 * Builds section-cut dimension markups from area properties computed over section-cut geometry,
 * showing a message and returning null when the properties are invalid. The static CreateMarkup
 * works on any given segments and axes. The instance path stores the measurement type, and the
 * override that takes a point reads it, measures the single active plane's geometry and records
 * telemetry.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Managers;
using System.Collections.Generic;
using System.Linq;
using LA = SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Sectioning;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Sectioning
{
    public class SectionCutDimensionOperator : PlaceMarkupOperator
    {
        private SectionCutMeasurementType _measurementType;

        /// <summary>
        /// Invalid properties for the measurement type give null after the could-not-calculate
        /// message; this path records no telemetry.
        /// </summary>
        public static MarkupModel CreateMarkup(
            List<SegmentKey> segmentKeys,
            Graphics3DModel graphics3DModel,
            SectionCutMeasurementType measurementType,
            Vector xAxis,
            Vector yAxis)
        {
            AreaProperties areaProperties = AreaProperties.ComputeAreaProperties(segmentKeys, xAxis, yAxis);

            if (!AreaProperties.IsAreaPropertiesValid(areaProperties, measurementType))
            {
                AreaProperties.ShowCouldNotCalculateAreaPropertiesMessage();
                return null;
            }

            return SectionCutDimensionModel.Create(measurementType, graphics3DModel, areaProperties);
        }

        /// <summary>
        /// The type is stored before the base CreateMarkup runs, because the override that takes a
        /// point reads _measurementType.
        /// </summary>
        public void CreateMarkup(SectionCutMeasurementType measurementType)
        {
            _measurementType = measurementType;
            CreateMarkup();
        }

        protected override MarkupModel CreateMarkup(in LA.Point3D initialPoint)
        {
            // Zero or several active planes give null with no message, since the axes must come
            // from one plane.
            if (InteractiveCanvas.Graphics3DModel.SectionCutModel.ActiveSectionPlanes.Count() != 1)
            {
                return null;
            }

            var selectedSectionPlane = InteractiveCanvas.Graphics3DModel.SectionCutModel.ActiveSectionPlanes.First();
            AreaProperties areaProperties = AreaProperties.ComputeAreaProperties(
                InteractiveCanvas.Graphics3DModel.SelectedGraphics3DView.SectionCutGeometrySegmentKey,
                selectedSectionPlane.XAxis,
                selectedSectionPlane.YAxis);

            if (!AreaProperties.IsAreaPropertiesValid(areaProperties, _measurementType))
            {
                AreaProperties.ShowCouldNotCalculateAreaPropertiesMessage();
                return null;
            }

            // The telemetry type joins the resource key and the measurement type, giving
            // "SectionCutDimension_" followed by the enum name.
            TelemetryManager.TrackEvent(TelemetryManager.CreateMarkup, InteractiveCanvas.Graphics3DModel.TelemetryId, new Dictionary<string, string>
            {
                { TelemetryManager.Type, MeasurementDisplayNameResourceKey + "_" + _measurementType.ToString() }
            });

            return SectionCutDimensionModel.Create(_measurementType, InteractiveCanvas.Graphics3DModel, areaProperties, initialPoint);
        }

        public SectionCutDimensionOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "SectionCutDimension";
        }
    }
}
