using System;
using System.Collections;
using System.Collections.Generic;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.Transactions
{
	/// <summary>
	/// A dictionary with the ability to monitor modifications made to the contained elements and trigger
	/// according events.
	/// </summary>
	/// <typeparam name="TKey">
	/// The data type of the dictionary keys
	/// </typeparam>
	/// <typeparam name="TValue">
	/// The data type of the dictionary values
	/// </typeparam>
	public partial class RegisterChangesDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, IRegisterChanges
		where TKey : class
		where TValue : class, ICloneable, IRegisterChanges, IRegisterChangesDictionaryItem
	{
		#region Instance Fields / Constructors

        /// <summary>
        /// The dictionary containing the items
        /// </summary>
        private readonly Dictionary<TKey, TValue> _items;
        
        /// <summary>
        /// The dictionary containing the last saved state of the items
        /// </summary>
        private readonly Dictionary<TKey, TValue> _oldState;
        
        /// <summary>
        /// The dictionary containing the recently removed items
        /// </summary>
        private readonly Dictionary<TKey, TValue> _removedItems;

        /// <summary>
        /// The amount of child objects that are in an unsaved state
        /// </summary>
        private int _levelsWithUnsavedState;
        
        /// <summary>
        /// Is triggered when the state of the RegisterChangesDictionary changes (e.g. an item
		/// has been added, removed or reverted)
        /// </summary>
        private EventHandler<StateChangedEventArgs> _stateChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="RegisterChangesDictionary{TKey,TValue}">RegisterChangesDictionary</see> class.
		/// </summary>
		public RegisterChangesDictionary()
		{
			_items         = new Dictionary<TKey, TValue>();
			_oldState      = new Dictionary<TKey, TValue>();
			_removedItems = new Dictionary<TKey, TValue>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RegisterChangesDictionary{TKey,TValue}">RegisterChangesDictionary</see> class.
		/// </summary>
		/// <param name="capacity">The initial capacity of the RegisterChangesDictionary</param>
		public RegisterChangesDictionary(Int32 capacity)
		{
			_items         = new Dictionary<TKey, TValue>(capacity);
			_oldState      = new Dictionary<TKey, TValue>(capacity);
			_removedItems = new Dictionary<TKey, TValue>(capacity);
		}

		#endregion

		#region Instance Methods
			
		/// <summary>
		/// Is triggered when any of the items changes its state.
		/// </summary>
		/// <param name="sender">The object the triggered the event</param>
		/// <param name="e">Further information referring to the state change</param>
		private void OnStateChanged(Object sender, StateChangedEventArgs e)
		{
			// The shared utility adjusts the unsaved counter from the child's old and new state
			// and raises this dictionary's own event through the handler passed in.
			RegisterChangesUtilities.ChildStateChanged(e.OldState, e.NewState, ref _levelsWithUnsavedState, this, _stateChanged);
		}

		#endregion

		#region Implementation of IEnumerable
			
		/// <summary>
		/// Implements the IEnumerable interface.
		/// </summary>
		/// <returns>An IEnumerable object</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		#endregion

		#region Implementation of IEnumerable<KeyValuePair<TKey,TValue>>

		/// <summary>
		/// Returns all contained items
		/// </summary>
		/// <returns>All contained items as key/value pairs</returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		#endregion

		#region Implementation of IRegisterChanges
			
		/// <summary>
		/// Occurs when the state of this RegisterChangesDictionary changes.
		/// </summary>
		public event EventHandler<StateChangedEventArgs> StateChanged
		{
			add    { _stateChanged += value; }
			remove { _stateChanged -= value; }
		}

		/// <summary>
		/// The state of the RegisterChangesDictionary
		/// </summary>
		public RegisterChangesUtilities.State State
		{
			get
			{
				// Changed while at least one added, removed or modified item is counted as
				// unsaved.
				return _levelsWithUnsavedState > 0 ? RegisterChangesUtilities.State.Changed : RegisterChangesUtilities.State.Unchanged;
			}
		}

		#endregion
        
        /// <summary>
        /// Restores a previously removed item
        /// </summary>
        /// <param name="key">The key of the item</param>
        /// <param name="revertObject">The object containing the changes</param>
        /// <returns>Indicates whether an item has been reverted (false if the old object did not exist)</returns>
        private Boolean Revert(TKey key, TValue revertObject)
        {
            // Only items removed since the last commit can be restored. The new object takes over
            // the removed one's state through RestoreRemoved, and the removal counted earlier is
            // cancelled if that leaves it Unchanged.
            if (_removedItems.ContainsKey(key))
            {
                revertObject.RestoreRemoved(_removedItems[key]);
                if (revertObject.State == RegisterChangesUtilities.State.Unchanged)
                {
                    RegisterChangesUtilities.DecreaseCounter(ref _levelsWithUnsavedState, this, _stateChanged);
                }
                _removedItems.Remove(key);
                return true;
            }
            return false;
        }

		#region Dictionary Members

		/// <summary>
		/// Adds the item to the value
		/// </summary>
		/// <param name="key">The key of the item to be added</param>
		/// <param name="value">The item to be added</param>
		public void Add(TKey key, TValue value)
		{
			if (!_items.ContainsKey(key))
			{
				// Revert runs first. A restored item is not counted as a new addition, and only
				// values with TakeIntoAccount add to the unsaved counter.
				if (!Revert(key, value) && value.TakeIntoAccount)
				{
					RegisterChangesUtilities.IncreaseCounter(ref _levelsWithUnsavedState, this, _stateChanged);
				}
				_items.Add(key, value);
				// Subscribing lets later edits of the item move the counter. Remove unsubscribes
				// again.
				value.StateChanged += OnStateChanged;
			}
			else
			{
                // replace item
                TValue original = _items[key];
                // The original's state is read before RestoreRemoved, so the event below moves the
                // counter as if the existing item had changed in place.
                RegisterChangesUtilities.State oldState = original.State;
                value.RestoreRemoved(original);
                original.StateChanged -= OnStateChanged;
                _items[key] = value;
                value.StateChanged += OnStateChanged;
                OnStateChanged(value, new StateChangedEventArgs(oldState, value.State));
			}
		}
			
		/// <summary>
		/// Removes the item with the specified key from the dictionary
		/// </summary>
		/// <param name="key">The key of the item to be removed</param>
		public void Remove(TKey key)
		{
			// The indexer throws KeyNotFoundException for an unknown key.
			TValue value = _items[key];
			if (value.TakeIntoAccount)
			{
				// An item added since the last commit is dropped outright and its pending addition
				// uncounted. Any other item is kept in _removedItems so a later Add with the same
				// key can restore it.
				if (value.State != RegisterChangesUtilities.State.Added)
				{
					// A Changed item is already counted, so removing it does not count again.
					if (value.State != RegisterChangesUtilities.State.Changed)
					{
						RegisterChangesUtilities.IncreaseCounter(ref _levelsWithUnsavedState, this, _stateChanged);
					}
					_removedItems.Add(key, value);
				}
				else
				{
					RegisterChangesUtilities.DecreaseCounter(ref _levelsWithUnsavedState, this, _stateChanged);
				}
			}
			value.StateChanged -= OnStateChanged;
			_items.Remove(key);
		}
			
		/// <summary>
		/// Accepts all changes and saves this state.
		/// </summary>
		/// <remarks>If the state of the RegisterChangesDictionary has changed, a state changed event will
		/// be fired.</remarks>
		public void CommitChanges()
		{
			RegisterChangesUtilities.State oldState = State;

			// Items commit first, so the clones taken below for _oldState carry the committed
			// state.
			foreach (KeyValuePair<TKey, TValue> value in _items)
			{
				value.Value.CommitChanges();
			}
			_oldState.Clear();
			_removedItems.Clear();
			foreach (KeyValuePair<TKey, TValue> value in _items)
			{
				_oldState.Add(value.Key, (TValue)value.Value.Clone());
			}
			// Counter changes raised by items during their own commit are overwritten here, since
			// everything now matches the saved snapshot.
			_levelsWithUnsavedState = 0;

			// The event fires only when the overall state actually flips.
			if (_stateChanged != null && State != oldState)
			{
				_stateChanged(this, new StateChangedEventArgs(oldState, State));
			}
		}

		/// <summary>
		/// Reverts changes and restores the last saved state.
		/// </summary>
		/// <remarks>If the state of the RegisterChangesDictionary has changed, a state changed event will
		/// be fired.</remarks>
		public void RevertChanges()
		{
			RegisterChangesUtilities.State oldState = State;
				
			// Live items are replaced by clones of the snapshot, so later edits never alter the
			// saved state and a second revert gives the same result.
			foreach (KeyValuePair<TKey, TValue> value in _items)
			{
				value.Value.StateChanged -= OnStateChanged;
			}
			_items.Clear();
			_removedItems.Clear();
			if (_oldState != null)
			{
				foreach (KeyValuePair<TKey, TValue> value in _oldState)
				{
					TValue restored = (TValue)value.Value.Clone();
					restored.StateChanged += OnStateChanged;
					_items.Add(value.Key, restored);
				}
			}
			_levelsWithUnsavedState = 0;

			if (_stateChanged != null && oldState != State)
			{
				_stateChanged(this, new StateChangedEventArgs(oldState, State));
			}
		}
		
		/// <summary>
		/// Determines whether the dictionary contains an item with the specified key
		/// </summary>
		/// <param name="key">The key to check the dictionary for</param>
		public Boolean ContainsKey(TKey key)
		{
			return _items.ContainsKey(key);
		}
			
		/// <summary>
		/// Gets the value of the item with the specified key
		/// </summary>
		/// <param name="key">The key of the item to retrieve</param>
		public Boolean TryGetValue(TKey key, out TValue value)
		{
			return _items.TryGetValue(key, out value);
		}
			
		/// <summary>
		/// Clears the dictionary
		/// </summary>
		public void Clear()
		{
			// Each item is removed as Remove does, so it is unsubscribed and counted as a removal
			// (or its pending addition uncounted). The snapshot stays as it is.
			foreach (TKey key in new List<TKey>(_items.Keys))
			{
				Remove(key);
			}
		}

		/// <summary>
		/// Gets or sets the element with the specified key
		/// </summary>
		/// <param name="key">The key of the value to get or set</param>
		/// <returns>The element</returns>
		public TValue this[TKey key]
		{
			get {
				return _items[key];
			}
			set {
				// Setting goes through Add, so replacing an existing key keeps its change
				// tracking.
				Add(key, value);
			}
		}	
			
		/// <summary>
		/// Gets the count of the items in the dictionary
		/// </summary>
		public Int32 Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Gets the keys of all items
		/// </summary>
		public IEnumerable<TKey> Keys
		{
			get { return _items.Keys; }
		}
		
		#endregion

		#region Cloning

		/// <summary>
		/// Creates a clone of this object
		/// </summary>
		/// <returns>A new RegisterChangesDictionary containing clones of the objects contained in this
		/// RegisterChangesDictionary</returns>
		public RegisterChangesDictionary<TKey, TValue> Clone()
		{
			// The copy's items report to the copy's own handler, so edits in the copy never move
			// this instance's counter. The counter is copied so both report the same State, and
			// the copy starts with no event subscribers.
			RegisterChangesDictionary<TKey, TValue> retVal = new RegisterChangesDictionary<TKey, TValue>();

			foreach (var pair in _oldState)
			{
                retVal._oldState.Add(pair.Key, (TValue)pair.Value.Clone());
			}

			foreach (var pair in _items)
			{
				TValue value = (TValue)pair.Value.Clone();
				value.StateChanged += retVal.OnStateChanged;
				retVal._items.Add(pair.Key, value);
			}

			foreach (var pair in _removedItems)
			{
				retVal._removedItems.Add(pair.Key, (TValue)pair.Value.Clone());
			}

			retVal._levelsWithUnsavedState = _levelsWithUnsavedState;
			return retVal;
		}
		
		#endregion
	}
}
