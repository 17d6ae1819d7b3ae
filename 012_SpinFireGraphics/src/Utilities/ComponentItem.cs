/*
 * Reads a component's "Name" metadata as a string, returning null when the component is null or
 * its metadata has no type.
 */
using HPS;
using System;

namespace SpinFire.Graphics.Utilities
{
    public static class ComponentItem
    {
        public static string GetComponentName(Component component)
        {
            if (component != null)
            {
                Metadata str = component.GetMetadata("Name");
                StringMetadata nameMetat = new StringMetadata(str);
                if (nameMetat.Type() != HPS.Type.None)
                {
                    return nameMetat.GetValue();
                }
                return null;
            }
            else
            {
                return null;
            }
        }
    }
}
