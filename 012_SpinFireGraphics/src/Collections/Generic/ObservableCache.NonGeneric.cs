using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Collections.Generic
{
	/// <summary>
	/// Base class for a lazily evaluated, dynamically invalidatable memoizing cache.
	/// 
	/// Can be set up with parent objects to use dynamic caching semantics.
	/// 
	/// Warning - It is not safe to modify the parents of an <see cref="ObservableCache"/> while the graph it is in is
	/// not in transition from stale -> fresh.
	/// </summary>
	public class ObservableCache
	{
		/// <summary>
		/// Caches made stale since the last notification pass. Static, so it is shared by every
		/// cache graph; only the outermost transaction empties it.
		/// </summary>
		static readonly HashSet<ObservableCache> s_pendingObservers = new HashSet<ObservableCache>();

		/// <summary>
		/// Nesting count of Transaction calls. The notification pass runs only when this returns to
		/// zero.
		/// </summary>
		static int s_transactionDepth;

		readonly ObservableCache[] m_parents;

		readonly Func<IEnumerable<ObservableCache>> m_getDynamicParents;

		List<Action> m_subscribers;

		List<ObservableCache> m_observers;

		/// <summary>
		/// Dynamic parents this cache is currently registered with, kept so it can unregister from
		/// them when the set changes.
		/// </summary>
		List<ObservableCache> m_observedClosure;

		bool m_isFresh;

		static void StopTransaction()
		{
			// Snapshot before clearing, so a subscriber that starts a new transaction fills a
			// fresh pending set instead of the one being walked.
			var observersWithSubscribers = s_pendingObservers.Where(a => (a.m_subscribers?.Count ?? 0) != 0).ToList();

			s_pendingObservers.Clear();

			foreach (var observer in observersWithSubscribers)
			{
				// Refresh before notifying, so subscribers read values that are already
				// recalculated.
				observer.Refresh();

				// Only top-level observers notify subscribers
				foreach (var subscriber in observer.m_subscribers.ToArray())
				{
					// Iterates a copy of the list, so a subscriber may unsubscribe itself during
					// the call.
					subscriber();
				}
			}
		}

		/// <summary>
		/// Create a cache with lots of control. Used when you need to split categories of parent
		/// connections for performance or manage the dynamic parent graph yourself.
		/// 
		/// In general, you can only invalidate fixed parents. If you need finer control, you will
		/// have to listen elsewhere and call <see cref="Invalidate()"/> on the cache yourself.
		/// </summary>
		protected static ObservableCache FromParentsAndDynamicParents(
			ObservableCache[] fixedParents,
			Func<IEnumerable<ObservableCache>> getDynamicParents)
		{
			return new ObservableCache(fixedParents, getDynamicParents);
		}

		/// <summary>
		/// Run a piece of code inside a transaction. Transactions allow batch invalidation of cache graphs.
		/// 
		/// Inside a transaction, calls to <see cref="Subscribe"/> will not be notified until the transaction
		/// is completed and the observers are refreshed. This will vastly reduce the amount of recalculation
		/// needed for large computations that modify multiple parents of similar data.
		/// 
		/// Calls to <see cref="Transaction"/> can be nested, however the notification pass will only
		/// be performed when the outermost transaction ends.
		/// </summary>
		public static void Transaction(Action action) => Transaction(() =>
		{
			action();
			// The return value is a dummy so both overloads share one implementation.
			return true;
		});

		/// <summary>
		/// Like <see cref="Transaction(Action)"/> but can pass a return value
		/// </summary>
		public static TResult Transaction<TResult>(Func<TResult> func)
		{
			s_transactionDepth++;

			try
			{
				return func();
			}
			finally
			{
				// Runs in finally, so the depth is restored and pending observers are notified
				// even when func throws.
				s_transactionDepth--;

				if (s_transactionDepth == 0)
				{
					StopTransaction();
				}
			}
		}

		/// <summary>
		/// Refresh the closure of stale parents marking this as fresh.
		/// </summary>
		protected void Refresh()
		{
			// Stops the recursion. Shared parents are recalculated once per pass, not once per
			// path.
			if (IsFresh)
			{
				return;
			}

			// Refresh parents first
			if (m_parents != null)
			{
				foreach (var parent in m_parents)
				{
					parent.Refresh();
				}
			}

			if (m_getDynamicParents != null)
			{
				// Evaluated after fixed parents are refreshed, since the dynamic parent list may
				// depend on them. Order matters in the comparison: the same parents in a new order
				// count as a change and re-register.
				var newParents = m_getDynamicParents().ToList();

				if (m_observedClosure == null || !newParents.SequenceEqual(m_observedClosure))
				{
					if (m_observedClosure != null)
					{
						foreach (var parent in m_observedClosure)
						{
							parent.m_observers?.Remove(this);
						}

						// Reuses the existing list, replacing its contents with the new parents.
						m_observedClosure.Clear();
						m_observedClosure.AddRange(newParents);
					}
					else
					{
						m_observedClosure = newParents;
					}

					foreach (var newParent in newParents)
					{
						(newParent.m_observers ?? (newParent.m_observers = new List<ObservableCache>(1))).Add(this);
					}
				}

				foreach (var parent in m_observedClosure)
				{
					// Refreshes dynamic parents even when the set is unchanged, since any of them
					// may be stale.
					parent.Refresh();
				}
			}

			// Then mark as fresh
			OnRefresh();
			// Set after OnRefresh, so an override still sees IsFresh as false while it runs.
			IsFresh = true;
		}

		/// <summary>
		/// Called once when the observer is refreshed, before subscribers are notified
		/// </summary>
		protected virtual void OnRefresh()
		{
		}

		/// <summary>
		/// Called once when the observer transitions from fresh -> stale
		/// </summary>
		protected virtual void OnStale()
		{
		}

		/// <summary>
		/// Manual invalidation of this cache. When all observers are automatically managed,
		/// you should not need to call this.
		/// </summary>
		public void Invalidate()
		{
			// Wrapped in a transaction, so a call made outside one still triggers the notification
			// pass at once.
			Transaction(InvalidateObservers);
		}

		/// <summary>
		/// Subscribe to calls to <see cref="OnStale"/> associated with this observer. This is much
		/// less efficient than mutating the calcuation functions and parent lists of an observer,
		/// but will work for things like <see cref="WeakReference{TRef}"/> that do not have events associated
		/// with their creation.
		/// 
		/// It is not a good idea to mutate the observegraph during evaluation, consider constructing
		/// the new observer graph as a scope on the stack in the observer function, then using the result
		/// to mutate existing state that the graph will read when the function returns again.
		/// </summary>
		public Subscription Subscribe(Action observer)
		{
			(m_subscribers ?? (m_subscribers = new List<Action>(1))).Add(observer);

			// New observers should always be notified that there is data at the start
			Refresh();
			// Called right away, so a new subscriber sees the current data without waiting for a
			// change.
			observer();

			void Unsubscribe()
			{
				this.Unsubscribe(observer);
			}

			return new Subscription(Unsubscribe);
		}

		/// <summary>
		/// Unsubscribe an observer delegate from a notifyingcollection
		/// </summary>
		public void Unsubscribe(Action observer)
		{
			m_subscribers?.Remove(observer);
		}

		/// <summary>
		/// Base constructor for creating explicit data dependency graphs
		/// </summary>
		protected ObservableCache(
			ObservableCache[] fixedParents,
			Func<IEnumerable<ObservableCache>> getDynamicParents)
		{
			// Dynamic parents are not registered here; that happens on the first Refresh.
			m_getDynamicParents = getDynamicParents;

			if (fixedParents != null)
			{
				m_parents = fixedParents;

				foreach (var parent in m_parents)
				{
					(parent.m_observers ?? (parent.m_observers = new List<ObservableCache>(1))).Add(this);
				}
			}
		}

		/// <summary>
		/// Create an observer using a fixed list of parent <see cref="ObservableCache"/>
		/// </summary>
		/// <param name="fixedParents">Parents that cannot change</param>
		public ObservableCache(IEnumerable<ObservableCache> fixedParents = null)
			: this(fixedParents?.ToArray(), null)
		{
		}

		/// <summary>
		/// Invalidate this cache and every stale observer, marking their calculations pending recalculation
		/// </summary>
		void InvalidateObservers()
		{
			// Drill down through the graph, marking everything stale along the way
			var currentVerticesToProcess = new Stack<ObservableCache>();

			currentVerticesToProcess.Push(this);

			while (currentVerticesToProcess.Count != 0)
			{
				var current = currentVerticesToProcess.Pop();

				// A stale node has already been visited, or has stale observers downstream, so
				// skipping it keeps the walk finite on shared or cyclic paths. A cache that was
				// never refreshed is skipped too, so its observers stay untouched.
				if (!current.IsFresh)
				{
					// We have already walked along this path
					continue;
				}

				// Mark as stale and notify
				current.IsFresh = false;
				current.OnStale();

				// Mark as pending observation
				s_pendingObservers.Add(current);

				if (current.m_observers == null)
				{
					continue;
				}

				foreach (var observer in current.m_observers)
				{
					// Depth-first walk with an explicit stack, so deep graphs do not overflow the
					// call stack.
					currentVerticesToProcess.Push(observer);
				}
			}
		}

		/// <summary>
		/// Value indicating whether any parent has changed since the last calculation
		/// </summary>
		public bool IsFresh
		{
			get => m_isFresh;
			private set => m_isFresh = value;
		}

		/// <summary>
		/// One value standing for the values of several child caches: the first one present (the
		/// children of one item share it), or the default when none is.
		/// </summary>
		public static void Combine<T>(IList<T> values, out T combined) where T : class
		{
			combined = values?.FirstOrDefault(value => value != null);
		}
	}

	/// <summary>
	/// Representation of the lifetime of an invalidation subscription. If you don't need to subscribe at all, use
	/// (new Subscription()).
	/// </summary>
	public sealed class Subscription
	{
		Action m_unsubscribe;

		/// <summary>
		/// Unsubscribe someone from the observable this subscription was created from.
		/// 
		/// Calling Unsubscribe multiple times has no effect.
		/// </summary>
		public void Unsubscribe()
		{
			if (m_unsubscribe != null)
			{
				m_unsubscribe();
				// Cleared after the call, so a second call is a no-op. If the delegate throws, the
				// field stays set and a later call retries.
				m_unsubscribe = null;
			}
		}

		/// <summary>
		/// Construct a subscription.
		/// </summary>
		public Subscription()
		{
			m_unsubscribe = null;
		}

		/// <summary>
		/// Construct a subscription
		/// </summary>
		public Subscription(Action unsubscribe)
		{
			m_unsubscribe = unsubscribe;
		}

		/// <summary>
		/// Construct a subscription representing a shared lifetime for a group of subscriptions
		/// </summary>
		public Subscription(IEnumerable<Subscription> subscriptions)
		{
			// Copied once, so later changes to the source sequence do not affect what is
			// unsubscribed.
			var subscriptionList = subscriptions.ToList();

			m_unsubscribe = () =>
			{
				foreach (var subscription in subscriptionList)
				{
					subscription.Unsubscribe();
				}
			};
		}
	}
}
