using System;
using System.IO;
using System.Linq;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Models.Analysis.RuleBasedColoring;
using SpinFire.IO.Models.StandardViews.Layouts;
using SpinFire.IO.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.IO
{
    public class IODataRuleTests : IDisposable
    {
        private readonly string _fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            if (File.Exists(_fileName))
                File.Delete(_fileName);
        }

        [Fact]
        public void Layouts_LoadOfAMissingNamedFile_FailsWithTheError()
        {
            var fileName = _fileName;

            Assert.False(LayoutsModel.Load(StandardViewsUtilities.GetDefaultStandardViews(), ref fileName, out var layouts, out var error));
            Assert.Null(layouts);
            Assert.False(error.IsEmpty);
        }

        [Fact]
        public void LayoutView_ChangedView_IsPendingUntilApplied()
        {
            var views = StandardViewsUtilities.GetDefaultStandardViews();
            var item = LayoutsModel.LoadDefault(views).LayoutModels[0].LayoutViewItemModels[0];

            item.FirstAngleProjectionView = views.TryGetViewByName("Back");
            Assert.True(item.HasPendingChanges());
            item.ApplyPendingChanges();
            Assert.False(item.HasPendingChanges());
        }

        [Fact]
        public void StandardViews_FileOfAnotherKind_IsRefused()
        {
            SerializationUtilities.Serialize(LayoutsModel.GetDefaultLayoutsData(), _fileName);
            var fileName = _fileName;

            Assert.False(StandardViewsUtilities.Load(ref fileName, out var views, out var error));
            Assert.Null(views);
            Assert.False(error.IsEmpty);
        }

        [Theory]
        [InlineData(0, -5, 0, StandardViewsUtilities.CameraDirection.Top)]
        [InlineData(0, 0, -1, StandardViewsUtilities.CameraDirection.Front)]
        [InlineData(-1, 0, 0, StandardViewsUtilities.CameraDirection.Right)]
        [InlineData(1, 1, 0, StandardViewsUtilities.CameraDirection.Custom)]
        public void OrthogonalDirection_FollowsWhereTheCameraLooks(double x, double y, double z, StandardViewsUtilities.CameraDirection expected)
        {
            Assert.Equal(expected, StandardViewsUtilities.GetMatchingOrthogonalCameraDirection(new Vector3D(0, 1, 0), new Vector3D(x, y, z)));
        }

        [Fact]
        public void Rules_FileWithoutRules_LoadsAsNoRules()
        {
            File.WriteAllText(_fileName, "<Rules />");
            var rules = new RulesModel();

            Assert.True(rules.LoadRulesData(_fileName, out _));
            Assert.Empty(rules.Rules);
        }

        [Fact]
        public void Matrix_WrittenAndRead_IsTheSameMatrix()
        {
            var matrix = new Matrix4x4D(Enumerable.Range(1, 16).Select(i => (double)i).ToArray());

            SerializationUtilities.Serialize((MatrixData)matrix, _fileName);
            Matrix4x4D loaded = SerializationUtilities.Deserialize<MatrixData>(_fileName);

            Assert.Equal(matrix, loaded);
        }
    }
}
