/*
 * Caches a value computed by a getter on top of the untyped base cache, which receives the parents
 * and the dynamic-parent getter. OnRefresh recomputes _currentValue, and OnStale clears it unless
 * that was disabled. Typed observers share a single OnObserversChanged hook on the base, which
 * pushes GetValue to each of them. The Select methods build child caches that list this cache as a
 * parent. Their getters read the parents' _currentValue fields directly instead of calling
 * GetValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Collections.Generic
{
	public class ObservableCache<T> : ObservableCache
	{
		#region "field and private member declarations"

		/// <summary>
		/// When false, OnStale keeps the old value; SelectWithPrevious needs this so its selector
		/// can see the last result.
		/// </summary>
		private readonly bool _isResetableOnStale;
		private readonly Func<T> _getter;
		private T _currentValue;
		
		/// <summary>
		/// Created on the first Subscribe; stays null until then.
		/// </summary>
		private List<Action<T>> _observers;
		#endregion "field and private member declarations"

		#region "private helper methods"
		private void OnObserversChanged()
		{
			if (_observers == null || _observers.Count == 0)
			{
				return;
			}
			else
			{
				// notify all observers of the current value
				var currentValue = GetValue();
				// Iterating a snapshot lets an observer subscribe or unsubscribe during the loop
				// without breaking enumeration.
				foreach (var observer in _observers.ToArray())
				{
					observer(currentValue);
				}
			}
		}
		#endregion "private helper methods"

		#region "overridable ObservableCache methods"
		protected override void OnRefresh()
		{
			_currentValue = _getter();
		}

		protected override void OnStale()
		{
			if (this._isResetableOnStale)
			{
				_currentValue = default(T);
			}
		}
		#endregion "overridable ObservableCache methods"
		
		#region "subscribe/unsubscribe/value methods"

		public Subscription Subscribe(Action<T> observer)
		{
			if (observer == null)
			{
				// A null observer is not registered and gets an empty Subscription.
				return new Subscription();
			}
			
			_observers = _observers ?? new List<Action<T>>(1);
			_observers.Add(observer);
			// Only the first typed observer installs the base hook; later observers receive the
			// current value at once.
			if (this._observers.Count == 1)
			{
				Subscribe(OnObserversChanged);
			}
			else
			{
				observer(GetValue());
			}

			return new Subscription(() => Unsubscribe(observer));
		}

		public void Unsubscribe(Action<T> observer)
		{
			if (observer == null || this._observers == null)
			{
				return;
			}

			// The hook is removed only when the last observer leaves; removing an unknown observer
			// changes nothing.
			if (_observers.Remove(observer) && _observers.Count == 0)
			{
				Unsubscribe(OnObserversChanged);
			}
		}

		public T GetValue()
		{
			Refresh();

			return this._currentValue;
		}

		#endregion "subscribe/unsubscribe/value methods"

		#region "Select* methods"
		public ObservableCache<TResult> SelectCache<TResult>(Func<T, ObservableCache<TResult>> cacheSelector)
		{
			var dynamicSelectCache = Select(cacheSelector);
			// The cache chosen by the selector becomes a dynamic parent, so the result follows
			// whichever cache the selector currently returns.
			return new ObservableCache<TResult>(
					new ObservableCache[] { dynamicSelectCache },
					() => new List<ObservableCache> { dynamicSelectCache._currentValue },
					() => dynamicSelectCache._currentValue._currentValue);
		}

		public ObservableCache<IList<TResult>> SelectCaches<TResult>(Func<T, IEnumerable<ObservableCache<TResult>>> cachesSelector)
		{
			// ToArray fixes the selected caches once, so the dynamic parents and the value list
			// come from the same array.
			var selectCaches = Select(value => cachesSelector(value).ToArray());
			return new ObservableCache<IList<TResult>>(
					new ObservableCache[] { selectCaches },
					() => selectCaches._currentValue,
					() => selectCaches._currentValue.Select(selectCache => selectCache._currentValue).ToList());
		}

		public ObservableCache SelectCaches(Func<T, IEnumerable<ObservableCache>> cachesSelector)
		{
			var selectCaches = Select(value => cachesSelector(value).ToArray());
			return FromParentsAndDynamicParents(new ObservableCache[] { selectCaches },
					() => selectCaches._currentValue);
		}

		public ObservableCache<TResult> SelectWithPrevious<TResult>(TResult initialValue, Func<TResult, T, TResult> selector)
		{
			// Declaring result before assigning it lets the getter lambda read the result's own
			// previous value.
			ObservableCache<TResult> result = null;
			result = new ObservableCache<TResult>(
					new ObservableCache[] { this },
					null,
					() => selector(result._currentValue, _currentValue),
					false);
			// Example: with initialValue null, the first refresh calls selector(null, value); each
			// later refresh receives the previous output.
			result._currentValue = initialValue;
			return result;
		}

		public ObservableCache<TResult> Select<TResult>(Func<T, TResult> selector)
		{
			return new ObservableCache<TResult>(
					new ObservableCache[] { this },
					null,
					() => selector(_currentValue));
		}

		public ObservableCache<TResult> Select<TResult>(ObservableCache otherDependantCache, Func<T, TResult> selector)
		{
			// otherDependantCache is only registered as a parent; its value is never passed to the
			// selector.
			return new ObservableCache<TResult>(
					new ObservableCache[] { this, otherDependantCache },
					null,
					() => selector(_currentValue));
		}

		public ObservableCache<TResult> Select<TResult, TA>(ObservableCache<TA> cacheA, Func<T, TA, TResult> selector)
		{
			return new ObservableCache<TResult>(
					new ObservableCache[] { this, cacheA },
					null,
					() => selector(_currentValue, cacheA._currentValue));
		}

		public ObservableCache<TResult> Select<TResult, TA, TB>(ObservableCache<TA> cacheA, ObservableCache<TB> cacheB, Func<T, TA, TB, TResult> selector)
		{
			return new ObservableCache<TResult>(
					new ObservableCache[] { this, cacheA, cacheB },
					null,
					() => selector(_currentValue, cacheA._currentValue, cacheB._currentValue));
		}
		#endregion "Select* methods"

		#region "constructors"
		private ObservableCache(ObservableCache[] parentObservables,
				Func<IEnumerable<ObservableCache>> dynamicParentObservablesGetter,
				Func<T> getter, bool isResetableOnStale = true)
				: base(parentObservables, dynamicParentObservablesGetter)
		{
			this._getter = getter;
			this._isResetableOnStale = isResetableOnStale;
		}

		/// <summary>
		/// This constructor requires a getterFromSelf that, given an instance of ObservableCache{T}, creates a function that
		/// evaluates the current value of the cache.
		/// </summary>
		protected ObservableCache(Func<ObservableCache<T>, Func<T>> getterFromSelf)
				: this(null, null, null)
		{
			// The getter cannot be built in the constructor initializer, because that cannot
			// reference this, so it is set here after the base is constructed.
			this._getter = getterFromSelf(this);
		}

		public ObservableCache(Func<T> getter) :
				this(null, null, getter)
		{ }
		
		/// <summary>
		/// A null parent is turned into no parents at all.
		/// </summary>
		public ObservableCache(ObservableCache fixedParent, Func<T> getter)
				: this(fixedParent == null ?
						null : new[] { fixedParent }, getter)
		{ }

		public ObservableCache(IEnumerable<ObservableCache> fixedParents, Func<T> getter)
				: this(fixedParents?.ToArray(), null, getter)
		{ }

		#endregion "constructors"
	}
}
