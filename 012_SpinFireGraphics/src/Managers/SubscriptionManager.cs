namespace SpinFire.Graphics.Managers
{
    /// <summary>Closes the renderer work a flattening of soft-cloned segments leaves pending.</summary>
    public static class SubscriptionManager
    {
        /// <summary>Makes the renderer create any geometry still pending in the soft-cloned segments.</summary>
        public static void EndHoopsSoftClonedTransaction()
        {
            HPS.Database.Synchronize();
        }
    }
}
