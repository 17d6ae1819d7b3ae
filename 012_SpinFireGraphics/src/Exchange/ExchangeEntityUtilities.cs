using System;
using System.Globalization;
using System.Linq;
using Entity = HPS.Exchange.Entity;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>Reads and frees Exchange entities: the model unit, the CAD layer, deleting an entity.</summary>
    public static partial class ExchangeEntityUtilities
    {
        /// <summary>The attribute under which a model file keeps its unit (millimetres per model unit).</summary>
        public const string UnitAttribute = "Unit";

        /// <summary>The attribute under which an entity keeps its CAD layer index.</summary>
        public const string LayerAttribute = "Layer";

        /// <summary>The attribute under which a view keeps whether it is the model's default view.</summary>
        public const string DefaultViewAttribute = "IsDefaultView";

        /// <summary>Whether the view entity is its model's default view; false with the reason for an entity that says nothing.</summary>
        public static bool IsDefaultView(this IntPtr view, out string failReason)
        {
            failReason = null;
            if (Entity.GetAttribute(view, DefaultViewAttribute, out var isDefault) && bool.TryParse(isDefault, out var value))
            {
                return value;
            }
            failReason = "The entity is no view.";
            return false;
        }

        /// <summary>
        /// The length of the edge of the body, summed along the polylines drawn for the edge; false
        /// when the edge has none (the caller then measures its own points).
        /// </summary>
        public static bool CalculateLength(this IntPtr edge, IntPtr body, out double length)
        {
            length = 0;
            var lines = Entity.Get(edge)?.GetKeys().Where(key => key.Type() == HPS.Type.LineKey).ToArray() ?? new HPS.Key[0];
            foreach (var line in lines)
            {
                new HPS.LineKey(line).ShowPoints(out var points);
                for (var index = 1; index < points.Length; index++)
                {
                    double x = points[index].x - points[index - 1].x, y = points[index].y - points[index - 1].y, z = points[index].z - points[index - 1].z;
                    length += Math.Sqrt(x * x + y * y + z * z);
                }
            }
            return lines.Length > 0;
        }

        public static bool DeleteEntity(IntPtr entity, out string failReason) => SpinFire.Exchange.IO.Convert.DisposeEntity(entity, out failReason);

        /// <summary>
        /// The unit of the model in millimetres; a model that states none is in millimetres (1), the
        /// Exchange base unit. False for an unknown entity.
        /// </summary>
        public static bool GetModelUnit(IntPtr entity, out double modelUnit)
        {
            modelUnit = 1.0;
            if (Entity.Get(entity) == null)
            {
                return false;
            }
            if (Entity.GetAttribute(entity, UnitAttribute, out var unit)
                && double.TryParse(unit, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) && value > 0)
            {
                modelUnit = value;
            }
            return true;
        }

        /// <summary>The CAD layer of the entity; false with the reason when it has none.</summary>
        public static bool TryGetLayerIndex(IntPtr entity, out int layerIndex, out string failReason)
        {
            failReason = null;
            if (Entity.GetAttribute(entity, LayerAttribute, out var layer)
                && int.TryParse(layer, NumberStyles.Integer, CultureInfo.InvariantCulture, out layerIndex))
            {
                return true;
            }
            layerIndex = -1;
            failReason = "The entity is on no layer.";
            return false;
        }
    }
}
