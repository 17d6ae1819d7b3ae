using System;
using System.Linq;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Exchange product occurrences: their name, their part, making one and sharing references between two.</summary>
    public static class ProductOccurrenceManager
    {
        public static bool GetName(IntPtr productOccurrence, ref string name)
        {
            if (!Entity.GetName(productOccurrence, out var entityName))
            {
                return false;
            }
            name = entityName;
            return true;
        }

        /// <summary>The part definition directly under the occurrence; false with the reason when there is none.</summary>
        public static bool GetPart(IntPtr productOccurrence, ref IntPtr part, ref string failReason)
        {
            part = Entity.GetChildren(productOccurrence).FirstOrDefault(child => Entity.GetComponentType(child) == ComponentType.ExchangePartDefinition);
            if (part == IntPtr.Zero)
            {
                failReason = "The product occurrence holds no part.";
                return false;
            }
            return true;
        }

        /// <summary>Makes a new occurrence of the name under the parent.</summary>
        public static bool Create(string name, IntPtr parent, ref IntPtr productOccurrence, ref string failReason)
        {
            productOccurrence = Entity.Create(ComponentType.ExchangeProductOccurrence, name, parent);
            if (productOccurrence == IntPtr.Zero)
            {
                failReason = "The parent is not an Exchange entity.";
                return false;
            }
            return true;
        }

        /// <summary>The copy takes the references of the original (the entities under it), which both then share.</summary>
        public static bool AddAssociation(IntPtr original, IntPtr copy, ref string failReason)
        {
            if (Entity.Get(original) == null || Entity.Get(copy) == null)
            {
                failReason = "The association needs an original and a copy.";
                return false;
            }
            foreach (var child in Entity.GetChildren(original))
            {
                Entity.Link(copy, child);
            }
            return true;
        }
    }
}
