using System;
using Entity = HPS.Exchange.Entity;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Any Exchange entity: its text attributes and taking out all its instances.</summary>
    public static class EntityManager
    {
        /// <summary>Stores the attribute on the entity; an existing one is replaced only when overwrite is set.</summary>
        public static bool SetAttribute(IntPtr entity, string name, string value, bool overwrite, out string failReason)
        {
            failReason = null;
            if (!overwrite && Entity.GetAttribute(entity, name, out _))
            {
                failReason = $"The entity has {name} already.";
                return false;
            }
            if (!Entity.SetAttribute(entity, name, value))
            {
                failReason = "The entity is not an Exchange entity.";
                return false;
            }
            return true;
        }

        public static bool GetAttribute(IntPtr entity, string name, ref string value, ref string failReason)
        {
            if (!Entity.GetAttribute(entity, name, out var found))
            {
                failReason = $"The entity has no {name}.";
                return false;
            }
            value = found;
            return true;
        }

        /// <summary>Takes the entity from under every owner (deleting it unless keep is set).</summary>
        public static bool RemoveAllInstances(IntPtr entity, bool keep, out string failReason)
        {
            failReason = null;
            if (Entity.Get(entity) == null)
            {
                failReason = "The entity is not an Exchange entity.";
                return false;
            }
            foreach (var owner in Entity.GetOwners(entity))
            {
                Entity.Unlink(owner, entity);
            }
            if (!keep)
            {
                Entity.Delete(entity);
            }
            return true;
        }
    }
}
