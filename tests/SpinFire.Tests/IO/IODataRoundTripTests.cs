using System;
using System.IO;
using System.Linq;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Models.StandardViews.Layouts;
using SpinFire.IO.Options.Visualization;
using SpinFire.IO.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.IO
{
    /// <summary>
    /// The program's XML data written to a file through its own save code, read back and compared.
    /// </summary>
    public class IODataRoundTripTests : IDisposable
    {
        private readonly string _fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            if (File.Exists(_fileName))
                File.Delete(_fileName);
        }

        [Fact]
        public void Layouts_SavedAndLoaded_KeepGridsAndViews()
        {
            var views = StandardViewsUtilities.GetDefaultStandardViews();
            var layouts = LayoutsModel.LoadDefault(views);
            var fileName = _fileName;
            var changed = layouts.LayoutModels[0].LayoutViewItemModels[0];
            changed.FirstAngleProjectionView = views.TryGetViewByName("Back");
            changed.ApplyPendingChanges();

            Assert.True(layouts.Save(ref fileName, out _));
            Assert.True(LayoutsModel.Load(views, ref fileName, out var loaded, out var error), error.Message);

            Assert.True(LayoutsModel.AreEqual(layouts, loaded));
            Assert.Equal("Back", loaded.LayoutModels[0].LayoutViewItemModels[0].FirstAngleProjectionView.Key);
            var mixed = loaded.LayoutModels[3].LayoutData;
            Assert.Equal(new[] { 0.3333333333333333, 0.6666666666666666 }, mixed.Columns.Select(c => c.Width));
            Assert.Equal(3, mixed.Rows.Count);
            Assert.Equal(3, mixed.Views[0].RowSpan);
            Assert.Equal("Top", mixed.Views[1].ThirdAngleProjectionViewKey);
            Assert.Null(mixed.Views[1].CrossSectionViewKey);
        }

        [Fact]
        public void StandardViews_SavedAndLoaded_KeepCameras()
        {
            var views = StandardViewsUtilities.GetDefaultStandardViews();
            var custom = new CameraModel { LookDirection = new Vector3D(1, 2, 3), Projection = CameraProjection.Perspective };
            views.StandardViewItemModels.Add(new StandardViewItemModel
            {
                Name = "My View", CameraDirection = StandardViewsUtilities.CameraDirection.Custom, CameraModel = custom
            });
            var fileName = _fileName;

            Assert.True(StandardViewsUtilities.Save(views, "Version", "1.0", ref fileName, out _));
            Assert.True(StandardViewsUtilities.Load(ref fileName, out var loaded, out var error), error.Message);

            Assert.Equal(views.StandardViewItemModels, loaded.StandardViewItemModels);
            Assert.Equal(new Vector3D(0, 0, -1), loaded.TryGetViewByName("Top").CameraModel.UpDirection);
            Assert.False(loaded.TryGetViewByName("My View").IsReadOnly);
        }

        /// <summary>
        /// Markup data need WPF at run time; their points are written through PointArrayData's
        /// VectorData elements, which this follows.
        /// </summary>
        [Fact]
        public void MarkupPoints_SavedAndLoaded_KeepTheirCoordinates()
        {
            var points = new[] { new Point3D(1, 2, 3), new Point3D(-4, 5.25, 1e-9) };

            SerializationUtilities.Serialize(new PointArrayData(points), _fileName);
            Point3D[] loaded = SerializationUtilities.Deserialize<PointArrayData>(_fileName);

            Assert.Equal(points, loaded);
        }
    }
}
