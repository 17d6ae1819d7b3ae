using System.Collections.Generic;
using NetModellingMatrixCache = SpinFire.Graphics.Collections.Generic.ObservableCache<SpinFire.LinearAlgebra.Primitives.Matrix4x4D>;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.Models.Markups;
using CoordinateSystemModelCache = SpinFire.Graphics.Collections.Generic.ObservableCache<System.Collections.Generic.Dictionary<SpinFire.Graphics.Models.Markups.CoordinateSystemModel, SpinFire.Graphics.Caches.AssemblyItemModelCache.CachesByViewAndCoordinateSystem>>;
using SpinFire.Graphics.Models.Assembly;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Caches
{
    public partial class AssemblyItemModelCache
    {
    }
}
