using System;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Exchange part definitions: their name and rebuilding one from geometry.</summary>
    public static class PartManager
    {
        public static bool GetName(IntPtr part, ref string name) => ProductOccurrenceManager.GetName(part, ref name);

        /// <summary>Makes a new part, named as the old one, holding the given geometry entities.</summary>
        public static bool CreateFromGeometry(IntPtr part, IntPtr[] geometry, out IntPtr newPart, out string failReason) =>
            SetManager.CreateHolding(ComponentType.ExchangePartDefinition, part, geometry, out newPart, out failReason);
    }
}
