using System;

namespace SpinFire.Graphics.Models.Features
{
    /// <summary>
    /// Looks up the object the Exchange reader serialized onto an entity (such as a product
    /// occurrence's feature data), from the data the reader holds for the entity.
    /// </summary>
    public static class SerializeManager
    {
        /// <summary>Whether the entity carries a serialized object; extensionIdentifier names its kind (null when none).</summary>
        public static bool GetObject(IntPtr entity, out string extensionIdentifier)
        {
            var data = HPS.Exchange.Entity.GetData(entity);
            extensionIdentifier = data?.GetType().Name;
            return data != null;
        }
    }
}
