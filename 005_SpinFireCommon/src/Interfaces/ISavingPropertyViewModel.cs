namespace SpinFire.Common.Interfaces
{
    using EventArguments;
    using System;

    /// <summary>
    /// Interface for a view model property that holds data related to the saving task
    /// </summary>
    public interface ISavingPropertyViewModel
    {
        /// <summary>
        /// Event for tracking a new validation event
        /// </summary>
        event EventHandler<SavingPropertyValidatedEventArgs> SavingPropertyValidatedEvent;

        /// <summary>
        /// Event for tracking a new save state value event
        /// </summary>
        event EventHandler<SavingPropertyStateChangedEventArgs> SavingPropertyStateChangedEvent;

        /// <summary>
        /// Saves all the changes made for the view model property. After the execution of this method the State property of the view model should be false
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Discards the changes made for the view model property. After the execution of this method the modified value of the view model should be the same as the original value
        /// </summary>
        void DiscardChanges();

        /// <summary>
        /// Executes the validation of the view model property. After the execution of this method the OriginalValue should be null to denote that the value is valid
        /// </summary>
        void Validate();
    }
}
