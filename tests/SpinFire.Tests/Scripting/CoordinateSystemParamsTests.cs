using System;
using Xunit;
using Api = SpinFire.Scripting.API.Geometry;
using Model = SpinFire.UI.Graphics.Models.Geometry;

namespace SpinFire.Tests.Scripting
{
    // A script creates or updates a coordinate system with the API's parameters; the script manager
    // receives them converted to the model's. The Python engine and the script list need WPF at run
    // time (completion items, message boxes), so only this conversion is checked here.
    public class CoordinateSystemParamsTests
    {
        [Fact]
        public void ScriptParametersReachTheModelWithTheSameAxesPickTypesAndValues()
        {
            foreach (Api.CSOrientationParams.OrientationPickType pick in Enum.GetValues(typeof(Api.CSOrientationParams.OrientationPickType)))
            {
                var orientation = (Model.CSOrientationParams)new Api.CSOrientationParams(Api.AxisType.Z, 1f, 2f, 3f, pick);
                Assert.Equal(pick.ToString(), orientation.PickType.ToString());
                Assert.Equal(Model.AxisType.Z, orientation.Axis);
                Assert.Equal(new[] { 1f, 2f, 3f }, new[] { orientation.X, orientation.Y, orientation.Z });
            }

            foreach (Api.CSPositionParams.PositionPickType pick in Enum.GetValues(typeof(Api.CSPositionParams.PositionPickType)))
            {
                var position = (Model.CSPositionParams)new Api.CSPositionParams(4f, 5f, 6f, pick);
                Assert.Equal(pick.ToString(), position.PickType.ToString());
                Assert.Equal(new[] { 4f, 5f, 6f }, new[] { position.X, position.Y, position.Z });
            }

            foreach (Api.AxisType axis in Enum.GetValues(typeof(Api.AxisType)))
            {
                var rotation = (Model.CSRotationParams)new Api.CSRotationParams(axis, 90);
                Assert.Equal(axis.ToString(), rotation.Axis.ToString());
                Assert.Equal(90, rotation.Angle);
            }
        }
    }
}
