/*
 * Keeps a count of pending changes for an IRegisterChanges object and raises its state-changed
 * event when moving the count alters the object's State. The caller owns the counter and passes it
 * by ref together with the object. State is read before and after the counter moves, so an event
 * fires only when State reflects that counter. ChildStateChanged turns a child's state transition
 * into one increment or decrement on the parent's counter.
 */
using System;
using System.Diagnostics;

namespace SpinFire.Common.Utilities
{
    public static class RegisterChangesUtilities
    {
        public enum State
        {
            Unchanged,
            Added,
            Changed,
            Untracked,
            // Removed: taken out of the tracked set; Deferred: committed, waiting to be written;
            // InUpdated/OutUpdated: changed by a load into this item, or by a change in its tree.
            Removed,
            Deferred,
            InUpdated,
            OutUpdated,
            // The names the graphics items use for the same states.
            New = Added,
            /// <summary>
            /// Aliases share values, so a child reporting Modified or Updated is counted exactly
            /// like Changed in ChildStateChanged.
            /// </summary>
            Modified = Changed,
            Updated = Changed,
            Deleted = Removed,
            None = Unchanged,
            Not_Changed = Unchanged
        }

        /// <summary>
        /// Calls to this method are compiled only in DEBUG builds; in release builds a negative
        /// counter goes unchecked.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckCounter(int changesCounter)
        {
            if (changesCounter < 0)
            {
                throw new Exception("The change counter is less than 0.");
            }
        }

        public static void IncreaseCounter(ref int changesCounter, Interfaces.IRegisterChanges registerChangesObject, EventHandler<EventArguments.StateChangedEventArgs> stateChanged)
        {
            State oldState = registerChangesObject.State;

            // Moving the counter between the two State reads lets the event carry the old and new
            // states of this one step.
            changesCounter++;

            // No event is raised when nobody subscribes or when the count moved without changing
            // State.
            if (stateChanged != null && registerChangesObject.State != oldState)
            {
                stateChanged(registerChangesObject, new EventArguments.StateChangedEventArgs(oldState, registerChangesObject.State));
            }
        }

        public static void DecreaseCounter(ref int changesCounter, Interfaces.IRegisterChanges registerChangesObject, EventHandler<EventArguments.StateChangedEventArgs> stateChanged)
        {
            State oldState = registerChangesObject.State;

            changesCounter--;

            if (stateChanged != null && registerChangesObject.State != oldState)
            {
                stateChanged(registerChangesObject, new EventArguments.StateChangedEventArgs(oldState, registerChangesObject.State));
            }
        }

        public static void ChildStateChanged(State childOldState, State childNewState, ref int changesCounter, Interfaces.IRegisterChanges registerChangesObject, EventHandler<EventArguments.StateChangedEventArgs> stateChanged)
        {
            // Transitions not listed here leave the counter alone, such as Added to Changed or any
            // move to Removed, Deferred, InUpdated or OutUpdated. For example, a child going from
            // Unchanged to Changed and later from Changed to Untracked adds 1 and then subtracts
            // 1, returning the parent's counter to where it started.
            if (childOldState == State.Changed && childNewState == State.Unchanged)
            {
                DecreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
            else if (childOldState == State.Unchanged && childNewState == State.Changed)
            {
                IncreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
            else if (childOldState == State.Added && childNewState == State.Untracked)
            {
                DecreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
            else if (childOldState == State.Untracked && childNewState == State.Added)
            {
                IncreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
            else if (childOldState == State.Changed && childNewState == State.Untracked)
            {
                DecreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
            else if (childOldState == State.Untracked && childNewState == State.Changed)
            {
                IncreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
            else if (childOldState == State.Untracked && childNewState == State.Unchanged)
            {
                DecreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
            else if (childOldState == State.Unchanged && childNewState == State.Untracked)
            {
                IncreaseCounter(ref changesCounter, registerChangesObject, stateChanged);
            }
        }
    }
}
