using System;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>The product's own attributes on Exchange entities.</summary>
    public static class PropertyDataUtilities
    {
        /// <summary>Stores the product's attribute (an ID, a GUID) on the entity; see ExchangeUtility.SetStringProperty.</summary>
        public static bool CreatePellenixAttribute(IntPtr entity, string name, string value, bool overwrite, out string errorMessage) =>
            SpinFire.Exchange.ExchangeUtility.SetStringProperty(entity, name, value, overwrite, out errorMessage);
    }
}
