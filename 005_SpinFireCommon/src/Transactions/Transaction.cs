/*
 * Base unit of undo/redo work that carries a type and an optional description. Undo and Redo here
 * return the instance unchanged. TransactionManager pushes whatever they return onto the opposite
 * stack, so an override's return value is what gets kept.
 */
namespace SpinFire.Common.Transactions
{
    /// <summary>
    /// provides an abstraction of changes that together can be handled as one unit of work <see cref="SpinFire.Common.Transactions.AggregateTransaction"/>
    /// with the ability to undo/redo changes, as well removing specific or latest changes.
    /// </summary>
    public abstract class Transaction
    {
        private TransactionType _transactionType;

        private string _description;

        public virtual TransactionType TransactionType
        {
            get => _transactionType;
            // Only subclasses can set the type; until they do, it stays at the enum's default
            // value.
            protected set => _transactionType = value;
        }

        public virtual string Description
        {
            get => _description;
            // The description is set only by the constructor and is null when none is passed.
            private set => _description = value;
        }

        public virtual bool HasCameraChanges => TransactionType == TransactionType.ChangeCamera;


        /// <summary>
        /// This is true for color, transform, transparency, render-mode and
        /// assembly-item-visibility changes. It reads the virtual TransactionType, so a subclass
        /// that overrides the type changes this result too.
        /// </summary>
        public virtual bool HasGeometryChanges => TransactionType == TransactionType.ChangeColor ||
                                                  TransactionType == TransactionType.ChangeTransform ||
                                                  TransactionType == TransactionType.ChangeTransparency ||
                                                  TransactionType == TransactionType.ChangeRenderMode ||
                                                  TransactionType == TransactionType.ChangeAssemblyItemVisibility;
        
        /// <summary>
        /// This is true when either the camera flag or the geometry flag is true.
        /// </summary>
        public virtual bool HasCameraGeometryChanges => HasCameraChanges || HasGeometryChanges;

        protected Transaction(string description = null)
        {
            this.Description = description;
        }


        public virtual Transaction Undo()
        {
            return this;
        }


        public virtual Transaction Redo()
        {
            return this;
        }
    }
}
