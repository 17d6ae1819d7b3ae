using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.EventArguments;
using SpinFire.Graphics.EventArguments;

namespace SpinFire.Graphics.Collections.Generic
{
	public static partial class ExtendedObservableCache
	{
		#region "Extension Methods"
		/// <summary>
		/// Builds a dictionary that reuses values already computed for keys still present, so
		/// valueSelector runs only for new keys. Keys must be unique within the list, or
		/// ToDictionary throws.
		/// </summary>
		public static ObservableCache<Dictionary<TKey, TValue>> ToDictionary<T, TKey, TValue>(
				this ObservableCache<IList<T>> source,
				Func<T, TKey> keySelector,
				Func<T, TValue> valueSelector)
		{
			// IMPORTANT: We use SelectWithPrevious instead of Select to avoid data races.
			// If our getter would recreate the dictionary on each refresh,
			// we'd sometimes return an incomplete dictionary of a call to a concurrent thread
			// that recreated the dictionary but did not call the value selector yet.

			return source.SelectWithPrevious((Dictionary<TKey, TValue>)null, (previous, list) =>
					list.ToDictionary(keySelector, x =>
					{
						TValue value;
						if (previous != null && previous.TryGetValue(keySelector(x), out value))
						{
							return value;
						}
						else
						{
							return valueSelector(x);
						}
					}));
		}
		#endregion "Extension Methods"


		public static Subscription SubscribeWhile<T>(
				this ObservableCache<T> observable,
				ObservableCache<bool> condition,
				Action<T> observer)
		{
			// Set once the result is disposed, which makes the guard below ignore later callbacks.
			bool disposed = false;
			Subscription conditionSubscription = null;
			Subscription observableSubscription = null;
			conditionSubscription = condition.Subscribe(whileCondition => 
			{
				if (disposed)
				{
					return;
				}

				// Subscribes only once on the first true value; repeated true values do not add
				// observers.
				if (whileCondition && observableSubscription == null)
				{
					observableSubscription = observable.Subscribe(observer);
				}
				else if(!whileCondition)
				{
					observableSubscription?.Unsubscribe();
					observableSubscription = null;
				}
			});

			// Disposing the result unsubscribes both the inner observer and the condition watcher.
			Subscription resultSubscription = new Subscription(new[]
			{
					conditionSubscription,
					new Subscription(() =>
					{
						disposed = true;
						observableSubscription?.Unsubscribe();
						observableSubscription = null;
						conditionSubscription?.Unsubscribe();
						conditionSubscription = null;
					})
			});

			return resultSubscription;
		}
	}
}
