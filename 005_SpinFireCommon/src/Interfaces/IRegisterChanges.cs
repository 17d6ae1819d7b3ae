namespace SpinFire.Common.Interfaces
{
    using EventArguments;
    using System;
    using Utilities;

    /// <summary>
    /// Interface for a view model property that holds data related to the saving task
    /// </summary>
    public interface IRegisterChanges
    {
        /// <summary>
        /// Gets current state value of the view model property
        /// </summary>
        RegisterChangesUtilities.State State { get; }

        /// <summary>
        /// Event for tracking the state change: changed or not changed
        /// </summary>
        event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>
        /// Commits the changes applied for the view model property. After the execution of this method the value should be considered as changed
        /// </summary>
        void CommitChanges();

        /// <summary>
        /// Reverts the changes applied for the view model property. After the execution of this method the value should be as if there's no changes
        /// </summary>
        void RevertChanges();
    }
}
