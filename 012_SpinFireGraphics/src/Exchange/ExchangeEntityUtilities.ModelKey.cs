using System;
using System.Linq;
using Entity = HPS.Exchange.Entity;

namespace SpinFire.Graphics.Utilities
{
    public static partial class ExchangeEntityUtilities
    {
        /// <summary>The segment the model entity is drawn in (null when it has none) and the diameter of its bounding sphere (0 when unknown).</summary>
        public static HPS.SegmentKey GetModelKey(this IntPtr model, out double modelBoundingSize)
        {
            modelBoundingSize = 0;
            var key = Entity.Get(model)?.GetKeys().FirstOrDefault(k => k.Type() == HPS.Type.SegmentKey);
            var segmentKey = key == null ? null : new HPS.SegmentKey(key);
            if (segmentKey != null && segmentKey.ShowBounding(out var bounding) && bounding.ShowVolume(out var sphere, out _))
            {
                modelBoundingSize = 2 * sphere.radius;
            }
            return segmentKey;
        }
    }
}
