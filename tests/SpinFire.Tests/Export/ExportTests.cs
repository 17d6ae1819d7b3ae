using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Graphics.Managers;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.Export
{
    public class ExportTests
    {
        [Fact]
        public void ArcLengthRunsCounterClockwiseAboutTheNormal()
        {
            // Radius 2 about +Z: from +X to -Y counter-clockwise is three quarters of the circle; about -Z it is one quarter.
            Point3D from = new Point3D(2, 0, 0), to = new Point3D(0, -2, 0);
            Assert.Equal(3 * Math.PI, ArcGeometry.CalculateCircularArcLength(from, to, Point3D.Origin, Vector3D.UnitZ, 2.0), 12);
            Assert.Equal(Math.PI, ArcGeometry.CalculateCircularArcLength(from, to, Point3D.Origin, -Vector3D.UnitZ, 2.0), 12);
        }

        [Fact]
        public void ReportHeadersRunToTheMainSectionAndFootersHoldTheRest()
        {
            SectionModel Section(SectionModel.Placement placement, bool enabled, params object[] elements) =>
                new SectionModel { SectionPlacement = placement, IsEnabled = enabled, Children = elements.ToList() };

            var page = new PageModel
            {
                Children = new List<object>
                {
                    Section(SectionModel.Placement.ReportHeader, true, "title"),
                    Section(SectionModel.Placement.PageHeader, false, "hidden header"),
                    new MainSectionModel { Children = new List<object> { "table" } },
                    Section(SectionModel.Placement.PageFooter, true, "page number"),
                    Section(SectionModel.Placement.ReportFooter, false, "hidden footer"),
                }
            };

            Assert.Equal(new object[] { "title", "table" }, page.Headers);
            Assert.Equal(new object[] { "page number" }, page.Footers);
            Assert.Empty(new PageModel().Headers);
        }

        [Fact]
        public void AnExportNotifierThatFailedOrWasCancelledGivesFalseWithItsReason()
        {
            // The stand-in reads no file, so its notifier reports the file as not found.
            var failed = HPS.Stream.File.Import("/nonexistent/model.hsf", new HPS.Stream.ImportOptionsKit());
            Assert.False(NotifierManager.WaitForNotifier(failed, CancellationToken.None, out var reason));
            Assert.Equal(HPS.IOResult.FileNotFound.ToString(), reason);

            Assert.False(NotifierManager.WaitForNotifier(failed, new CancellationToken(true), out reason));
            Assert.NotEmpty(reason);
        }
    }
}
