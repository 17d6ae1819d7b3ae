namespace SpinFire.Common.Interfaces
{
    /// <summary>
    /// What a document's browser trees hold.
    /// </summary>
    public static class FileTypeData
    {
        /// <summary>
        /// Kinds of tree content. The value is the tree item's TypeId, which the selection ORs
        /// into its context menu id, so it is a bit of its own next to the assembly items (1),
        /// surfaces (2), curves and point sets (4) and stamps (16).
        /// </summary>
        public enum eContentType
        {
            Feature = 8,
        }
    }
}
