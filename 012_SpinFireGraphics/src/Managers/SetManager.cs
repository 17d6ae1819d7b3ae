using System;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Exchange sets (representation items grouping others): rebuilding one from its members.</summary>
    public static class SetManager
    {
        /// <summary>Makes a new set, named as the old one, holding the given entities.</summary>
        public static bool Create(IntPtr set, IntPtr[] members, ref IntPtr newSet, ref string failReason)
        {
            var created = CreateHolding(ComponentType.ExchangeRISet, set, members, out newSet, out var reason);
            failReason = reason ?? failReason;
            return created;
        }

        internal static bool CreateHolding(ComponentType type, IntPtr original, IntPtr[] members, out IntPtr created, out string failReason)
        {
            failReason = null;
            Entity.GetName(original, out var name);
            created = Entity.Create(type, name, IntPtr.Zero);
            foreach (var member in members)
            {
                if (member != IntPtr.Zero && !Entity.Link(created, member))
                {
                    failReason = "A member is not an Exchange entity.";
                    return false;
                }
            }
            return true;
        }
    }
}
