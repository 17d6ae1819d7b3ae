using System;
using System.Globalization;
using Entity = HPS.Exchange.Entity;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>Reads and frees Exchange entities: the model unit, the CAD layer, deleting an entity.</summary>
    public static class ExchangeEntityUtilities
    {
        /// <summary>The attribute under which a model file keeps its unit (millimetres per model unit).</summary>
        public const string UnitAttribute = "Unit";

        /// <summary>The attribute under which an entity keeps its CAD layer index.</summary>
        public const string LayerAttribute = "Layer";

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
