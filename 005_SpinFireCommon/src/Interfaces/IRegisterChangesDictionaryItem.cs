namespace SpinFire.Common.Interfaces
{
    /// <summary>
    /// Extension of the IRegisterChanges for dictionary items.
    /// Used to dictate special behavior when the dictionary item
    /// is compared.
    /// </summary>
    public interface IRegisterChangesDictionaryItem
    {
        /// <summary>
        /// Indicates whether the item should be taken into account in the comparison.
        /// </summary>
        bool TakeIntoAccount { get; }

        /// <summary>
        /// Check if the removed item should be considered as changed item.
        /// If we use SequenceEqual for example we can compare it with the removed item.
        /// If it returns true like in the SequenceEqual case the item will be re added, otherwise for default
        /// behavior it will be removed.
        /// </summary>
        /// <param name="removedItem">The removed model to compare it with</param>
        bool EqualsToRemoved(object removedItem);

        /// <summary>
        /// Used to restore removed item changes.
        /// </summary>
        /// <param name="removedItem">The removed model to restore the changes from</param>
        void RestoreRemoved(object removedItem);
    }
}
