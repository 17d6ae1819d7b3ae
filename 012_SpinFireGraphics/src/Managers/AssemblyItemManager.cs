using System;
using System.Linq;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Edits of the Exchange assembly: instances, manual parts, the part an item is in and taking items out.</summary>
    public static class AssemblyItemManager
    {
        /// <summary>Puts one more instance of the entity under the parent (the entity is shared, not copied).</summary>
        public static bool Instantiate(IntPtr parent, IntPtr entity, ref string failReason)
        {
            if (!Entity.Link(parent, entity))
            {
                failReason = "The instance needs a parent and an entity.";
                return false;
            }
            return true;
        }

        /// <summary>The nearest part definition above the item; false with the reason when it has none.</summary>
        public static bool GetParentPart(IntPtr item, ref IntPtr part, ref string failReason)
        {
            foreach (var owner in Entity.GetOwners(item))
            {
                if (Entity.GetComponentType(owner) == ComponentType.ExchangePartDefinition)
                {
                    part = owner;
                    return true;
                }
                if (GetParentPart(owner, ref part, ref failReason))
                {
                    return true;
                }
            }
            part = IntPtr.Zero;
            failReason = "The item is in no part.";
            return false;
        }

        /// <summary>
        /// Adds a new product occurrence of the name holding an empty part to the model file (made
        /// when none is given); component is the new occurrence.
        /// </summary>
        public static bool CreateManualAssemblyPart(string name, ref IntPtr modelFile, ref IntPtr component, ref string failReason)
        {
            if (modelFile == IntPtr.Zero)
            {
                CADModelManager.Create(name, ref modelFile, ref failReason);
            }
            component = Entity.Create(ComponentType.ExchangeProductOccurrence, name, modelFile);
            if (component == IntPtr.Zero)
            {
                failReason = "The model file is not an Exchange entity.";
                return false;
            }
            Entity.Create(ComponentType.ExchangePartDefinition, name, component);
            return true;
        }

        /// <summary>
        /// Keeps the geometry the owner holds itself out of the child, so that taking the child out
        /// does not take geometry the owner still shows.
        /// </summary>
        public static bool AvoidGeometry(IntPtr owner, IntPtr child, ref string failReason)
        {
            var ownerChildren = Entity.GetChildren(owner);
            foreach (var shared in Entity.GetChildren(child).Where(ownerChildren.Contains))
            {
                Entity.Unlink(child, shared);
            }
            return true;
        }

        /// <summary>Takes the child from under the owner and deletes it; false with the reason when it was not there.</summary>
        public static bool DisassociateAndDelete(IntPtr owner, IntPtr child, ref string failReason)
        {
            if (!Entity.Unlink(owner, child))
            {
                failReason = "The item is not under the owner.";
                return false;
            }
            Entity.Delete(child);
            return true;
        }
    }
}
