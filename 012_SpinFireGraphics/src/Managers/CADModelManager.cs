using System;
using System.Linq;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Exchange model files: making one, finding the part it holds and sharing its part's contents.</summary>
    public static class CADModelManager
    {
        /// <summary>Makes a new, empty model file of the name.</summary>
        public static bool Create(string name, ref IntPtr modelFile, ref string failReason)
        {
            modelFile = Entity.Create(ComponentType.ExchangeModelFile, name, IntPtr.Zero);
            return true;
        }

        /// <summary>The first part definition under the model file (depth first); false with the reason when it has none.</summary>
        public static bool GetOwningPart(IntPtr modelFile, ref IntPtr part, ref string failReason)
        {
            part = FindFirst(modelFile, ComponentType.ExchangePartDefinition);
            if (part == IntPtr.Zero)
            {
                failReason = "The model holds no part.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Associates the part of the source model with the target: the target takes the
        /// source part's contents, which both then share.
        /// </summary>
        public static bool AddAssociation(IntPtr source, IntPtr target, out string failReason)
        {
            failReason = null;
            var part = Entity.GetComponentType(source) == ComponentType.ExchangePartDefinition ? source : FindFirst(source, ComponentType.ExchangePartDefinition);
            if (part == IntPtr.Zero || Entity.Get(target) == null)
            {
                failReason = "The association needs a source part and a target.";
                return false;
            }
            foreach (var child in Entity.GetChildren(part))
            {
                Entity.Link(target, child);
            }
            return true;
        }

        internal static IntPtr FindFirst(IntPtr entity, ComponentType type) =>
            Entity.GetChildren(entity).Select(child => Entity.GetComponentType(child) == type ? child : FindFirst(child, type))
                .FirstOrDefault(found => found != IntPtr.Zero);
    }
}
