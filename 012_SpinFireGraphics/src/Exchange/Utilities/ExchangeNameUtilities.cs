using System;
using Entity = HPS.Exchange.Entity;

namespace SpinFire.Exchange.Utilities
{
    /// <summary>The names Exchange components are shown under.</summary>
    public static class ExchangeNameUtilities
    {
        /// <summary>
        /// The name the component is shown under: its entity's name, which for a component named
        /// after its file loses the file extension unless keepExtension is set. False for an
        /// entity that is not an Exchange entity or has no name.
        /// </summary>
        public static bool ConvertComponentName(IntPtr component, bool keepExtension, out string componentName)
        {
            if (!Entity.GetName(component, out componentName) || string.IsNullOrEmpty(componentName))
            {
                componentName = null;
                return false;
            }
            if (!keepExtension)
            {
                componentName = System.IO.Path.GetFileNameWithoutExtension(componentName);
            }
            return true;
        }
    }
}
