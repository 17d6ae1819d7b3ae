using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.AxisAlignedBoundingBoxTree;
using Xunit;

namespace SpinFire.Tests.Graphics
{
    public class AxisAlignedBoundingBoxTreeTests
    {
        private sealed class Surface : ISurface
        {
            public event EventHandler<EventArgs> ComponentReloaded;
            public int Subscribers => ComponentReloaded?.GetInvocationList().Length ?? 0;
            public KeyPath GetKeyPath(Graphics3DView graphics3DView) => null;
            public bool? IsVisible => false;
            public Key Key => null;
            public Component Component => null;
            public void SetHighlightForMeasurementStyle(bool isHighlighted) { }
        }

        [Fact]
        public void ResettingATreeReleasesEverySurfaceCuboid()
        {
            var surfaces = Enumerable.Range(0, 3).Select(_ => new Surface()).ToArray();
            var cuboids = surfaces.Select((s, i) => new SurfaceCuboid<Surface>(s, null,
                new SimpleCuboid(new Point(2 * i, 0, 0), new Point(2 * i + 1, 1, 1)), null));
            var tree = new AxisAlignedBoundingBoxItemModel<Surface>(new Queue<SurfaceCuboid<Surface>>(cuboids));

            // A ray along X through every box splits the tree down to its leaves.
            double? distance = null;
            Surface closest = null;
            tree.FindIntersection(null, null, new Point(-1, 0.5f, 0.5f), new Vector(1, 0, 0), ref distance, ref closest);
            Assert.All(surfaces, s => Assert.Equal(1, s.Subscribers));

            tree.Reset();

            Assert.All(surfaces, s => Assert.Equal(0, s.Subscribers));
        }
    }
}
