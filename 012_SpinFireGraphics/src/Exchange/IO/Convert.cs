using System;

namespace SpinFire.Exchange.IO
{
    /// <summary>Exchange entities made by a conversion (a loaded model file): freeing them.</summary>
    public static class Convert
    {
        /// <summary>Takes the entity from under its owners and frees it; false with the reason for an unknown entity.</summary>
        public static bool DisposeEntity(IntPtr entity, out string failReason)
        {
            failReason = null;
            if (HPS.Exchange.Entity.Get(entity) == null)
            {
                failReason = "The entity is not an Exchange entity.";
                return false;
            }
            HPS.Exchange.Entity.Delete(entity);
            return true;
        }
    }
}
